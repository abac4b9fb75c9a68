/*
 * Reports front-wheel contact to the bike controller and forwards trigger hits on start, finish or
 * checkpoint tagged objects, with their position, to its checkpoint handler.
 */
using UnityEngine;

public class frontWheelCollisions : MonoBehaviour {
	
	public bikeController bikeControllerScriptObject;
	
	void OnCollisionEnter() {				
		bikeControllerScriptObject.setFrontWheelGrounded(true);
	}
	
	/// <summary>
	/// This clears grounding on any exit, but a contact still touching sets it true again through
	/// OnCollisionStay.
	/// </summary>
	void OnCollisionExit() {		
		bikeControllerScriptObject.setFrontWheelGrounded(false);		
	}
	
	void OnCollisionStay() {
		bikeControllerScriptObject.setFrontWheelGrounded(true);	
	}
	
	
	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "startLine") {
			bikeControllerScriptObject.HandleCheckpoint(other.transform.position, CheckpointType.START);
		}
		else if (other.tag == "finishLine") {
			bikeControllerScriptObject.HandleCheckpoint(other.transform.position, CheckpointType.FINISH);
		}
		else if (other.tag == "checkpoint") {
			bikeControllerScriptObject.HandleCheckpoint(other.transform.position, CheckpointType.CHECKPOINT);
		}

	}
}
