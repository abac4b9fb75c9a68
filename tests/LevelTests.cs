/*
 * Each test starts a game at a level, given by name and saved settings, or from the menu, and
 * drives it with the host's typed commands. It then checks the text screen, the sounds reported in
 * it, the saved preferences and the objects Scenes built. Part looks up parts of whichever bike is
 * in play when it is called. The positions asserted follow the layout in Scenes along z: the start
 * line at 3, the checkpoint at 40, the checkpoint object at 80 and the finish at 120, with the
 * crate at 20 and the water at 60.
 */
using UnityEngine;
using Xunit;
using static Play;

// A level's jobs, played from the start through the menu.
public class LevelTests
{
	/// <summary>
	/// Resolved at call time through Bike, which changes after a respawn, so call it again rather
	/// than keep a result from before a crash.
	/// </summary>
	static GameObject Part(string path) => Bike().Find(path).gameObject;

	[Fact]
	public void TheHudFollowsTheSettings()
	{
		// Reached through the menu with default settings, the HUD shows separate left and right
		// balance buttons.
		string screen = Start("tap startBtn", "tap careerTxt", "tap trainingBtn").Run("tap levels[0]");
		Assert.Equal(new[] { "accelerationTexture", "brakeTexture", "balanceLeftTexture", "balanceRightTexture", "pauseTexture", "backToPreviousCheckPointTxt" }, Shown(screen));
		// Scenes sets timerStartTime to 0 for any scene name containing Training, and the timer
		// line is then empty.
		Assert.Contains("timer: \n", screen);
		Assert.Contains("sound: motorFxAC", screen);
		// Controls 0 replaces the two balance buttons with a single balanceTexture, and Controls
		// 2, tilt as the menu tests show, drops the balance buttons entirely.
		Assert.Contains("balanceTexture", Shown(Level("Training0", ("Controls", 0)).Screen()));
		Assert.DoesNotContain("balanceLeftTexture", Shown(Level("Training0", ("Controls", 0)).Screen()));
		Assert.Equal(new[] { "accelerationTexture", "brakeTexture", "pauseTexture", "backToPreviousCheckPointTxt" }, Shown(Level("Training0", ("Controls", 2)).Screen()));
		// With Effects 0 no AudioSource.Play is recorded, so the screen carries no sound line at
		// all.
		Assert.DoesNotContain("sound:", Level("Competition0", ("Effects", 0)).Screen());
		Assert.Contains("timer: 60.0s", Level("Competition0").Screen());

		// The three medal times are shown, and the medal pictures are the last five shown.
		screen = Level("TimeAttack4", ("level0Competition4Medal", 2)).Screen();
		Assert.Contains("timer: 1:50s   2:55s   3:60s", screen);
		Assert.Equal(new[] { "medalGold", "medalSilver", "medalBronze", "medalOk", "okmedal2" }, Shown(screen)[^5..]);

		// The same throttle gives a different rear wheel reading under Physics 1 than under the
		// default, so the physics setting reaches the wheels.
		Assert.Contains("rear 1.174/1071.8", Level("Training0").Run("ground on", "hold UpArrow 0.1"));
		Assert.Contains("rear 1.13/1030", Level("Training0", ("Physics", 1)).Run("ground on", "hold UpArrow 0.1"));
	}

