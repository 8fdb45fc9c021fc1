// How every test plays: a new run of the game from the start, with its own preferences file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	/// <summary>A new run from the splash scene, with a new empty preferences file.</summary>
	public static void Start(string lang = "en_US.UTF-8")
	{
		System.Environment.SetEnvironmentVariable("LANG", lang);
		System.Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid() + ".txt"));
		Player.Start();
	}

	/// <summary>A new run that keeps the preferences file: the same player on a later day.</summary>
	public static void Restart() => Player.Start();

	public static void Run(params string[] commands)
	{
		foreach (var c in commands) Player.Run(c);
	}

	/// <summary>From the start to the main menu, ready for taps.</summary>
	public static void ToMainMenu(string lang = "en_US.UTF-8")
	{
		Start(lang);
		Run("wait 14");
	}

	/// <summary>From the start into the game scene at the given level, the level built.</summary>
	public static void ToLevel(int level)
	{
		ToMainMenu();
		LevelSelect.SetLevel(level);
		Run("tap START", "wait 3");
	}

	public static GameObject Find(string name) => GameObject.Find(name);
	public static T One<T>() where T : Component => (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	public static BeamClass Beam(int i) => (BeamClass)BeamClass.allBeams[i];
	public static bool Shows(string name) => Player.Look().Any(l => l == name || l.StartsWith(name + ":"));
	public static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
	public static void NoErrors() => Assert.Empty(Host.Errors);
}
