// Stand-in for the Unity engine: time, input, screen, saved preferences and the application, set by the
// host program. Not Unity's code; written from what the game's scripts call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	// A phone held sideways.
	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	// Kept in a file of the working folder, read back at the first use.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs => prefs ??= !File.Exists(file) ? new Dictionary<string, object>() :
			File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[1], p => p[0] == "int" ? (object)int.Parse(p[2]) : float.Parse(p[2], CultureInfo.InvariantCulture));

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void DeleteAll() => Prefs.Clear();

		public static void Save() => File.WriteAllLines(file, Prefs.Select(p =>
			(p.Value is int ? "int\t" : "float\t") + p.Key + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", p.Value)));
	}

	public static class Application
	{
		public static string loadedLevelName = "";

		// The current scene's objects end and the host builds the named scene, at the start of the next frame.
		public static void LoadLevel(string name) => Engine.levelToLoad = name;

		// Preferences are written when the application quits, as Unity does.
		public static void Quit() { PlayerPrefs.Save(); Engine.quit = true; }

		// No store is opened: the address is shown.
		public static void OpenURL(string url) => Engine.events.Add("opened: " + url);
	}
}