	[Fact]
	public void AccelerateBrakeAndRollFree()
	{
		Game game = Level("Training0");
		// Only the rear wheel drives, and only with ground on, and after a second held the engine
		// pitch is above 2.4.
		string screen = game.Run("ground on", "hold accelerationTexture 1");
		Assert.Contains("rear 1.174/1071.8 on, front 0/0 on", screen);
		Assert.True(Number(screen, "pitch") > 2.4f);
		// Braking puts both wheels on the 1000000 reading, raises the front wheel's static
		// friction to 75 and drops the pitch below 1.3.
		screen = game.Run("hold DownArrow 0.1");
		Assert.Contains("rear 1000000/0 on, front 1000000/0 on", screen);
		Assert.Equal(75f, Part("tb_FrontWheel").collider.material.staticFriction);
		Assert.True(Number(screen, "pitch") < 1.3f);
		// One physics step of 0.02 s after letting go, both wheels read 0/0 and the front friction
		// falls to 0.0001, so the bike rolls free.
		Assert.Contains("rear 0/0 on, front 0/0 on", game.Run("wait 0.02"));
		Assert.Equal(0.0001f, Part("tb_FrontWheel").collider.material.staticFriction);
		Assert.Contains("front 1000000/0", game.Run("hold brakeTexture 0.02"));
		// Held through a crash, each control works on the new bike.
		Assert.Contains("rear 1000000/0 on, front 1000000/0 on", game.Run("crash", "hold DownArrow 4"));
		Assert.Contains("rear 1.174/1071.8 on, front 0/0 on", game.Run("hold UpArrow 0.1", "crash", "hold UpArrow 4"));
	}

	[Fact]
	public void BalanceMovesThePilotAndTheCentreOfMass()
	{
		Game game = Level("Training0");
		// With no input the lean rests at 0.5, and the centre of mass equals the marker's local
		// position (0, -0.3, 0.1) from Scenes.
		Assert.Contains("lean 0.5, centre of mass (0, -0.3, 0.1)", game.Run("wait 0.1"));
		// One step of RightArrow takes the lean to 0.67, shifts the centre of mass to x -0.25 and
		// gives the frame positive z angular velocity.
		Assert.Contains("lean 0.67, centre of mass (-0.25, -0.25, 0.1)", game.Run("hold RightArrow 0.02"));
		Assert.True(Part("tb_Frame").rigidbody.angularVelocity.z > 0);
		// Once released, the lean eases back toward 0.5 rather than jumping: 0.545 after one step.
		Assert.Contains("lean 0.545", game.Run("wait 0.02"));
		// The left button mirrors the right: lean 0.33 and centre of mass x 0.3.
		Assert.Contains("lean 0.33, centre of mass (0.3", game.Run("wait 0.1", "hold balanceLeftTexture 0.02"));
		Assert.Contains("lean 0", game.Run("hold LeftArrow 1"));

		// Under Controls 0 with Physics 1, a touch at (258, 100) raises the lean above 0.8 but
		// gives the frame no angular velocity.
		game = Level("Training0", ("Controls", 0), ("Physics", 1));
		Assert.True(Number(game.Run("touch 258 100"), "lean") > 0.8f);
		Assert.Equal(Vector3.zero, Part("tb_Frame").rigidbody.angularVelocity);

		// Under tilt control the tilt command drives the lean: -0.25 gives 0.75, and -0.05 brings
		// it back to 0.5.
		game = Level("Training0", ("Controls", 2));
		Assert.Contains("lean 0.75", game.Run("tilt -0.25"));
		Assert.Contains("lean 0.5", game.Run("tilt -0.05"));
		// The new sensitivity is stored, and the level is then left and loaded again through the
		// menu. After that, the same tilt gives 0.625 instead of 0.75.
		PlayerPrefs.SetFloat("TiltSensitivity", 0.25f);
		Assert.Contains("lean 0.625", game.Run("tap pauseTexture", "tap mainMenuBtn", "tap startBtn", "tap careerTxt", "tap trainingBtn", "tap levels[0]", "tilt -0.25"));
	}

	[Fact]
	public void TheClockStartsAtTheStartLine()
	{
		Game game = Level("Competition0");
		// Before the start line the countdown holds at its full 60.0s, and crossing startLine
		// plays the short beep and starts it.
		Assert.Contains("timer: 60.0s", game.Run("wait 1"));
		Assert.Contains("sound: bipSimpleAC", game.Run("enter startLine"));
		Assert.Contains("timer: 58.9s", game.Run("wait 1"));
	}

