/*
 * Exercises the main menu: sound and music toggles, the score panel, name entry, about links, the
 * dashboard, the exit confirmation, cups and input gating. Each test taps named objects and reads
 * texts, meshes, audio sources and the host's flags. Outside calls are checked through what the
 * game prints, captured by Printed. Game.Restart keeps the preferences file, so the first test
 * also shows that the name, sound settings and chosen level carry into a new run.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	/// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
	internal static string Printed(params string[] commands)
	{
		// Console.Out is restored in finally, so a failing command still leaves later output on
		// the real console.
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { Game.Run(commands); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	static AudioSource Source(int i) => Game.Find("source_" + i).audio;

	[Fact]
	public void TogglesScoreNameAboutDashboardAndExit()
	{
		Game.ToMainMenu();
		PlayerProgressDemolition.LevelComplete(0, 1200, 3);
		PlayerProgressDemolition.LevelComplete(1, 34, 1);
		LevelSelect.SetLevel(2);
		Assert.True(Source(0).isPlaying && Source(1).isPlaying);

		Game.Run("tap MUSIC", "wait 0.2", "tap SOUND", "wait 0.2");
		Assert.False(Source(0).isPlaying || Source(1).isPlaying);
		Assert.Equal("music_1", Game.Find("MUSIC").GetComponent<MeshFilter>().mesh.name);
		Assert.Equal("sound_1", Game.Find("SOUND").GetComponent<MeshFilter>().mesh.name);

		Game.Run("tap RULE", "wait 1");
		Assert.True(Game.Shows("score: Score: 0001234"));
		// Scores 1200 and 34 add up to 1234, and the label's height is 12.5 × 1234 /
		// HALF_MAX_SCORE − 24.
		Assert.Equal(25f * 0.5f * 1234 / PlayerProgressDemolition.HALF_MAX_SCORE - 24, Game.Find("score_label").transform.localPosition.y, 3);

		Game.Run("tap NAME", "wait 1", "type Demolisher", "wait 1");
		Assert.Equal("Demolisher", Game.Text("player_name"));

		string urls = Printed("tap ABOUT", "wait 1", "tap LINK1", "wait 0.2", "tap LINK2", "wait 0.2", "tap 5 5", "wait 1");
		Assert.Contains("OpenURL " + CONST.link1, urls);
		Assert.Contains("OpenURL " + CONST.link2, urls);
		Assert.Contains("OpenFeint dashboard", Printed("tap OPENFEINT", "wait 0.2"));

		Game.Run("tap EXIT", "wait 1");
		// EXIT only asks for confirmation; quitting is requested only after YES.
		Assert.False(Host.QuitRequested);
		Game.Run("tap YES", "wait 0.2");
		Assert.True(Host.QuitRequested);
		Game.NoErrors();

		Game.Restart();
		Game.Run("wait 14");
		Assert.Equal("Demolisher", Game.Text("player_name"));
		Assert.False(SoundMusic.IsOnMusic() || SoundMusic.IsOnSound());
		Assert.False(Source(0).isPlaying || Source(1).isPlaying);
		Game.Run("tap START", "wait 3");
		// The level set before the restart is kept, so START opens level 2.
		Assert.Equal(2, Game.One<LevelGame>().currentLevelNumber);
		Game.NoErrors();
	}

	[Theory]
	[InlineData("", "Anonymous")]
	[InlineData("ABCDEFGHIJKLMNOPQ", "ABCDEFGHIJKLMN")]
	public void NameIsCutToTheMaximumAndAnEmptyOneGivesTheDefault(string typed, string shown)
	{
		Game.ToMainMenu();
		Game.Run("tap NAME", "wait 1", "type " + typed, "wait 1");
		// Both the label and the saved preference get the cut or default name: 17 letters keep
		// their first 14, and an empty entry saves "Anonymous".
		Assert.Equal(shown, Game.Text("player_name"));
		Assert.Equal(shown, PlayerPrefs.GetString("am_d3d_player_name", ""));
		Game.NoErrors();
	}

	[Fact]
	public void ATapWaitsForTheRunningActionAndOnlyTheViewsOwnButtonsAnswer()
	{
		Game.ToMainMenu();
		// A START tapped while the cups view is still opening is not taken, so no Level object
		// appears.
		Game.Run("tap CUPS", "tap START", "wait 1");
		Assert.True(Game.Find("MainMenu") && !Game.Find("Level"));
		// The cups view answers its own layer only: a tap on START goes back instead.
		Game.Run("tap START", "wait 1");
		Assert.False(Game.Find("Level"));
		// Back on the menu, START now loads the Level.
		Game.Run("tap START", "wait 2");
		Assert.True(Game.Find("Level"));
		Game.NoErrors();
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndATapOutsideGoesBack()
	{
		Game.ToMainMenu();
		// A tap outside the dialog closes it, so the YES that follows hits nothing and no quit is
		// requested.
		Game.Run("key escape", "wait 1", "tap 5 5", "wait 1", "tap YES", "wait 0.2");
		Assert.False(Host.QuitRequested);
		Game.Run("key escape", "wait 1", "tap YES", "wait 0.2");
		Assert.True(Host.QuitRequested);
		Game.NoErrors();
	}

	[Fact]
	public void CupsFollowAchievementsAndStars()
	{
		Game.ToMainMenu();
		for (int i = 0; i < 20; i++)
		{
			PlayerProgressDemolition.LevelComplete(i, 100, 3);
			PlayerProgressDemolition.LevelComplete(20 + i, 100, 2);
			// Locations 0 and 1 are fully passed at 3 and 2 stars, location 2 at 3 stars except
			// its last level at 1, and location 3 only five levels; Restart then rebuilds the cups
			// from the saved progress.
			PlayerProgressDemolition.LevelComplete(40 + i, 100, i < 19 ? 3 : 1);
		}
		for (int i = 0; i < 5; i++) PlayerProgressDemolition.LevelComplete(60 + i, 100, i < 3 ? 3 : 2);
		Game.Restart();
		Game.Run("wait 14", "tap CUPS", "wait 1");
		var cups = Game.One<MainMenu>().cups;
		Assert.Equal("cup_2", cups[0].renderer.sharedMaterial.name);
		Assert.Equal("cup_0", cups[1].renderer.sharedMaterial.name);
		Assert.Equal("cup_1", cups[2].renderer.sharedMaterial.name);
		Assert.False(cups[3].renderer.enabled);
		Game.NoErrors();
	}
}
