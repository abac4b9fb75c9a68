// Stand-in for the Unity engine: the player loop, scene loading and messages, the engine's part that
// the host program drives. Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static double now;
		internal static string levelToLoad;

		// The host builds the named scene's objects.
		public static Action<string> sceneBuilder;
		// What the player would hear or see happen outside the screen: sounds started, addresses opened.
		public static readonly List<string> events = new List<string>();
		public static bool quit;

		// Keeps an object out of the scene, as a prefab is: it gets no calls until it is instantiated.
		public static void KeepOutOfScene(GameObject template) => roots.Remove(template);

		public static IEnumerable<GameObject> SceneObjects() => roots.ToList().SelectMany(r => Tree(r.transform));

		static IEnumerable<GameObject> Tree(Transform t) => new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Tree));

		// One frame: Awake then Start for new behaviours, FixedUpdate while time runs, Update, LateUpdate, OnGUI,
		// then what was destroyed goes.
		public static void Frame()
		{
			if (levelToLoad != null)
			{
				foreach (GameObject root in roots.ToList()) Remove(root);
				Application.loadedLevelName = levelToLoad;
				levelToLoad = null;
				sceneBuilder(Application.loadedLevelName);
			}
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			now += Time.deltaTime;
			Time.time = (float)now;
			List<MonoBehaviour> behaviours = SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled)) { b.started = true; Call(b, "Start"); }
			foreach (string method in new[] { "FixedUpdate", "Update", "LateUpdate", "OnGUI" })
				if (method != "FixedUpdate" || Time.timeScale > 0)
					foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled && !b.destroyed)) Call(b, method);
			foreach (Object o in destroyQueue.ToList()) Remove(o);
			destroyQueue.Clear();
		}

		static void Remove(Object o)
		{
			if (o is GameObject g)
			{
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				roots.Remove(g);
				foreach (GameObject d in Tree(g.transform).ToList())
				{
					d.destroyed = true;
					d.components.ForEach(c => c.destroyed = true);
				}
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		// Calls the method of that name on every behaviour of the object, with the value where it takes one.
		public static void SendMessage(GameObject target, string name, object value)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				Call(b, name, value);
		}

		static void Call(MonoBehaviour b, string name, object value = null)
		{
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
