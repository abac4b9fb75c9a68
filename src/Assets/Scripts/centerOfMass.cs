using UnityEngine;

public class centerOfMass : MonoBehaviour {

	//Reference to object with rigid body
	public Transform objectWithRigidBody;
	
	// Use this for initialization
	void Awake () {
		//Set center of mass
		objectWithRigidBody.rigidbody.centerOfMass = transform.localPosition;
	}
}
