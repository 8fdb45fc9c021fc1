// The tutorial on levels 0-8, played through the taps and drags a player makes.
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>The text of the hint cloud shown now (world or interface), or null.</summary>
	static string Hint() => Player.Look().Where(l => l.StartsWith("text: ")).Select(l => l.Substring(6)).SingleOrDefault();

	/// <summary>
	/// Takes pairs: a semicolon-separated command list, then text the current hint must contain. No
	/// hint reads as "(none)", so passing "(none)" asserts that no cloud is shown.
	/// </summary>
	static void Steps(params string[] commandsThenHint)
	{
		for (int i = 0; i < commandsThenHint.Length; i += 2)
		{
			Game.Run(commandsThenHint[i].Split(';'));
			Assert.Contains(commandsThenHint[i + 1], Hint() ?? "(none)");
		}
	}

	[Fact]
	public void LevelZeroLeadsThePlayerStepByStepToThreeStars()
	{
		Game.ToLevel(0);
		Assert.StartsWith("First_8_levels", Hint());
		Assert.False(Game.Shows("finger_0"));
		// "tap 400 300" is a plain screen tap that advances the click-only steps.
		Steps("tap 400 300;wait 1", "Wooden_beam",
			"tap 400 300;wait 4", "Choose_a_beam",
			"tap beam_00;wait 2", "Blue_bomb",
			"tap 100 100;wait 3", "Indicate_new_position");
		Assert.True(Game.Shows("finger_0") && Game.Shows("bomb_position_00"));
		// The drag moves the bomb by nothing, yet it still advances the step.
		Steps("drag bomb_position_00 0 0;wait 1", "To_cancel",
			"tap BUTTON_OFF;wait 4", "Choose_a_beam",
			"tap beam_01;wait 1", "To_confirm",
			"tap BUTTON_ON;wait 2", "Detonate",
			"tap BUTTON_BOOM;wait 8", "(none)");
		Assert.True(Game.Shows("star_2"));
		Assert.StartsWith("Score: ", Game.Text("score_0"));
		Game.NoErrors();
	}

	[Fact]
	public void AStepAllowsOnlyItsActionAndAClickStepTakesAnyTap()
	{
		Game.ToLevel(0);
		// During a click step the boom button counts only as the click. The step advances, but no
		// destruction starts.
		Steps("tap BUTTON_BOOM;wait 1", "Wooden_beam");
		Assert.False(LevelGame.IsDestruction());
		Steps("tap 400 300;wait 4", "Choose_a_beam");
		// Only beam 0 may be chosen now: another beam, the view, clear, help and boom do nothing.
		Game.Run("tap beam_01", "wait 1", "tap BUTTON_VIEW", "tap BUTTON_CLEAR", "tap BUTTON_HELP", "tap BUTTON_BOOM", "wait 2");
		// Each refused tap is checked by its effect: no bomb on beam 1, no view plane and no help
		// page.
		Assert.False(Game.Beam(1).bomb || Game.Shows("height_plane_GREEN") || Game.Shows("BUTTON_HELP_1") || LevelGame.IsDestruction());
		// The pause hides the hint and the finger; resuming brings them back.
		Game.Run("tap BUTTON_PAUSE", "wait 1");
		Assert.False(Hint() != null || Game.Shows("finger_0"));
		Steps("tap BUTTON_RESUME;wait 1.5", "Choose_a_beam");
		Assert.True(Game.Shows("finger_0"));
		Steps("tap beam_00;wait 2", "Blue_bomb");
		Assert.True(Game.Beam(0).bomb);
		Game.NoErrors();
	}

	[Fact]
	public void AWrongBombTypeIsRefusedAndTheStepStays()
	{
		Game.ToLevel(2);
		Steps("tap 400 300;wait 3;tap BUTTON_VIEW;wait 2;tap 400 300;wait 3", "Place_a_bomb",
			"tap bomb_position_00;wait 1;tap 400 300;wait 1;tap bomb_position_00;wait 1", "Change");
		// BOMB_1 is not the type this step asks for. The hint stays at Change and the bomb stays
		// NORMAL; only BOMB_2 advances the step.
		Steps("tap BOMB_1;wait 1", "Change");
		Assert.Equal(BOMB_TYPE.NORMAL, Game.Beam(0).bomb.type);
		Steps("tap BOMB_2;wait 1", "To_confirm");
		Assert.Equal(BOMB_TYPE.DOUBLE, Game.Beam(0).bomb.type);
		Game.NoErrors();
	}

	[Fact]
	public void LevelOnePinsTheGreenPlaneAndWantsThePresetBombDraggedOff()
	{
		Game.ToLevel(1);
		Steps("tap 400 300;wait 1;tap 400 300;wait 3;tap BUTTON_VIEW;wait 5", "Destroy_construction");
		Assert.True(Game.Shows("height_plane_GREEN"));
		Assert.False(Game.Shows("height_plane_GOLD"));
		// Tapping beam 3 is refused here, and the hint still asks for a beam with a bomb.
		Steps("tap 400 300;wait 3;tap beam_03;wait 1", "Choose_a_beam_with_bomb");
		// Beam 3 was not chosen: the others do not turn see-through.
		Assert.DoesNotContain("transparent", Game.Beam(4).renderer.sharedMaterial.name);
		Assert.False(Game.Shows("height_plane_GREEN"));
		// Beam 4 is accepted, and dragging 200 away takes its bomb off. Beam 3 keeps a bomb.
		Steps("tap beam_04;wait 1;drag beam_04 0 200;wait 1", "To_cancel");
		Assert.False(Game.Beam(4).bomb);
		Assert.True(Game.Beam(3).bomb);
		Game.NoErrors();
	}

	[Fact]
	public void TheDialIsLockedUntilItsStepAndThenWantsOrderOne()
	{
		Game.ToLevel(3);
		Steps("tap 400 300;wait 3;tap beam_00;wait 3;drag bomb_position_00 0 0;wait 1;tap BUTTON_ON;wait 3;tap beam_01;wait 1", "Change");
		// Before its step the dial does not turn, so the second bomb keeps order 2.
		Game.Run("drag RULE 100 0", "wait 1");
		Assert.Equal(2, Game.Beam(1).bomb.GetOrder());
		Steps("tap BOMB_2;wait 3;drag bomb_position_01 0 0;wait 1", "The_bombs_explode",
			"tap 400 300;wait 1;drag RULE -100 0;wait 1", "Change_the_order");
		Steps("drag RULE 100 0;wait 1", "To_confirm");
		Assert.Equal(1, Game.Beam(1).bomb.GetOrder());
		Steps("tap BUTTON_ON;wait 3", "Detonate");
		Game.NoErrors();
	}

	[Fact]
	public void LevelSevenOpensOnlyTheHelpPageItAsksFor()
	{
		Game.ToLevel(7);
		Steps("tap BUTTON_HELP;wait 2", "What_will_dynamite", "tap 400 300;wait 1", "Tap_here");
		// The mesh instance is kept so Assert.Same can show that a wrong help button opened no
		// page.
		var info = Game.Find("help_info").GetComponent<MeshFilter>();
		var page = info.mesh;
		Game.Run("tap BUTTON_HELP_3", "tap BUTTON_CLOSE", "wait 2");
		Assert.Same(page, info.mesh);
		Steps("tap BUTTON_HELP_2;wait 1", "How_will_the_height");
		Assert.Equal("help_info_1", info.mesh.name);
		Steps("tap 400 300;wait 1;tap BUTTON_HELP_3;wait 1", "Hitting_different_zones",
			"tap 400 300;wait 1", "Hide",
			"tap BUTTON_CLOSE;wait 3", "By_hitting_items",
			"tap 400 300;wait 1", "Congratulations",
			"tap 400 300;wait 1", "(none)");
		Assert.False(Game.Shows("BUTTON_HELP_1"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(4, "Steel_beam", null)]
	[InlineData(5, "Concrete_beam", "Green_bomb")]
	[InlineData(6, "You_can't_place", "Yellow_bomb")]
	public void LevelsFourToSixShowTheirHintsThenLetThePlayerGo(int level, string first, string bombHint)
	{
		Game.ToLevel(level);
		// "wait 0" adds no delay, so the first pair checks the hint already shown on entry.
		Steps("wait 0", first, "tap 400 300;wait 1", "Now_demolish", "tap 400 300;wait 1", "(none)");
		// Levels 5 and 6 show a bomb-type hint at the first beam tap, and one more tap closes it.
		if (bombHint != null) Steps("tap beam_01;wait 1", bombHint, "tap 400 300;wait 1", "(none)");
		Game.Run("tap beam_02", "wait 1");
		// Once the hints are done, no step restricts the player, so any beam takes a bomb.
		Assert.True(Game.Beam(2).bomb);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(false, "(none)")]
	[InlineData(true, "You_can_demolish")]
	public void LevelEightTellsOfTheAerobombOnlyWhenItCanBeHad(bool available, string hint)
	{
		// The flag is static, so the finally block puts it back to false, and later tests do not
		// inherit a purchasable aerobomb.
		AM_Purchase.canPurchase = available;
		try
		{
			Game.ToLevel(8);
			// The aerobomb hint object exists only when it can be bought.
			Assert.Equal(available, Game.Shows("interface_hint_15"));
			Steps("wait 0", hint, "tap 400 300;wait 1", "(none)");
			Game.NoErrors();
		}
		finally { AM_Purchase.canPurchase = false; }
	}
}
