// Stand-in for the Unity engine: objects, components and the hierarchy, as the game's scripts use them.
// Not Unity's code; written from what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		// Taken out at the end of the current frame.
		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// Copies the whole hierarchy; references into the original point at the copy's counterparts.
		public static Object Instantiate(Object original)
		{
			// No script method runs here, unlike Unity, which runs Awake on the copy before
			// Instantiate returns; the copy's behaviours start out not awoken and get Awake at the
			// next Engine.Frame.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Transform root = Clone(source, map).transform;
			root.localPosition = source.transform.position;
			root.localRotation = source.transform.rotation;
			// Every field of a component's own classes is copied unless it is marked
			// NonSerialized, private fields too, whereas Unity copies only serialized ones. A list
			// is shared by reference where Unity would copy it, and only Object values and Object
			// arrays are pointed at the copy's counterparts.
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsDefined(typeof(NonSerializedAttribute), false))
								f.SetValue(pair.Value, Remap(f.GetValue(c), map));
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Transform child in source.transform)
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Object[] array)
			{
				var copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy[i] = (Object)Remap(array[i], map);
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Add(new Transform());
			Engine.roots.Add(this);
		}

		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public Component AddComponent(string className) => Add((Component)Activator.CreateInstance(typeof(Object).Assembly.GetType("UnityEngine." + className)));
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value);

		// The first object of the scene with this name.
		public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.name == name);

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Animation animation => GetComponent<Animation>();
		public HingeJoint hingeJoint => GetComponent<HingeJoint>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Animation animation => gameObject.animation;
		public HingeJoint hingeJoint => gameObject.hingeJoint;
		public GUITexture guiTexture => gameObject.guiTexture;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Setting it keeps the world position and rotation.
		public Transform parent { get => parentTransform; set => SetParent(value, true); }

		internal void SetParent(Transform value, bool keepWorld)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			else Engine.roots.Add(gameObject);
			if (keepWorld) { position = p; rotation = r; }
		}

		public Vector3 position
		{
			// The parents' scale is left out of the world position here, while Unity scales the
			// local position by it.
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		// A child by name, or by a path of names such as "a/b/c".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == n)) == null) return null;
			return t;
		}

		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
