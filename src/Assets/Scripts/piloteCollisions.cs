/*
 * Calls handleFalling on the assigned fallHandler when this trigger touches an unexcluded
 * collider.
 */
using UnityEngine;

public class piloteCollisions : MonoBehaviour {

	public fallHandler killPilotScriptObject;
	
	void OnTriggerEnter (Collider other) {
		// Checkpoint, line, bike and wheel tags are ignored; any other tag, untagged included,
		// counts.
		if (other.tag != "checkpoint" && other.tag != "startLine" && other.tag != "finishLine" && other.tag != "bikeCollider" && other.tag != "wheel") {
			killPilotScriptObject.handleFalling ();
		}	
	}
}
