// The host program's part: starts the game at the scene "Menu", runs frames, takes a player's typed commands
// (and the physics' part of them) and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Game
{
	const string Usage = "commands: tap NAME | hold NAME|KEY SECONDS | key KEY | touch X Y [SECONDS] | tilt Y | wait SECONDS | enter NAME | ground on|off | crash";

	public Game()
	{
		// The builder must be set before the first Frame, because LoadLevel only records the name
		// and that Frame is what calls the builder to make Menu.
		Engine.sceneBuilder = Scenes.Build;
		Application.LoadLevel("Menu");
		Engine.Frame();
	}

	// Runs one command and returns the screen after it, or the usage for a line it can't read.
	public string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Holds one number for each word after the command, or NaN where the word doesn't parse,
		// so n[0] belongs to w[1]: "hold UpArrow 2" gives NaN, 2. A NaN fails every >= test below.
		float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		KeyCode key = KeyCode.Escape;
		// IsDefined drops a number such as "5", which TryParse accepts as a KeyCode outside the
		// enum.
		bool isKey = w.Length > 1 && Enum.TryParse(w[1], out key) && Enum.IsDefined(key);
		GameObject named = w.Length > 1 ? GameObject.Find(w[1]) : null;
		GUITexture texture = named?.guiTexture;
		Transform bike = Bike();
		// When a case's guard fails, the next case with that label is tried, and the usage comes
		// last; for hold, a word naming a key wins over an object of that name.
		switch (w.Length > 0 ? w[0] : "")
		{
			case "tap" when w.Length == 2 && texture != null: Touch(Middle(texture), 0); Step(); break;
			case "hold" when w.Length == 3 && n[1] >= 0 && isKey: Key(key, n[1]); break;
			case "hold" when w.Length == 3 && n[1] >= 0 && texture != null: Touch(Middle(texture), n[1]); break;
			case "key" when w.Length == 2 && isKey: Key(key, 0); break;
			case "touch" when (w.Length == 3 || w.Length == 4 && n[2] >= 0) && !float.IsNaN(n[0]) && !float.IsNaN(n[1]):
				Touch(new Vector2(n[0], n[1]), w.Length == 4 ? n[2] : 0); break;
			case "tilt" when w.Length == 2 && !float.IsNaN(n[0]): Input.acceleration = new Vector3(0, n[0], 0); Step(); break;
			// "wait 0" still runs one frame, and "wait 1" runs 50 at the 0.02 step.
			case "wait" when w.Length == 2 && n[0] >= 0: for (int i = Frames(n[0]); i > 0; i--) Step(); break;
			// Takes the place of the physics here: the trigger object and the bike's front wheel
			// each get OnTriggerEnter with the other's collider. A collider that isn't a trigger
			// only gets a frame run.
			case "enter" when w.Length == 2 && bike != null && named?.collider != null:
				Collider trigger = named.collider, wheel = bike.Find("tb_FrontWheel").collider;
				if (trigger.isTrigger)
				{
					trigger.gameObject.SendMessage("OnTriggerEnter", wheel);
					wheel.gameObject.SendMessage("OnTriggerEnter", trigger);
				}
				Step(); break;
			// "on" sends OnCollisionEnter and then OnCollisionStay to both wheels, and "off" sends
			// OnCollisionExit; neither passes a collision value.
			case "ground" when w.Length == 2 && bike != null && (w[1] == "on" || w[1] == "off"):
				foreach (string name in new[] { "tb_BackWheel", "tb_FrontWheel" })
					foreach (string message in w[1] == "on" ? new[] { "OnCollisionEnter", "OnCollisionStay" } : new[] { "OnCollisionExit" })
						bike.Find(name).gameObject.SendMessage(message, null);
				Step(); break;
			case "crash" when w.Length == 1 && bike != null:
				Transform body = bike.Find("tb_Frame/piloteAxis/" + Scenes.Bones[1]);
				if (body != null) body.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("ground").collider);
				Step(); break;
			default: return Usage + "\n";
		}
		return Screen();
	}

	public string Screen()
	{
		var lines = new List<string> { "scene: " + Application.loadedLevelName };
		List<GameObject> objects = Engine.SceneObjects().ToList();
		lines.Add("shown: " + string.Join(" ", objects.Where(g => g.guiTexture != null && g.guiTexture.enabled).Select(g => g.name)));
		foreach (GUIText text in objects.Select(g => g.GetComponent<GUIText>()).Where(t => t != null && t.enabled))
			lines.Add(text.name + ": " + text.text.Replace("\n", " | "));
		lines.AddRange(Engine.events);
		// Each event is printed once, because the list is emptied as soon as it is read.
		Engine.events.Clear();
		Transform bike = Bike();
		if (bike != null)
		{
			bikeController controller = bike.parent.GetComponent<bikeController>();
			Transform pilot = bike.Find("tb_Frame/piloteAxis");
			AudioSource motorFx = controller.gameObject.GetComponents<AudioSource>().First(a => a.clip == controller.motorFxAC);
			lines.Add("bike: rear " + Motor(bike.Find("tb_BackWheel")) + ", front " + Motor(bike.Find("tb_FrontWheel"))
				+ ", lean " + (pilot != null ? Number(pilot.animation["backToFront"].normalizedTime) : "-")
				+ ", centre of mass " + bike.Find("tb_Frame").rigidbody.centerOfMass + ", pitch " + Number(motorFx.pitch) + ", at " + bike.position);
		}
		if (Engine.quit) lines.Add("quit");
		return string.Join("\n", lines) + "\n";
	}

	/// <summary>
	/// Null while no scene object is named bikeController, which skips the bike commands and the
	/// bike line.
	/// </summary>
	static Transform Bike() => GameObject.Find("bikeController")?.transform.Find("BikeAndPiloteContainer");

	static string Motor(Transform wheel) =>
		Number(wheel.hingeJoint.motor.force) + "/" + Number(wheel.hingeJoint.motor.targetVelocity) + (wheel.hingeJoint.useMotor ? " on" : " off");

	/// <summary>
	/// Gives up to three decimals with no culture, so 1.23456 gives 1.235 and 2 gives 2.
	/// </summary>
	static string Number(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

	/// <summary>
	/// Finds the centre of the inset: (10, 20, 100, 40) gives (60, 40).
	/// </summary>
	static Vector2 Middle(GUITexture t) => new Vector2(t.pixelInset.x + t.pixelInset.width / 2, t.pixelInset.y + t.pixelInset.height / 2);

	// A finger down for that long (at least a frame); it lifts on the frame after.
	static void Touch(Vector2 position, float seconds)
	{
		// A hold takes no step after the lift, so its Ended touch reaches the scripts in the frame
		// of the next command that steps; tap takes that step itself.
		for (int i = 0, frames = Frames(seconds); i < frames; i++)
		{
			Input.touches = new[] { new Touch { position = position, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } };
			Step();
		}
		Input.touches = new[] { new Touch { position = position, phase = TouchPhase.Ended } };
	}

	// A key down for that long (at least a frame), pressed on the first.
	static void Key(KeyCode key, float seconds)
	{
		for (int i = 0, frames = Frames(seconds); i < frames; i++)
		{
			Input.keys.Add(key);
			if (i == 0) Input.keysDown.Add(key);
			Step();
			// Cleared after each frame, so GetKeyDown is true only on the first frame while GetKey
			// is true on all of them.
			Input.keysDown.Clear();
		}
		// Unlike a touch, the release has no frame of its own: the key is simply absent from the
		// next frame.
		Input.keys.Clear();
	}

	/// <summary>
	/// Rounds to the nearest count of fixed steps, so 0.5 s gives 25 and 0 gives the minimum of 1.
	/// </summary>
	static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));

	static void Step()
	{
		// After a quit no more frames run, but the input is still cleared.
		if (!Engine.quit) Engine.Frame();
		// Drops Ended touches after the frame, so each lift is seen in one frame only.
		Input.touches = Input.touches.Where(t => t.phase != TouchPhase.Ended).ToArray();
	}
}
