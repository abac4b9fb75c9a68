/*
 * Mirrors rear-wheel collision contact into bikeController's grounded flag.
 */
using UnityEngine;

public class rearWheelCollisions : MonoBehaviour {
	public bikeController bikeControllerScriptObject;
	
	void OnCollisionEnter () {
		bikeControllerScriptObject.setRearWheelGrounded(true);
	}
	
	/// <summary>
	/// Exit clears the flag even if other contacts remain; Stay sets it again next physics step.
	/// </summary>
	void OnCollisionExit () {
		bikeControllerScriptObject.setRearWheelGrounded(false);
	}

	void OnCollisionStay () {
		bikeControllerScriptObject.setRearWheelGrounded(true);
	}
}
