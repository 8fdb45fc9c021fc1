// The aerobomb behind its purchase check. Billing answers unpaid, so the button is removed;
// only these tests' own calls set AM_Purchase.canPurchase, before the game scene loads, and reset it.
using UnityEngine;
using Xunit;

public class AeroBombTests
{
	[Fact]
	public void UnpaidTheAerobombButtonIsRemoved()
	{
		Assert.False(AM_Purchase.canPurchase);
		Game.ToLevel(8);
		Assert.Null(Game.Find("AERO_BOMB"));
		Assert.False(Game.Shows("interface_hint_15"));
		Assert.True(Game.Shows("BUTTON_BOOM"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(7, false)]
	[InlineData(8, true)]
	public void WithPurchaseTheButtonShowsFromLevel8(int level, bool shows)
	{
		AM_Purchase.canPurchase = true;
		try { Game.ToLevel(level); }
		finally { AM_Purchase.canPurchase = false; }
		Assert.Equal(shows, Game.Shows("AERO_BOMB"));
		Game.NoErrors();
	}

	// The first use is free: UseAerobomb writes its own key "am_d3d__bl_CampProg", which no blob writes (the
	// blobs' keys end in a slot number, "am_d3d__bl_CampProg_000"). A later use asks billing, which refuses here.
	[Fact]
	public void TheFirstAerobombIsFreeAndEndsTheLevelThenARefusedPurchaseReturnsToTheMenu()
	{
		AM_Purchase.canPurchase = true;
		try { Game.ToLevel(8); }
		finally { AM_Purchase.canPurchase = false; }
		Assert.False(PlayerPrefs.HasKey("am_d3d__bl_CampProg"));
		Game.Run("tap 400 300", "wait 1", "tap AERO_BOMB", "wait 2");
		Assert.True(Game.Shows("aero_bomb(Clone)"));
		Assert.Equal(-0.8f, Game.Beam(1).transform.position.x, 2);
		Game.Run("wait 1.5");
		Assert.True(Game.Beam(1).transform.position.x < -1);
		Game.Run("wait 1");
		Assert.Equal(0, BeamClass.allBeams.length);
		Game.Run("wait 4.5");
		Assert.Equal("Score: 0007250", Game.Text("score_0"));
		Assert.Equal(3, Play.Stars());

		Game.Run("tap BUTTON_RESTART", "wait 2", "tap AERO_BOMB", "wait 3");
		Assert.True(Game.Shows("achievement: InApp Purchase failed"));
		Assert.False(LevelGame.IsDestruction());
		Assert.Equal(5, BeamClass.allBeams.length);
		Assert.True(Game.Shows("AERO_BOMB") && Game.Shows("BOMB_1"));
		Game.Run("tap BUTTON_BOOM", "wait 0.1");
		Assert.True(LevelGame.IsDestruction());
		Game.NoErrors();
	}
}
