/*
 * Turns the bike and rider into free physics objects when a fall is handled: it notifies the
 * parent's bikeController, releases the constraints on the listed bike parts, and replaces the
 * pilot with a ragdoll posed like it. Once the ragdoll exists, the flag makes every later call do
 * nothing.
 */
using UnityEngine;

public class fallHandler : MonoBehaviour {
	
	public Transform[] freezedBikeElements;
	public Transform ragdollPrefab;
	public Transform pilot;
	bool isRagdollInstantiated = false;


	public void handleFalling () {
		if (!isRagdollInstantiated) {
			transform.parent.GetComponent<bikeController>().HandleFalling();
			UnfreezeBikeElements();
			KillPilot();
		}
	}
	
	void UnfreezeBikeElements () {
		if (!isRagdollInstantiated) {
			foreach (Transform _transform in freezedBikeElements) {
				_transform.rigidbody.constraints = RigidbodyConstraints.None;
				
				if (_transform.CompareTag("wheel")) {
					_transform.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
					Destroy(_transform.gameObject.collider);
					_transform.gameObject.AddComponent("MeshCollider");
					_transform.GetComponent<MeshCollider>().convex = true;
				}
			}
		}
	}
	
	void KillPilot () {
		if (!isRagdollInstantiated) {
			//Turn off trigger volumes
			pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip Head").collider.isTrigger = false;
			pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2").collider.isTrigger = false;
			pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip L Clavicle/m11Bip L UpperArm/m11Bip L Forearm").collider.isTrigger = false;
			pilot.Find("m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2/m11Bip Spine3/m11Bip Neck/m11Bip R Clavicle/m11Bip R UpperArm/m11Bip R Forearm").collider.isTrigger = false;
			
			//Destory original pilot
			Destroy(pilot.gameObject);
			
			//Instandiate ragdoll prefab
			Transform ragdoll = Instantiate(ragdollPrefab, pilot.position, pilot.rotation) as Transform;
			// Destroy only takes effect at the end of the frame, so the pilot's bones can still be
			// read here to pose each same-named ragdoll bone.
			CopyTransformsRecurse(pilot, ragdoll);
			isRagdollInstantiated = true;
			ragdoll.parent = transform;
		}
	}
	
	void CopyTransformsRecurse(Transform _src, Transform _dst) {
		_dst.position = _src.position;
		_dst.rotation = _src.rotation;
		
		// Only direct children are matched by name; a ragdoll child with no same-named source
		// child keeps its prefab pose, along with its subtree.
		foreach (Transform child in _dst) {
			
			// Match the transform with the same name
			var curSrc = _src.Find(child.name);
			
			if (curSrc) {
				CopyTransformsRecurse(curSrc, child);
			}
		}
	}
}
