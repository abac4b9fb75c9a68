/*
 * When something enters this trigger, the collider turns solid and sends its position and
 * checkpoint type to the bike controller.
 */
using UnityEngine;

public class checkpoint : MonoBehaviour {
	
	public CheckpointType checkpointType;
	public bikeController bikeControllerScriptObject;

	void OnTriggerEnter () {
		collider.isTrigger = false;
		bikeControllerScriptObject.HandleCheckpoint(transform.position, checkpointType);
	}
}
