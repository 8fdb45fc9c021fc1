// Pause (BUTTON_PAUSE; RESUME, MENU, LEVEL) and the help pages (BUTTON_HELP; HELP_1..3, CLOSE).
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseHelpTests
{
	/// <summary>
	/// Joins the three help buttons' mesh names and the info mesh name. Button k shows
	/// help_button_2k, or 2k+1 while its page is open, and page p shows help_info_(p−1).
	/// </summary>
	static string Meshes()
	{
		var menu = Game.One<GameMenu>();
		return string.Join(" ", menu.buttonHelp.Select(f => f.mesh.name)) + " " + menu.infoHelp.mesh.name;
	}

	[Fact]
	public void PauseResumesAndHelpSwitchesItsPagesThenCloses()
	{
		Game.ToLevel(8);
		Game.Run("tap BUTTON_PAUSE", "wait 1");
		Assert.True(Game.Shows("BUTTON_RESUME") && Game.Shows("BUTTON_LEVEL"));
		// The bomb button is hidden while the game is paused.
		Assert.False(Game.Shows("BOMB_1"));
		Game.Run("tap BUTTON_RESUME", "wait 1.5");
		Assert.False(Game.Shows("BUTTON_RESUME"));
		Assert.True(Game.Shows("BOMB_1"));
		Game.Run("tap BUTTON_HELP", "wait 1.5");
		Assert.True(Game.Shows("help_info"));
		Game.Run("tap BUTTON_HELP_2", "wait 0.5");
		Assert.Equal("help_button_0 help_button_3 help_button_4 help_info_1", Meshes());
		Game.Run("tap BUTTON_HELP_3", "wait 0.5");
		Assert.Equal("help_button_0 help_button_2 help_button_5 help_info_2", Meshes());
		Game.Run("tap BUTTON_HELP_1", "wait 0.5");
		Assert.Equal("help_button_1 help_button_2 help_button_4 help_info_0", Meshes());
		Game.Run("tap BUTTON_CLOSE", "wait 1.5");
		Assert.False(Game.Shows("help_info"));
		Assert.True(Game.Shows("BOMB_1"));
		// After help closes, play answers taps again: choosing a beam shows its bomb.
		Game.Run("tap beam_01", "wait 1");
		Assert.True(Game.Shows("bomb_00"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData("BUTTON_MENU", false)]
	[InlineData("BUTTON_LEVEL", true)]
	public void PauseLeavesForTheMainMenuOrTheLevelListOfTheLevelsLocation(string button, bool levels)
	{
		Game.ToLevel(8);
		// Location 3 is set while level 8, which lies in location 0, is playing. LEVEL then opens
		// the level list of location 0, while MENU leaves the location at 3.
		LevelSelect.SetLocation(3);
		Game.Run("tap BUTTON_PAUSE", "wait 1", "tap " + button, "wait 3");
		Assert.Equal(!levels, Game.Shows("START"));
		Assert.Equal(levels, Game.Shows("LEVEL_08"));
		Assert.Equal(levels ? 0 : 3, LevelSelect.GetLocation());
		Game.NoErrors();
	}

	[Fact]
	public void EscapePausesResumesAndClosesHelp()
	{
		Game.ToLevel(8);
		Game.Run("key escape", "wait 1");
		Assert.True(Game.Shows("BUTTON_RESUME"));
		// A second escape resumes play.
		Game.Run("key escape", "wait 1.5");
		Assert.False(Game.Shows("BUTTON_RESUME"));
		Assert.True(Game.Shows("BOMB_1"));
		// Escape on the help page returns straight to play without passing through the pause menu.
		Game.Run("tap BUTTON_HELP", "wait 1.5", "key escape", "wait 1.5");
		Assert.False(Game.Shows("help_info") || Game.Shows("BUTTON_RESUME"));
		Assert.True(Game.Shows("BOMB_1"));
		Game.NoErrors();
	}
}
