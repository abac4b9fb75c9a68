/*
 * Saves the object's starting position and rotation at Start and registers it with the bike
 * controller, so it can later be put back and stopped.
 */
using UnityEngine;

public class physicalObjectBehavior : MonoBehaviour {

	Vector3 position;
	Quaternion rotation;
	// Use this for initialization
	public bikeController m_bikeController;
	void Start () {
		position = transform.position;
		rotation = transform.rotation;
		m_bikeController.addPhysicalObject(this);
	}

	public void ResetPositionAndOrientation(){
		transform.position = position;
		transform.rotation = rotation;
		// Zeroing both velocities keeps the restored object from drifting or spinning on.
		transform.rigidbody.velocity = Vector3.zero;
		transform.rigidbody.angularVelocity = Vector3.zero;
	}
}