	[Fact]
	public void TheCareerCountdownEndsInTimeOut()
	{
		Game game = Level("Competition0");
		// Half a minute after the start the double beep sounds. Over the next 29 s, a split count
		// of 4 means three single beeps.
		string screen = game.Run("enter startLine", "wait 30.5");
		Assert.Contains("timer: 29.4s", screen);
		Assert.Contains("sound: bipDoubleAC", screen);
		Assert.Equal(4, game.Run("wait 29").Split("sound: bipSimpleAC").Length);
		// At zero the run ends: TIME OUT, the end beep, the rear wheel switched off, and the end
		// menu with nextLevelBtn.
		screen = game.Run("wait 0.5");
		Assert.Contains("timer: TIME OUT!", screen);
		Assert.Contains("sound: bipEndAC", screen);
		Assert.Contains("rear 0/0 off", screen);
		Assert.Equal(new[] { "pauseMenuBackground", "mainMenuBtn", "restartBtn", "nextLevelBtn" }, Shown(screen));
	}

	[Fact]
	public void TimeAttackMedalsGoWithTime()
	{
		Game game = Level("TimeAttack0");
		Assert.Contains("timer: 49.5s", game.Run("enter startLine", "wait 49.5"));
		// One second past 49.5 s the gold goes, with medalFailedAc, leaving silver and bronze last
		// on screen. Over 49.5 + 1 + 5 + 5 + 540 = 600.5 s every medal drops away and the timer
		// text changes.
		string screen = game.Run("wait 1");
		Assert.Contains("sound: medalFailedAc", screen);
		Assert.Equal(new[] { "medalSilver", "medalBronze" }, Shown(screen)[^2..]);
		Assert.Equal(new[] { "medalBronze" }, Shown(game.Run("wait 5"))[^1..]);
		Assert.DoesNotContain("medal", string.Join(" ", Shown(game.Run("wait 5"))));
		Assert.Contains("timer: What are you doing??", game.Run("wait 540"));
	}

	[Fact]
	public void ACheckpointFurtherOnIsTheRespawnPoint()
	{
		Game game = Level("Training0");
		// Entering the checkpoint trigger at z 40 and asking to go back puts the new bike at z
		// 38.6.
		Assert.Contains("at (0, 0.5, 38.6)", game.Run("enter checkpoint", "tap backToPreviousCheckPointTxt", "wait 1.3"));
		// Passing checkpointObject at z 80 turns its collider from trigger to solid. The later
		// entry into checkpoint at z 40 does not pull the respawn back from 78.6.
		game.Run("enter checkpointObject", "enter checkpoint");
		Assert.False(GameObject.Find("checkpointObject").collider.isTrigger);
		Assert.Contains("at (0, 0.5, 78.6)", game.Run("tap backToPreviousCheckPointTxt", "wait 1.3"));
	}

