using UnityEngine;

public class chekpoint : MonoBehaviour {
	
	public CheckpointType checkpointType;
	public bikeController bikeControllerScriptObject;

	void OnTriggerEnter () {
		collider.isTrigger = false;
		bikeControllerScriptObject.HandleCheckpoint(transform.position, checkpointType);
	}
}
