using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine is one per process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from its start, as a player does, with nothing saved and no input left from a test before.
static class Play
{
	public static Game Start(params string[] commands)
	{
		Reset();
		var game = new Game();
		foreach (string command in commands) game.Run(command);
		return game;
	}

	// The level "Training<n>", "Competition<n>" or "TimeAttack<n>" of the first chapter, reached from the menu, with
	// what it needs done before it and the preferences given.
	public static Game Level(string level, params (string key, int value)[] saved)
	{
		Reset();
		foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
		bool training = level.StartsWith("Training"), career = training || level.StartsWith("Competition");
		// A competition needs Training0 to 2 done; time attack needs Competition0 to 5.
		for (int i = 0; i < (training ? 0 : career ? 3 : 6); i++)
			PlayerPrefs.SetInt((career ? "level0Training" : "level0Competition") + i, 1);
		var game = new Game();
		// Time attack has no training or competition step, so "wait 0" fills the slot; the last
		// character is the level number, so single digits only.
		game.Run("tap startBtn", career ? "tap careerTxt" : "tap timeAttackTxt", training ? "tap trainingBtn" : career ? "tap competitionBtn" : "wait 0",
			"tap levels[" + level[^1] + "]");
		return game;
	}

	static void Reset()
	{
		PlayerPrefs.DeleteAll();
		Engine.quit = false;
		// Cleared so the sounds and scenes of a test before don't reach this one's screen.
		Engine.events.Clear();
		Input.acceleration = Vector3.zero;
	}

	// The screen after the commands.
	public static string Run(this Game game, string first, params string[] more) =>
		more.Aggregate(game.Run(first), (screen, command) => game.Run(command));

	/// <summary>
	/// The words after "shown: " up to the line's end; with none, one empty string.
	/// </summary>
	public static string[] Shown(string screen) => Regex.Match(screen, "shown: (.*)").Groups[1].Value.Split(' ');

	// The number after a name on the screen, such as "lean".
	public static float Number(string screen, string name) =>
		float.Parse(Regex.Match(screen, name + " (-?[0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

	public static Transform Bike() => GameObject.Find("bikeController").transform.Find("BikeAndPiloteContainer");
}