	[Fact]
	public void TheFinishSavesTheLevelAndTellsWhatIsUnlocked()
	{
		// A training finish saves level0Training0 as 1, plays the finish sound, shows the end menu
		// and gives no notification.
		string screen = Level("Training0").Run("enter finishLine");
		Assert.Contains("timer: Level completed!", screen);
		Assert.Contains("sound: crossingFinishLineAc", screen);
		Assert.DoesNotContain("notificationArea", screen);
		Assert.Equal(new[] { "pauseMenuBackground", "mainMenuBtn", "restartBtn", "nextLevelBtn" }, Shown(screen));
		Assert.Equal(1, PlayerPrefs.GetInt("level0Training0"));

		// Finishing 3 after 0 and 2 announces the next competition. Finishing 2 when 0, 2 and 3
		// are already saved announces nothing.
		screen = Level("Training3", ("level0Training0", 1), ("level0Training2", 1)).Run("enter finishLine");
		Assert.Contains("timer: The training is finished!", screen);
		Assert.Contains("notificationArea: Next competition unlocked!", screen);
		Assert.DoesNotContain("notificationArea", Level("Training2", ("level0Training0", 1), ("level0Training2", 1), ("level0Training3", 1)).Run("enter finishLine"));
		// Competition7, finished with competitions 1 to 5 saved, announces Career Mode.
		screen = Level("Competition7", ("level0Competition1", 1), ("level0Competition2", 1), ("level0Competition3", 1), ("level0Competition4", 1), ("level0Competition5", 1)).Run("enter finishLine");
		Assert.Contains("timer: The competition is finished!", screen);
		Assert.Contains("notificationArea: Career Mode unlocked!", screen);

		// Medal values are 1 gold, 2 silver and 3 bronze, as the menu tests show. A 10 s run beats
		// the saved silver and stores 1, but a 56 s bronze run leaves the saved 2 in place.
		screen = Level("TimeAttack2", ("level0Competition2Medal", 2)).Run("enter startLine", "wait 10", "enter finishLine");
		Assert.Contains("timer: Completed in 10.0s", screen);
		Assert.Contains("notificationArea: You win the Gold Medal!", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("level0Competition2Medal"));
		screen = Level("TimeAttack2", ("level0Competition2Medal", 2)).Run("enter startLine", "wait 56", "enter finishLine");
		Assert.Contains("notificationArea: You win the Bronze Medal!", screen);
		Assert.Equal(2, PlayerPrefs.GetInt("level0Competition2Medal"));
	}

	[Fact]
	public void PauseStopsTheClock()
	{
		Game game = Level("Competition0");
		// Five seconds paused leave the countdown at 58.9s, and after resuming it goes on from
		// there, to 58.8s after 0.1 s.
		string screen = game.Run("enter startLine", "wait 1", "tap pauseTexture", "wait 5");
		Assert.Equal(new[] { "pauseMenuBackground", "mainMenuBtn", "restartBtn", "resumeBtn" }, Shown(screen));
		Assert.Contains("timer: 58.9s", screen);
		Assert.Contains("timer: 58.9s", game.Run("tap resumeBtn"));
		Assert.Contains("timer: 58.8s", game.Run("wait 0.1"));
		// Escape opens the pause menu, and a second Escape closes it.
		Assert.Contains("resumeBtn", Shown(game.Run("key Escape")));
		Assert.Contains("pauseTexture", Shown(game.Run("key Escape")));
	}

	[Fact]
	public void BackToTheCheckpointBringsANewBike()
	{
		Game game = Level("Competition0");
		Transform bike = Bike();
		// The penalty line shows during the wait, and at 1.1 s the bike in play is still the old
		// one.
		string screen = game.Run("enter startLine", "enter checkpoint", "tap backToPreviousCheckPointTxt", "wait 1.1");
		Assert.Contains("timer: 58.8s | Penalty: 1s", screen);
		Assert.Equal(bike, Bike());
		// 0.2 s later a new bike stands at 38.6 and the old transform tests false.
		Assert.Contains("at (0, 0.5, 38.6)", game.Run("wait 0.2"));
		Assert.False(bike);
	}

