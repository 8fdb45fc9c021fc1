// The level-complete screen (score, best, total, stars; NEXT, RESTART, MENU) and the failed one
// (grid and zone counts; SKIP under the incomplete-level rule, RESTART, EYE, MENU).
using System.Linq;
using UnityEngine;
using Xunit;

public class EndScreenTests
{
	[Fact]
	public void CompleteScreenShowsScoresAndStarsAndNextOpensTheNextLevel()
	{
		Game.ToLevel(0);
		// Level 0's tutorial, step by step, to its blast.
		Game.Run("tap 400 300", "wait 1", "tap 400 300", "wait 4", "tap beam_00", "wait 2", "tap 100 100", "wait 3",
			"drag bomb_position_00 0 0", "wait 1", "tap BUTTON_OFF", "wait 4", "tap beam_01", "wait 1", "tap BUTTON_ON",
			"wait 2", "tap BUTTON_BOOM", "wait 8");
		Assert.Equal("Score: 0001903", Game.Text("score_0"));
		Assert.Equal("Best: 0001903", Game.Text("score_1"));
		Assert.Equal("Total: 0001903", Game.Text("score_2"));
		Assert.Equal(3, Play.Stars());
		Game.Run("tap BUTTON_NEXT", "wait 3");
		Assert.Equal(1, LevelGame.GetLevelNumber());
		Assert.Equal(5, BeamClass.allBeams.length);
		Assert.False(Game.Shows("BUTTON_NEXT"));
		Assert.True(Game.Shows("BOMB_1"));
		// The camera keeps level 1's start angle, not level 0's where the tutorial last sent it.
		Game.Run("wait 2");
		Assert.Equal(0f, Game.One<CameraClass>().x, 1);
		Game.NoErrors();
	}

	[Fact]
	public void FailedScreenShowsTheGridAndZoneCountsEyeLooksAndMenuLeaves()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01");
		Game.Run("tap BUTTON_BOOM", "wait 7");
		var menu = Game.One<GameMenu>();
		Assert.Equal("1/1", Game.Text("zones_0"));
		Assert.Equal("0/0", Game.Text("zones_1"));
		Assert.Same(menu.gridMaterials[0], menu.grid.sharedMaterial);
		Assert.False(Game.Shows("symbol_3"));
		Assert.False(Game.Shows("BUTTON_NEXT"));
		Game.Run("tap BUTTON_EYE", "wait 1");
		Assert.False(Game.Shows("BUTTON_SKIP"));
		Assert.True(Game.Shows("continue"));
		Game.Run("wait 3.5");
		Assert.True(Game.Shows("BUTTON_SKIP"));
		Game.Run("tap BUTTON_MENU", "wait 3");
		Assert.True(Game.Shows("START"));
		Game.NoErrors();
	}

	[Fact]
	public void RestartRebuildsTheLevelWithTheSameBombs()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01", "beam_02");
		var placed = Play.Beams().Select(b => (b.transform.position, b.bombType, b.bombPosition, b.bombRotation)).ToArray();
		Game.Run("tap BUTTON_BOOM", "wait 7", "tap BUTTON_RESTART", "wait 2");
		Assert.Equal(placed, Play.Beams().Select(b => (b.transform.position, b.bombType, b.bombPosition, b.bombRotation)));
		Assert.True(Game.Shows("bomb_00") && Game.Shows("bomb_01") && Game.Shows("BOMB_1"));
		Assert.False(LevelGame.IsDestruction());
		Game.Run("tap BUTTON_BOOM", "wait 7");
		Assert.Equal("Score: 0001940", Game.Text("score_0"));
		Game.NoErrors();
	}

	// MAX_SKIP_COUNT is 3: a failed level may be skipped while at most 2 levels up to it are not passed.
	[Fact]
	public void SkipIsRefusedPastTwoIncompleteLevelsAndGrantedBelow()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01");
		Game.Run("tap BUTTON_BOOM", "wait 7", "tap BUTTON_SKIP", "wait 1");
		Assert.Equal("At most 2 incomplete levels allowed", Game.Text("skip_text"));
		Assert.True(Game.Shows("BUTTON_SKIP"));

		Game.ToMainMenu();
		for (int i = 0; i < 3; i++) PlayerProgressDemolition.LevelComplete(i, 1000, 1);
		LevelSelect.SetLevel(4);
		Game.Run("tap START", "wait 3", "tap 400 300", "wait 1", "tap 400 300", "wait 1");
		Play.Bombs("beam_01");
		Game.Run("tap BUTTON_BOOM", "wait 7");
		Assert.False(PlayerProgressDemolition.IsLevelOpen(5));
		Game.Run("tap BUTTON_SKIP", "wait 3");
		Assert.Equal(5, LevelGame.GetLevelNumber());
		Assert.True(PlayerProgressDemolition.IsLevelOpen(5));
		Assert.False(PlayerProgressDemolition.CanSkipLevel(5));
		Game.NoErrors();
	}
}
