/*
 * Drives the level select opened from the main menu's LAPTOP. It covers a carousel of locations
 * showing passed-level and star counts, swipes that snap between locations, and a tap that opens a
 * location's level buttons. It also covers back steps to the menu. Progress is written straight
 * through PlayerProgressDemolition, and location and like state are set through LevelSelect before
 * opening, so each test starts from a known page.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	/// <summary>
	/// Reads a text child of a location card, e.g. Location(0, "stars") reads "LOCATION_0/stars".
	/// </summary>
	static string Location(int i, string text) => Game.Text("LOCATION_" + i + "/" + text);

	/// <summary>
	/// True when the button has a button_locked child; the index is padded to two digits, so 4
	/// gives "LEVEL_04/button_locked".
	/// </summary>
	static bool Locked(int button) => Game.Find("LEVEL_" + button.ToString("00") + "/button_locked");

	/// <summary>The main menu with the level select open at location 0.</summary>
	static void ToLocations()
	{
		Game.ToMainMenu();
		LevelSelect.SetLocation(0);
		LevelSelect.SetLike(false);
		Game.Run("tap LAPTOP", "wait 1");
	}

	[Fact]
	public void CarouselShowsProgressSwipesAndOpensALevel()
	{
		Game.ToMainMenu();
		PlayerProgressDemolition.LevelComplete(0, 100, 3);
		PlayerProgressDemolition.LevelComplete(1, 100, 2);
		PlayerProgressDemolition.LevelComplete(2, 100, 1);
		PlayerProgressDemolition.LevelComplete(20, 100, 0);
		LevelSelect.SetLocation(0);
		Game.Run("tap LAPTOP", "wait 1");
		// Levels 0 to 2 fall in location 0, giving 3 passed and 3+2+1 = 6 stars; level 20 belongs
		// to location 1, where it counts as passed with 0 stars.
		Assert.Equal(("03", "06"), (Location(0, "levels"), Location(0, "stars")));
		Assert.Equal(("01", "00"), (Location(1, "levels"), Location(1, "stars")));
		Assert.Equal(("00", "00"), (Location(2, "levels"), Location(2, "stars")));

		Game.Run("drag LOCATION_0 -300 0", "wait 1");
		Assert.Equal(1, LevelSelect.GetLocation());
		Game.Run("drag LOCATION_0 300 0", "wait 1");
		Assert.Equal(0, LevelSelect.GetLocation());

		Game.Run("tap LOCATION_0", "wait 0.5");
		Assert.False(Game.Shows("LOCATION_0"));
		// With levels 0 to 2 passed, level 3 is open and level 4 is the first locked one.
		Assert.False(Locked(3));
		Assert.True(Locked(4));
		Game.Run("tap LEVEL_04", "wait 1");
		Assert.True(Game.Shows("LEVEL_04"));
		// Tapping a locked level keeps the list up and loads no game scene.
		Assert.False(Game.One<LevelGame>());

		Game.Run("tap LEVEL_03", "wait 3");
		Assert.Equal("02_game", Host.LoadedScene);
		Assert.Equal(3, Game.One<LevelGame>().currentLevelNumber);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(-300, 1)]
	[InlineData(300, 0)]
	[InlineData(-4000, 5)]
	public void ASwipeSnapsToTheNextLocationInItsDirection(float dx, int location)
	{
		// A swipe of -4000 is expected to stop at location 5 rather than run past it.
		ToLocations();
		Game.Run($"drag LOCATION_0 {dx} 0", "wait 1");
		Assert.Equal(location, LevelSelect.GetLocation());
		// The carousel's select_location animation time equals the location index, so each
		// location sits one second apart on that clip.
		Assert.Equal(location, Game.Find("locations").animation["select_location"].time);
		Game.NoErrors();
	}

	[Fact]
	public void TheBonusLocationOpensTheLikePageOnceThenItsTenLevelsFromLevel100()
	{
		ToLocations();
		Game.Run("tap LOCATION_5", "wait 1");
		// With like unset by ToLocations, this tap must print the like link and keep the carousel
		// on location 5.
		Assert.Contains("OpenURL " + CONST.likeLinkFaceBook, MainMenuTests.Printed("tap LOCATION_5", "wait 0.5"));
		Assert.True(Game.Shows("LOCATION_5"));

		// The next tap opens the bonus levels: buttons 5 to 14 appear, and all but LEVEL_05 are
		// locked.
		Game.Run("tap LOCATION_5", "wait 0.5");
		var shown = Enumerable.Range(0, 20).Where(i => Game.Find("LEVEL_" + i.ToString("00")));
		Assert.Equal(Enumerable.Range(5, 10), shown);
		Assert.Equal(Enumerable.Range(6, 9), shown.Where(Locked));

		Game.Run("tap LEVEL_05", "wait 3");
		// LEVEL_05 of this location maps to level 100, which builds three beams.
		Assert.Equal(100, Game.One<LevelGame>().currentLevelNumber);
		Assert.Equal(3, BeamClass.allBeams.length);
		Game.NoErrors();
	}

	[Theory]
	[InlineData("tap BACK")]
	[InlineData("key escape")]
	public void BackGoesFromTheLevelsToTheLocationsToTheMainMenu(string back)
	{
		ToLocations();
		// One back step returns from the level buttons to the carousel; a second one leaves the
		// carousel for the main menu.
		Game.Run("tap LOCATION_0", "wait 0.5", back, "wait 0.5");
		Assert.True(Game.Shows("LOCATION_0"));
		Assert.False(Game.Find("LEVEL_00"));
		Game.Run(back, "wait 1");
		Assert.False(Game.Find("LOCATION_0"));
		Assert.True(Game.Shows("START"));
		Game.Run("tap START", "wait 3");
		Assert.Equal("02_game", Host.LoadedScene);
		Game.NoErrors();
	}
}
