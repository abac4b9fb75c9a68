using UnityEngine;

public class SmoothFollowP : MonoBehaviour {

	public Transform target;
	float damping = 3f;
	Vector3 offset;

	// Keep the offset the camera has from its target at the start
	void Start () {
		if (target) {
			offset = transform.position - target.position;
		}
	}

	// Move the camera smoothly toward the target, after the target has moved
	void LateUpdate () {
		if (target) {
			transform.position = Vector3.Lerp(transform.position, target.position + offset, damping * Time.deltaTime);
		}
	}
}
