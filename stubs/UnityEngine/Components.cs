// Stand-in for the Unity engine's components. No physics, sound or drawing: the components hold the values the
// game's scripts set and read. Not Unity's code; written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }
	public class GUISkin : Object { }
	public class AudioClip : Object { }

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		// Inside pixelInset, whether shown or not.
		public bool HitTest(Vector2 screenPosition) => pixelInset.Contains(screenPosition);
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public static class GUI
	{
		public static GUISkin skin;

		// The value under a touch inside the rect (GUI rects count y from the top), else the value given.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			foreach (Touch touch in Input.touches)
				if (position.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
					return leftValue + (touch.position.x - position.x) / position.width * (rightValue - leftValue);
			return value;
		}
	}

	// There is no sound device: it records what is played.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying;

		public void Play() { isPlaying = true; Engine.events.Add("sound: " + (clip ? clip.name : "")); }
		public void Stop() => isPlaying = false;
	}

	public enum WrapMode { Default = 0, ClampForever = 8 }

	public class AnimationState
	{
		public float speed = 1, normalizedSpeed, weight, normalizedTime;
		public WrapMode wrapMode;
		public int layer;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
	}

	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2 }
	public enum CollisionDetectionMode { Discrete, Continuous }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 velocity, angularVelocity, centerOfMass;

		// Unit inertia: the torque of one physics step goes straight into the angular velocity.
		public void AddRelativeTorque(float x, float y, float z) => angularVelocity += transform.rotation * new Vector3(x, y, z) * Time.fixedDeltaTime;
	}

	public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

	public class PhysicMaterial : Object
	{
		public float staticFriction = 0.6f, dynamicFriction = 0.6f;
		public PhysicMaterialCombine frictionCombine;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		// Each collider's own, as Unity's collider.material is.
		[NonSerialized] public PhysicMaterial material = new PhysicMaterial();
	}

	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public struct JointMotor
	{
		public float force, targetVelocity;
	}

	public class HingeJoint : Component
	{
		public JointMotor motor;
		public bool useMotor;
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.SceneObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}
}