	[Fact]
	public void ACrashSwapsThePilotForTheRagdollThenANewBikeComes()
	{
		Game game = Level("Training0");
		game.Run("enter checkpoint");
		// The head's world position is taken before the crash, and the ragdoll's head must land
		// exactly there.
		Vector3 head = Part("tb_Frame/piloteAxis/" + Scenes.Bones[0]).transform.position;
		string screen = game.Run("crash");
		Assert.Contains("sound: pilotGruntAC", screen);
		Assert.Contains("rear 0/0 off", screen);
		Assert.Contains("lean -", screen);
		Assert.Contains("timer: Try again!! | Starting in 3s", screen);
		Assert.Equal(head, Bike().Find("ragdoll/" + Scenes.Bones[0]).position);
		// After the crash the frame loses its x lock and both wheels carry MeshColliders, the rear
		// one convex.
		Assert.Equal(RigidbodyConstraints.None, Part("tb_Frame").rigidbody.constraints);
		Assert.True(Part("tb_BackWheel").GetComponent<MeshCollider>().convex);
		Assert.IsType<MeshCollider>(Part("tb_FrontWheel").collider);

		// Three seconds later the new bike is at the respawn point, and the camera's SmoothFollowP
		// target is the new bike's CameraAxis.
		Assert.Contains("at (0, 0.5, 38.6)", game.Run("wait 3"));
		Assert.Equal(Part("tb_Frame/piloteAxis/CameraAxis").transform, Camera.main.GetComponent<SmoothFollowP>().target);
		Assert.Contains("sound: pilotGruntAC", game.Run("crash"));
		// A second crash still brings a ragdoll under the bike now in play.
		Assert.NotNull(Bike().Find("ragdoll"));

		Assert.Contains("timer: 59.9s | Penalty: 3s", Level("Competition0").Run("enter startLine", "crash"));
		// Before the start line the waiting text keeps one penalty line, and stands alone again with the new bike.
		Game waiting = Level("Competition0");
		Assert.Contains("timer: 60.0s | Penalty: 2s\n", waiting.Run("crash", "wait 1.5"));
		Assert.Contains("timer: 60.0s\n", waiting.Run("wait 2"));
	}

