/*
 * Drives the menu from the start with typed taps, touches and keys, then checks the textures
 * shown, the sound and open events, and the saved preferences. Scenes fills menuGUI's texture,
 * text and clip fields by reflection, giving each its own object named after the field. That is
 * why the names asserted are menuGUI's field names, with arrays numbered levels[0] to levels[7]
 * and chapterTitles[0] to chapterTitles[4]. Where the file itself matters, PlayerPrefs.txt is
 * read, with each line holding a type, a key and a value split by tabs.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

// The menu's jobs, played from the start.
public class MenuTests
{
	/// <summary>
	/// The first AudioSource on menuGUI is the music, and its loop and isPlaying flags are set by
	/// Play and Stop with no sound device behind them.
	/// </summary>
	static AudioSource Music() => GameObject.Find("menuGUI").GetComponents<AudioSource>()[0];

	[Fact]
	public void StartsAtTheMainMenuWithTheMusicLooping()
	{
		// The game opens on the Menu scene, whose only built object is menuGUI.
		string screen = Start().Screen();
		Assert.Contains("scene: Menu", screen);
		Assert.Equal(new[] { "startBtn", "settingsBtn", "quitBtn" }, Shown(screen));
		Assert.Contains("sound: musicClip", screen);
		Assert.True(Music().loop && Music().isPlaying);
	}

	[Fact]
	public void MusicSwitchesOffAndOnAndIsSaved()
	{
		Game game = Start("tap settingsBtn");
		// Turning music off plays the click, stops the music and saves at once, since the value is
		// already in PlayerPrefs.txt, which only PlayerPrefs.Save writes.
		string screen = game.Run("tap musicTxt");
		Assert.Contains("musicSpSi", Shown(screen));
		Assert.Contains("sound: nextChapterClip", screen);
		Assert.False(Music().isPlaying);
		Assert.Contains("int\tMusic\t0", File.ReadAllText("PlayerPrefs.txt"));
		screen = game.Run("tap musicSp");
		Assert.DoesNotContain("musicSpSi", Shown(screen));
		Assert.True(Music().isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
	}

	[Fact]
	public void EffectsSwitchOffTheClicksAndOn()
	{
		Game game = Start("tap settingsBtn");
		// With effects off, the music toggle that clicked before stays silent, and turning effects
		// back on clicks again.
		string screen = game.Run("tap effectsTxt");
		Assert.Contains("effectsSpSi", Shown(screen));
		Assert.Equal(0, PlayerPrefs.GetInt("Effects"));
		Assert.DoesNotContain("sound:", game.Run("tap musicTxt"));
		screen = game.Run("tap effectsSp");
		Assert.DoesNotContain("effectsSpSi", Shown(screen));
		Assert.Contains("sound: nextChapterClip", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("Effects"));
	}

	[Fact]
	public void ControlsCycleArrowsTiltProgressive()
	{
		Game game = Start("tap settingsBtn");
		// From the default, Controls go 2, 0, 1. Only tilt, value 2, shows the sensitivity slider.
		string screen = game.Run("tap controlsTxt");
		Assert.Contains("controlTilt", Shown(screen));
		Assert.Contains("sensitivityTxt", Shown(screen));
		Assert.Equal(2, PlayerPrefs.GetInt("Controls"));
		screen = game.Run("tap controlTilt");
		Assert.Contains("controlProgresive", Shown(screen));
		Assert.DoesNotContain("sensitivityTxt", Shown(screen));
		Assert.Equal(0, PlayerPrefs.GetInt("Controls"));
		Assert.Contains("controlArrows", Shown(game.Run("tap controlProgresive")));
		Assert.Equal(1, PlayerPrefs.GetInt("Controls"));
	}

	[Fact]
	public void TheSliderSetsTheTiltSensitivityKeptOnLeavingSettings()
	{
		// The slider's row: x from 532 to 790, 217 to 252 above the bottom.
		Game game = Start("tap settingsBtn", "tap controlsTxt", "touch 661 235");
		// The touch's y counts from the bottom, so GUI.HorizontalSlider tests 480 - 235 = 245 from
		// the top against its rect. The value stays 0 until settings is left.
		Assert.Equal(0f, PlayerPrefs.GetFloat("TiltSensitivity"));
		game.Run("tap backBtn");
		Assert.Equal(0.5425f, PlayerPrefs.GetFloat("TiltSensitivity"), 3);
		// Escape also leaves settings and saves. x 789 sits 257/258 of the way along the slider,
		// near its top value.
		game.Run("tap settingsBtn", "touch 789 235", "key Escape");
		Assert.Equal(0.85f, PlayerPrefs.GetFloat("TiltSensitivity"), 2);
	}

	[Fact]
	public void PhysicsTogglesArcadeAndSimulation()
	{
		Game game = Start("tap settingsBtn");
		// One button toggles the physics and shows the one for the mode now in force.
		string screen = game.Run("tap arcadePhysicsBtn");
		Assert.Contains("simulationPhysicsBtn", Shown(screen));
		Assert.DoesNotContain("arcadePhysicsBtn", Shown(screen));
		Assert.Equal(1, PlayerPrefs.GetInt("Physics"));
		Assert.Contains("arcadePhysicsBtn", Shown(game.Run("tap simulationPhysicsBtn")));
		Assert.Equal(0, PlayerPrefs.GetInt("Physics"));
	}

	[Fact]
	public void DeletingProgressionKeepsTheSettings()
	{
		// Before any deletion, this sets music off, Controls 2, Physics 1 and the sensitivity near
		// its top.
		Game game = Start("tap settingsBtn", "tap musicTxt", "tap controlsTxt", "tap arcadePhysicsBtn", "touch 789 235");
		PlayerPrefs.SetInt("level0Training0", 1);
		PlayerPrefs.SetInt("level0Competition0Medal", 1);
		// Deletion asks first, and no keeps the progress.
		Assert.Equal(new[] { "areYouSureTxt", "yesBtn", "noBtn" }, Shown(game.Run("tap deleteProgressionBtn")));
		Assert.Contains("musicTxt", Shown(game.Run("tap noBtn")));
		Assert.Equal(1, PlayerPrefs.GetInt("level0Training0"));
		// Yes clears the level and medal values but keeps the settings. Music is read with default
		// 1, so getting 0 proves its saved value survived, and level0Training reads 1 afterwards.
		Assert.Contains("musicTxt", Shown(game.Run("tap deleteProgressionBtn", "tap yesBtn")));
		Assert.Equal(0, PlayerPrefs.GetInt("level0Training0"));
		Assert.Equal(0, PlayerPrefs.GetInt("level0Competition0Medal"));
		Assert.Equal((0, 1, 2, 1), (PlayerPrefs.GetInt("Music", 1), PlayerPrefs.GetInt("Effects"), PlayerPrefs.GetInt("Controls"), PlayerPrefs.GetInt("Physics")));
		Assert.Equal(1, PlayerPrefs.GetInt("level0Training"));
		Assert.Equal(0.85f, PlayerPrefs.GetFloat("TiltSensitivity"), 2);
	}

	[Fact]
	public void QuitOffersTheFullGame()
	{
		// Quit asks first, and no returns to the main menu while yes shows the offer.
		Game game = Start("tap quitBtn");
		Assert.Equal(new[] { "startBtn", "settingsBtn", "quitBtn" }, Shown(game.Run("tap noBtn")));
		Assert.Equal(new[] { "wantToImproveSkills", "yeahSureTxt", "no2" }, Shown(game.Run("tap quitBtn", "tap yesBtn")));
		// Taking the offer opens the store address and shows only thankYou. Engine.quit, set only
		// by Application.Quit, stays false until thankYou is tapped.
		string screen = game.Run("tap yeahSureTxt");
		Assert.Contains("opened: market://details?id=com.MiriNix.TrialsOnTheBeachFree", screen);
		Assert.Equal(new[] { "thankYou" }, Shown(screen));
		Assert.False(Engine.quit);
		Assert.Contains("quit", game.Run("tap thankYou"));

		Assert.Contains("quit", Start("tap quitBtn", "tap yesBtn").Run("tap no2"));
		game = Start();
		// Escape on the main menu goes straight to the offer, and a second Escape quits.
		Assert.Equal(new[] { "wantToImproveSkills", "yeahSureTxt", "no2" }, Shown(game.Run("key Escape")));
		Assert.Contains("quit", game.Run("key Escape"));
	}

	[Fact]
	public void StartChoosesTheGameMode()
	{
		Game game = Start();
		Assert.Equal(new[] { "backBtn", "careerTxt", "timeAttackTxt" }, Shown(game.Run("tap startBtn")));
		Assert.Equal(new[] { "startBtn", "settingsBtn", "quitBtn" }, Shown(game.Run("tap backBtn")));
	}

	[Fact]
	public void ChaptersGoRoundAndOnlyTheFirstIsInTheDemo()
	{
		Game game = Start("tap startBtn");
		string screen = game.Run("tap careerTxt");
		// In chapter 0 the competition is locked, and tapping competitionBtn changes nothing.
		Assert.Equal(new[] { "backBtn", "rightArrow", "leftArrow", "chapterTitles[0]", "trainingBtn", "competitionBtn", "competitionLock", "unlockCompetitionTxt" }, Shown(screen));
		Assert.Equal(Shown(screen), Shown(game.Run("tap competitionBtn")));
		screen = game.Run("tap rightArrow");
		// Other chapters show a not-in-demo text, and a tap on the hidden trainingBtn does
		// nothing.
		Assert.Equal(new[] { "backBtn", "rightArrow", "leftArrow", "chapterTitles[1]", "notAvailableInDemoTxt" }, Shown(screen));
		Assert.Equal(Shown(screen), Shown(game.Run("tap trainingBtn")));
		// The five chapters wrap: from chapter 1, two lefts go 1 → 0 → 4, and one right goes 4 →
		// 0.
		Assert.Contains("chapterTitles[4]", Shown(game.Run("tap leftArrow", "tap leftArrow")));
		Assert.Contains("chapterTitles[0]", Shown(game.Run("tap rightArrow")));

		PlayerPrefs.SetInt("level0Training0", 1);
		PlayerPrefs.SetInt("level0Training2", 1);
		// The lock is read when the career screen opens. Trainings 0 and 2 are not enough, while
		// adding 3 lifts it and saves level0Competition as 1.
		Assert.Contains("competitionLock", Shown(game.Run("tap backBtn", "tap careerTxt")));
		PlayerPrefs.SetInt("level0Training3", 1);
		Assert.DoesNotContain("competitionLock", Shown(game.Run("tap backBtn", "tap careerTxt")));
		Assert.Equal(1, PlayerPrefs.GetInt("level0Competition"));
	}

	[Fact]
	public void LevelsShowWhatIsDoneAndLoad()
	{
		Game game = Start("tap startBtn", "tap careerTxt");
		// GameMode is read with default 5, so 0 proves careerTxt saved it. timeAttackTxt saves 1.
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode", 5));
		PlayerPrefs.SetInt("level0Training1", 1);
		Assert.Equal(new[] { "backBtn", "chapterTitles[0]", "levels[0]", "levels[1]", "levels[2]", "levels[3]", "okLevels[1]" }, Shown(game.Run("tap trainingBtn")));
		Assert.Contains("scene: level0Training2", game.Run("tap levels[2]"));

		// Level also reaches a scene directly, named level0 plus the name given.
		game = Level("Competition7");
		Assert.Contains("scene: level0Competition7", game.Screen());
	}

	[Fact]
	public void TimeAttackOpensWithSixCompetitionsAndShowsTheMedals()
	{
		Game game = Start("tap startBtn");
		// With no competitions saved, time attack is locked and a level tap leaves the game on the
		// Menu scene.
		Assert.Contains("timeAttackLocked", Shown(game.Run("tap timeAttackTxt")));
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
		Assert.Contains("scene: Menu", game.Run("tap levels[0]"));

		// Six saved competitions open time attack, and levels[7] shows with an alpha within 0 to
		// 1. Medal values 1, 2 and 3 show gold, silver and bronze on levels 0, 1 and 2.
		for (int i = 0; i < 6; i++) PlayerPrefs.SetInt("level0Competition" + i, 1);
		PlayerPrefs.SetInt("level0Competition0Medal", 1);
		PlayerPrefs.SetInt("level0Competition1Medal", 2);
		PlayerPrefs.SetInt("level0Competition2Medal", 3);
		string[] shown = Shown(game.Run("tap backBtn", "tap timeAttackTxt"));
		Assert.Contains("levels[7]", shown);
		Assert.InRange(GameObject.Find("levels[7]").guiTexture.color.a, 0f, 1f);
		Assert.Equal(new[] { "goldMedals[0]", "silverMedals[1]", "bronzeMedals[2]" }, shown[^3..]);
		// The next page is locked again, and back on the first page levels[3] loads Competition3.
		Assert.Contains("timeAttackLocked", Shown(game.Run("tap rightArrow")));
		Assert.Contains("scene: level0Competition3", game.Run("tap leftArrow", "tap levels[3]"));
	}

	[Fact]
	public void BackGoesToTheMenuBefore()
	{
		// From the level list, both back and Escape return to the chapter screen. From the career
		// chapter screen backBtn returns to the modes but Escape goes to the main menu, while from
		// time attack both return to the modes.
		string[] main = { "startBtn", "settingsBtn", "quitBtn" }, modes = { "backBtn", "careerTxt", "timeAttackTxt" };
		Game game = Start();
		Assert.Equal(main, Shown(game.Run("tap settingsBtn", "tap backBtn")));
		Assert.Equal(main, Shown(game.Run("tap settingsBtn", "key Escape")));
		Assert.Equal(main, Shown(game.Run("tap quitBtn", "key Escape")));
		Assert.Equal(main, Shown(game.Run("tap startBtn", "key Escape")));
		Assert.Contains("trainingBtn", Shown(game.Run("tap startBtn", "tap careerTxt", "tap trainingBtn", "tap backBtn")));
		Assert.Contains("trainingBtn", Shown(game.Run("tap trainingBtn", "key Escape")));
		Assert.Equal(modes, Shown(game.Run("tap backBtn")));
		Assert.Equal(main, Shown(game.Run("tap careerTxt", "key Escape")));
		Assert.Equal(modes, Shown(game.Run("tap startBtn", "tap timeAttackTxt", "tap backBtn")));
		Assert.Equal(modes, Shown(game.Run("tap timeAttackTxt", "key Escape")));
	}

	[Fact]
	public void AnUnreadableLineGetsTheUsageAndTheGameGoesOn()
	{
		Game game = Start();
		// Each line fails in its own way: it is empty, has an unknown verb, names no such object,
		// gives a duration that is not a number, names a key outside KeyCode, names a trigger the
		// Menu scene lacks, or gives a touch with one coordinate. Afterwards the menu still works.
		foreach (string line in new[] { "", "fly", "tap nothing", "hold UpArrow x", "key Space", "enter startLine", "touch 1" })
			Assert.StartsWith("commands: ", game.Run(line));
		Assert.Contains("careerTxt", Shown(game.Run("tap startBtn")));
	}
}
