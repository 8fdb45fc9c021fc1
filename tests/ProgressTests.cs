/*
 * Checks saved progress: pass and star counts per location of 20 levels, best scores, the skip
 * rule, and achievements with their queued pop-ups. Most tests write progress straight through
 * PlayerProgressDemolition and read it back. The first plays level 0's tutorial and reads the
 * results again after Game.Restart, which keeps the preferences file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>Level 0's whole tutorial, up to the level-complete screen.</summary>
	public static readonly string[] PlayLevel0 = {
		"tap 400 300", "wait 1", "tap 400 300", "wait 4", "tap beam_00", "wait 2", "tap 100 100", "wait 3",
		"drag bomb_position_00 0 0", "wait 1", "tap BUTTON_OFF", "wait 4", "tap beam_01", "wait 1",
		"tap BUTTON_ON", "wait 2", "tap BUTTON_BOOM" };

	/// <summary>
	/// Gives null while no pop-up object exists.
	/// </summary>
	static string PopUp() => Game.Find("achievement") ? Game.Text("achievement") : null;

	/// <summary>
	/// Checks achievement ids 0 to 34.
	/// </summary>
	static int[] Unlocked() => Enumerable.Range(0, 35).Where(PlayerProgress.IsUnlockAchievement).ToArray();

	[Fact]
	public void APassedLevelCountsPopsUpItsAchievementsAndIsKeptForTheNextRun()
	{
		Game.ToLevel(0);
		Game.Run(PlayLevel0);
		var popUps = new System.Collections.Generic.List<string>();
		// Samples for 400 × 0.02 = 8 s and records each pop-up text once, when it first differs
		// from the last one recorded.
		for (int i = 0; i < 400; i++)
		{
			Game.Run("wait 0.02");
			if (PopUp() != null && PopUp() != popUps.LastOrDefault()) popUps.Add(PopUp());
		}
		// "Lucky" (a first try) comes only if no earlier test in this process played level 0: the try
		// counts are kept for the whole process.
		Assert.Equal(new[] { "Thrifty", "Starter" }, popUps.Where(p => p != "Lucky"));
		Assert.Null(PopUp());
		Assert.True(Game.Shows("star_2"));
		Game.Run("tap BUTTON_MENU", "wait 3");
		Game.NoErrors();

		Game.Restart();
		LevelSelect.SetLocation(0);
		Game.Run("wait 14", "tap LAPTOP", "wait 1");
		Assert.Equal("01", Game.Text("LOCATION_0/levels"));
		Assert.Equal("03", Game.Text("LOCATION_0/stars"));
		Game.Run("tap LOCATION_0", "wait 0.5");
		Assert.False(Game.Find("LEVEL_01/button_locked"));
		Assert.True(Game.Find("LEVEL_02/button_locked"));
		// Achievement 28 is left out for the same process-wide try-count reason as "Lucky" above.
		Assert.Equal(new[] { 20, 26 }, Unlocked().Where(a => a != 28));
		Game.NoErrors();
	}

	[Fact]
	public void LevelsCountInTheirOwnLocationAndKeepTheirBestStarsAndScore()
	{
		Game.ToMainMenu();
		int[] levels = { 5, 5, 19, 25, 65, 99, 100, 109 };
		int[] stars = { 3, 1, 0, 2, 1, 2, 3, 1 };
		for (int i = 0; i < levels.Length; i++) PlayerProgressDemolition.LevelComplete(levels[i], 800 - 100 * i, stars[i]);
		// Levels 5, 5 and 19 give location 0 two passes and 3 stars, since level 5 keeps its best
		// of 3 and 1 and level 19 adds 0. Location 5 has levels 100 and 109, giving 3 + 1 = 4
		// stars.
		Assert.Equal(new[] { 2, 1, 0, 1, 1, 2 }, Enumerable.Range(0, 6).Select(PlayerProgressDemolition.GetPassCount));
		Assert.Equal(new[] { 3, 2, 0, 1, 2, 4 }, Enumerable.Range(0, 6).Select(PlayerProgressDemolition.GetLocationStarCount));
		Assert.True(PlayerProgressDemolition.IsLastLevelPass());
		// Level 5 keeps its first score of 800 over the later 700.
		Assert.Equal(800, PlayerProgress.GetScore(5));
		Game.NoErrors();
	}

	[Fact]
	public void ASkipIsGrantedBelowTheLimitAndOpensTheNextLevel()
	{
		Game.ToMainMenu();
		PlayerProgressDemolition.LevelComplete(0, 100, 3);
		Assert.False(PlayerProgressDemolition.IsLevelOpen(2));
		// With only level 0 passed, skipping levels 1 and 2 is granted, and each skip opens the
		// next level. Level 3 is refused until level 1 is passed.
		Assert.True(PlayerProgressDemolition.CanSkipLevel(1));
		Assert.True(PlayerProgressDemolition.IsLevelOpen(2));
		Assert.False(PlayerProgressDemolition.IsLevelOpen(3));
		Assert.True(PlayerProgressDemolition.CanSkipLevel(2));
		Assert.True(PlayerProgressDemolition.IsLevelOpen(3));
		Assert.False(PlayerProgressDemolition.CanSkipLevel(3));
		Assert.False(PlayerProgressDemolition.IsLevelOpen(4));
		PlayerProgressDemolition.LevelComplete(1, 100, 1);
		Assert.True(PlayerProgressDemolition.CanSkipLevel(3));
		Assert.True(PlayerProgressDemolition.IsLevelOpen(4));
		// After those steps level 20 is expected open and level 21 closed.
		Assert.True(PlayerProgressDemolition.IsLevelOpen(20));
		Assert.False(PlayerProgressDemolition.IsLevelOpen(21));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(0, 3, 3, new[] { 0, 20 })]
	[InlineData(0, 20, 3, new[] { 0, 1, 2, 7, 13, 20, 21, 22, 23 })]
	[InlineData(1, 20, 2, new[] { 14, 20, 21, 22, 23 })]
	[InlineData(5, 10, 3, new[] { 0, 1, 12, 18, 20, 21, 22 })]
	public void AchievementsFollowFromProgressAndPopUpOnce(int location, int passed, int stars, int[] expected)
	{
		Game.ToMainMenu();
		// Level numbers are location × 20 + i, so location 5 passes levels 100 to 109.
		for (int i = 0; i < passed; i++) PlayerProgressDemolition.LevelComplete(location * 20 + i, 100, stars);
		Assert.Equal(expected.OrderBy(a => a), Unlocked());
		// Pop-ups show one after another for showAchievementTime each. With two unlocked, a wait
		// of 2 × that time − 0.1 still finds one up, and 0.2 s later none is left.
		Game.Run($"wait {expected.Length * CONST.showAchievementTime - 0.1f}");
		Assert.NotNull(PopUp());
		Game.Run("wait 0.2");
		Assert.Null(PopUp());
		// Unlocking again from the same progress raises no new pop-up for achievements that are
		// already unlocked.
		PlayerProgressDemolition.UnlockAllAchievementFromProgress();
		Game.Run("wait 0.1");
		Assert.Null(PopUp());
		Game.NoErrors();
	}

	[Fact]
	public void FirstTryPassesCount()
	{
		Game.ToMainMenu();
		PlayerProgressDemolition.OneTry();
		PlayerProgressDemolition.OneTry();
		// Two first-try passes unlock 28, and a third also unlocks 29.
		Assert.Equal(new[] { 28 }, Unlocked());
		PlayerProgressDemolition.OneTry();
		Assert.Equal(new[] { 28, 29 }, Unlocked());
		Game.NoErrors();
	}
}