	[Fact]
	public void RestartPutsEverythingBack()
	{
		// At 51 s the gold is already lost, as the medal test shows at 50.5 s, so seeing medalGold
		// after restart proves the medals are reset.
		Game game = Level("TimeAttack0");
		game.Run("enter startLine", "enter checkpoint", "wait 51");
		Transform crate = GameObject.Find("crate").transform;
		// The crate is moved and set moving by hand, and restart must return it to its place in
		// Scenes, (0, 0.5, 20), with no velocity.
		crate.position = new Vector3(0, 3, 25);
		crate.GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 1);
		string screen = game.Run("tap pauseTexture", "tap restartBtn", "wait 1");
		Assert.Contains("timer: 1:50s   2:55s   3:60s", screen);
		Assert.Contains("medalGold", Shown(screen));
		// (0, 0.5, 0) is where Scenes places BikeAndPiloteContainer.
		Assert.Contains("at (0, 0.5, 0)", screen);
		Assert.Equal(new Vector3(0, 0.5f, 20), crate.position);
		Assert.Equal(Vector3.zero, crate.GetComponent<Rigidbody>().velocity);
		// Escape opens the same pause menu, and its restart also resets a competition's countdown
		// to 60.0s.
		Assert.Contains("timer: 60.0s", Level("Competition0").Run("enter startLine", "wait 2", "key Escape", "tap restartBtn", "wait 1"));
	}

	[Fact]
	public void NextLevelLoadsTheNextNumber()
	{
		// Next level adds one to the number in the scene name, and a timed-out Competition2 still
		// offers it.
		Assert.Contains("scene: level0Training1", Level("Training0").Run("enter finishLine", "tap nextLevelBtn"));
		Assert.Contains("scene: level0Competition3", Level("Competition2").Run("enter startLine", "wait 61", "tap nextLevelBtn"));
		Game game = Level("Competition7");
		// Competition7 hides nextLevelBtn, yet a tap on it still lands, and it loads
		// level0Competition7 again.
		Assert.DoesNotContain("nextLevelBtn", Shown(game.Run("enter finishLine")));
		Assert.Contains("scene: level0Competition7", game.Run("tap nextLevelBtn"));
	}

	[Fact]
	public void MainMenuShowsTheProgressMade()
	{
		Game game = Level("Training1");
		Assert.Equal(new[] { "startBtn", "settingsBtn", "quitBtn" }, Shown(game.Run("enter finishLine", "tap mainMenuBtn")));
		// Finishing Training1 is shown in the level list as okLevels[1].
		Assert.Contains("okLevels[1]", Shown(game.Run("tap startBtn", "tap careerTxt", "tap trainingBtn")));
	}

	[Fact]
	public void TheWheelsTellWhenTheyTouchTheGround()
	{
		Game game = Level("Training0");
		Quaternion still = Part("tb_BackWheel").transform.rotation;
		// Throttle turns the rear wheel even off the ground, but the wheel shows its drive reading
		// only while ground on holds, and ground off ends it.
		Assert.Contains("rear 0/0", game.Run("hold UpArrow 0.1"));
		Assert.NotEqual(still, Part("tb_BackWheel").transform.rotation);
		Assert.Contains("rear 1.174/1071.8", game.Run("ground on", "hold UpArrow 0.1"));
		Assert.Contains("rear 0/0", game.Run("ground off", "hold UpArrow 0.1"));
	}

	[Fact]
	public void MovedObjectsGoBackOnRespawn()
	{
		Game game = Level("Training0");
		Transform crate = GameObject.Find("crate").transform;
		crate.position = new Vector3(1, 2, 30);
		crate.rotation = Quaternion.Euler(0, 0, 90);
		crate.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 1);
		// A crash and the 3 s wait for the new bike put the crate back: its position, its rotation
		// and its angular velocity.
		game.Run("crash", "wait 3");
		Assert.Equal(new Vector3(0, 0.5f, 20), crate.position);
		Assert.Equal(Quaternion.identity, crate.rotation);
		Assert.Equal(Vector3.zero, crate.GetComponent<Rigidbody>().angularVelocity);
	}

	[Fact]
	public void TheCentreOfMassComesFromItsMarker()
	{
		// After the first frames, the frame's Rigidbody centre of mass matches the marker's local
		// position.
		Level("Training0").Run("wait 0.1");
		Assert.Equal(Part("tb_Frame/centerOfMass").transform.localPosition, Part("tb_Frame").rigidbody.centerOfMass);
	}

	[Fact]
	public void TheWaterMovesDiagonallyBackAndForth()
	{
		Game game = Level("Training0");
		// The water starts at (0, -1, 60), so x + y + 1 = 0 there. Over 8 s (400 × 0.02) it stays
		// on that line while x swings between -0.3 and 0.
		Transform water = GameObject.Find("water").transform;
		float least = 0, most = -1;
		for (int i = 0; i < 400; i++)
		{
			game.Run("wait 0.02");
			Assert.Equal(0, water.position.x + water.position.y + 1, 4);
			least = System.Math.Min(least, water.position.x);
			most = System.Math.Max(most, water.position.x);
		}
		Assert.Equal(-0.3f, least, 4);
		Assert.Equal(0f, most, 4);
	}

	[Fact]
	public void TheCameraFollowsTheBike()
	{
		Game game = Level("Training0");
		// The camera starts at (10, 2, 0), and SmoothFollowP closes 0.06 of the gap each frame
		// (damping 3 × deltaTime 0.02). So 1.3 s after the respawn it is still between 1 and 38.
		Transform camera = Camera.main.transform;
		Vector3 offset = camera.position - Part("tb_Frame/piloteAxis/CameraAxis").transform.position;
		game.Run("enter checkpoint", "tap backToPreviousCheckPointTxt", "wait 1.3");
		float z = camera.position.z;
		Assert.InRange(z, 1, 38);
		// After 150 more frames, 0.94^150 ≈ 0.0001 of the gap is left, which is well within the
		// one decimal checked.
		game.Run("wait 3");
		Assert.Equal(Part("tb_Frame/piloteAxis/CameraAxis").transform.position.z + offset.z, camera.position.z, 1);
		// The bike stays at x 0, so the starting offset keeps the camera at x 10.
		Assert.Equal(10f, camera.position.x, 2);
	}
}
