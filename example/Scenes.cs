// The host's part that Unity's scene files do: each scene's objects built in code, with the field values a scene
// would hold. Art and sound are blank placeholders.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Spine2 is a prefix of every other bone path, so Bone reuses the bones already made and only
	/// adds the ones below them.
	/// </summary>
	const string Spine2 = "m11Bip/m11Bip Pelvis/m11Bip Spine/m11Bip Spine1/m11Bip Spine2";
	const string Neck = Spine2 + "/m11Bip Spine3/m11Bip Neck";
	// The pilot's bones that collide, on the paths that fallHandler and bikeController find: head, body, arms.
	public static readonly string[] Bones = { Neck + "/m11Bip Head", Spine2,
		Neck + "/m11Bip L Clavicle/m11Bip L UpperArm/m11Bip L Forearm", Neck + "/m11Bip R Clavicle/m11Bip R UpperArm/m11Bip R Forearm" };

	public static void Build(string name)
	{
		if (name == "Menu") Fill(new GameObject("menuGUI").AddComponent<menuGUI>());
		else Level(name);
	}

	// Each GUITexture, GUIText and AudioClip field of the script on an object of its own, named after the field.
	static void Fill(MonoBehaviour script)
	{
		// GetFields gives public fields only; a field of any other type keeps its default.
		foreach (var f in script.GetType().GetFields())
			if (f.FieldType == typeof(GUITexture)) f.SetValue(script, Texture(f.Name));
			else if (f.FieldType == typeof(GUITexture[]))
				f.SetValue(script, Enumerable.Range(0, f.Name == "chapterTitles" ? 5 : 8).Select(i => Texture(f.Name + "[" + i + "]")).ToArray());
			else if (f.FieldType == typeof(GUIText)) f.SetValue(script, new GameObject(f.Name).AddComponent<GUIText>());
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
	}

	static GUITexture Texture(string name) => new GameObject(name).AddComponent<GUITexture>();

	// Along z: the bike, the start line, a checkpoint, a checkpoint object, the finish line.
	static void Level(string name)
	{
		bikeController controller = new GameObject("bikeController").AddComponent<bikeController>();
		Fill(controller);
		// With a start time of 0 the tests expect an empty timer line.
		if (name.Contains("Training")) controller.timerStartTime = 0;
		controller.bikeAndPilotPrefab = BikeAndPilot();
		// The scene's bike is a copy of the template; the paths found below must match the names
		// BikeAndPilot gives.
		Transform bike = (Transform)Object.Instantiate(controller.bikeAndPilotPrefab);
		bike.parent = controller.transform;
		controller.backWheel = bike.Find("tb_BackWheel");
		controller.frontWheel = bike.Find("tb_FrontWheel");
		controller.pilot = bike.Find("tb_Frame/piloteAxis");
		controller.frame = bike.Find("tb_Frame");
		// BikeAndPilot has no controller to give, so the copy's wheels are pointed at it here.
		controller.backWheel.GetComponent<rearWheelCollisions>().bikeControllerScriptObject = controller;
		controller.frontWheel.GetComponent<frontWheelCollisions>().bikeControllerScriptObject = controller;

		Make("ground", Vector3.zero).AddComponent<Collider>();
		Trigger("startLine", 3);
		Trigger("checkpoint", 40);
		checkpoint checkpointScript = Make("checkpointObject", new Vector3(0, 0.5f, 80)).AddComponent<checkpoint>();
		checkpointScript.gameObject.AddComponent<Collider>().isTrigger = true;
		checkpointScript.checkpointType = CheckpointType.CHECKPOINT;
		checkpointScript.bikeControllerScriptObject = controller;
		Trigger("finishLine", 120);

		GameObject crate = Make("crate", new Vector3(0, 0.5f, 20));
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<Collider>();
		crate.AddComponent<physicalObjectBehavior>().m_bikeController = controller;
		Make("water", new Vector3(0, -1, 60)).AddComponent<waterBehavior>();
		// The MainCamera tag is what Camera.main finds; x 10 puts it beside the track, and the
		// tests expect it to stay there.
		GameObject camera = Make("Main Camera", new Vector3(10, 2, 0), null, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollowP>().target = bike.Find("tb_Frame/piloteAxis/CameraAxis");
	}

	static void Trigger(string tag, float z) => Make(tag, new Vector3(0, 0.5f, z), null, tag).AddComponent<Collider>().isTrigger = true;

	// The template of the bike and its pilot, kept out of the scene, with the ragdoll that replaces a fallen pilot.
	static Transform BikeAndPilot()
	{
		GameObject ragdoll = Make("ragdoll", Vector3.zero);
		Engine.KeepOutOfScene(ragdoll);
		foreach (string path in Bones)
		{
			// Step 0 stacks every ragdoll bone at its origin; these bones are solid bodies, while
			// the pilot's bones below are triggers.
			GameObject bone = Bone(ragdoll.transform, path, 0f);
			bone.AddComponent<Collider>();
			bone.AddComponent<Rigidbody>();
		}

		GameObject bike = Make("BikeAndPiloteContainer", new Vector3(0, 0.5f, 0));
		Engine.KeepOutOfScene(bike);
		fallHandler falling = bike.AddComponent<fallHandler>();
		GameObject frame = Make("tb_Frame", new Vector3(0, 0.4f, 0), bike.transform);
		frame.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
		Make("centerOfMass", new Vector3(0, -0.3f, 0.1f), frame.transform).AddComponent<centerOfMass>().objectWithRigidBody = frame.transform;
		GameObject back = Wheel(bike, "tb_BackWheel", -0.7f), front = Wheel(bike, "tb_FrontWheel", 0.7f);
		back.AddComponent<rearWheelCollisions>();
		front.AddComponent<frontWheelCollisions>();

		GameObject pilot = Make("piloteAxis", new Vector3(0, 0.5f, -0.1f), frame.transform);
		pilot.AddComponent<Animation>();
		Make("CameraAxis", new Vector3(0, 0.3f, 0), pilot.transform);
		foreach (string path in Bones)
		{
			GameObject bone = Bone(pilot.transform, path, 0.1f);
			bone.AddComponent<Collider>().isTrigger = true;
			bone.AddComponent<piloteCollisions>().killPilotScriptObject = falling;
		}
		falling.freezedBikeElements = new[] { back.transform, front.transform, frame.transform };
		falling.pilot = pilot.transform;
		falling.ragdollPrefab = ragdoll.transform;
		return bike.transform;
	}

	static GameObject Wheel(GameObject bike, string name, float z)
	{
		GameObject wheel = Make(name, new Vector3(0, 0, z), bike.transform, "wheel");
		Rigidbody body = wheel.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezePositionX;
		body.collisionDetectionMode = CollisionDetectionMode.Continuous;
		wheel.AddComponent<HingeJoint>().useMotor = true;
		wheel.AddComponent<Collider>();
		return wheel;
	}

	// The bone at the path, made with the bones on the way to it, each a step above the one before.
	static GameObject Bone(Transform bone, string path, float step)
	{
		foreach (string name in path.Split('/'))
			bone = bone.Find(name) ?? Make(name, new Vector3(0, step, 0), bone).transform;
		return bone.gameObject;
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		// Parent before local position, so the position is taken relative to the parent; the other
		// order would keep the world position instead.
		g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}
}
