// BUTTON_VIEW's height planes; BUTTON_BOOM's blast, zones, level end, score and stars.
// Level 8 is used where its tutorial lets every action through (it has no steps while billing is unpaid).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Player moves the tests share.</summary>
static class Play
{
	/// <summary>A bomb on each beam as the player sets it: a tap on the beam, then BUTTON_ON.</summary>
	public static void Bombs(params string[] beams)
	{
		foreach (var b in beams) Game.Run("tap " + b, "wait 1", "tap BUTTON_ON", "wait 1");
	}

	public static int Stars() => Enumerable.Range(0, 3).Count(i => Game.Shows("star_" + i));

	public static BeamClass[] Beams() => BeamClass.allBeams.Cast<BeamClass>().ToArray();

	/// <summary>The four bomb count texts of the box.</summary>
	public static string Counts() => string.Join(" ", Enumerable.Range(1, 4).Select(i => Game.Text("BOMB_" + i + "/count")));

	/// <summary>A tap where the main camera sees a world point.</summary>
	public static void Tap(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Game.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	}

	/// <summary>The beams of the bombs, in their blast order.</summary>
	public static string Order() => string.Join(" ", BombClass.allBombs.Cast<BombClass>().Select(b => b.transform.parent.GetComponent<BeamClass>().index));
}

public class BlastTests
{
	[Fact]
	public void ViewShowsTheGreenThenTheGoldHeightPlaneAtTheLevelsHeightsThenTheyFade()
	{
		Game.ToLevel(8);
		Game.Run("tap BUTTON_VIEW", "wait 0.3");
		Assert.True(Game.Shows("height_plane_GREEN"));
		Assert.False(Game.Shows("height_plane_GOLD"));
		Game.Run("wait 0.5");
		Assert.Equal(0.7f, Game.Find("height_plane_GREEN").transform.position.y, 3);
		Assert.Equal(0.3f, Game.Find("height_plane_GOLD").transform.position.y, 3);
		Game.Run("wait 2.5");
		Assert.False(Game.Shows("height_plane_GREEN") || Game.Shows("height_plane_GOLD"));
		Game.NoErrors();
	}

	[Fact]
	public void TheHeightPlaneTakesTheMaterialOfWhereTheTopStands()
	{
		Game.ToLevel(8);
		var plane = Game.One<HeightPlaneClass>();
		var level = Game.One<LevelGame>().transform;
		// Level 8's green height is 0.7 and its gold one 0.3: above green, between, below gold.
		foreach (var (top, index) in new[] { (HeightPlaneClass.GetValue(), 2), (0.5f, 1), (0.1f, 0) })
		{
			level.position += new Vector3(0, top - HeightPlaneClass.GetValue(), 0);
			Game.Run("wait 0.04");
			Assert.Same(plane.heightMaterials[index], plane.renderer.sharedMaterial);
		}
		Game.NoErrors();
	}

	[Fact]
	public void BoomSetsTheBombsOffInOrderCutsTheLegsAndTheLevelEndsComplete()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01", "beam_02");
		Game.Run("tap BUTTON_BOOM", "wait 0.9");
		Assert.True(Game.Shows("bomb_00") && Game.Shows("bomb_01") && Game.Find("beam_01"));
		Game.Run("wait 0.12");
		Assert.False(Game.Shows("bomb_00") || Game.Find("beam_01"));
		Assert.True(Game.Shows("bomb_01"));
		Game.Run("wait 0.1");
		Assert.False(Game.Shows("bomb_01") || Game.Find("beam_02"));
		Game.Run("wait 1");
		Assert.Equal("1/1", $"{ZoneClass.activatedCount.greenActivatedCount}/{ZoneClass.activatedCount.greenCount}");
		Assert.True(Game.Shows("continue"));
		Game.Run("wait 4");
		Assert.Equal("Score: 0001940", Game.Text("score_0"));
		Assert.Equal(0, Play.Stars());
		Game.NoErrors();
	}

	// EndLevel's rules, with the top and the zone hits set by hand: score = (3000 × (green − top) / green
	// + 2000 × unused / budget) × (1 + 0.15 × degree); degree = gold zones hit + (top ≤ gold ? 3 − gold zones : 0),
	// 3 on levels 0–1; a fail (top above green, a green zone missed, a red hit) saves nothing.
	[Theory]
	[InlineData(8, 2, 0.35f, 1, 0, false, 2928, 0)]
	[InlineData(8, 2, 0.25f, 1, 0, false, 4867, 3)]
	[InlineData(2, 1, 0.7f, 0, 1, false, 1964, 1)]
	[InlineData(2, 1, 0.5f, 0, 0, false, 3195, 2)]
	[InlineData(1, 0, 0.5f, 1, 0, false, 1631, 3)]
	[InlineData(8, 2, 0.75f, 1, 0, false, -1, 0)]
	[InlineData(8, 2, 0.35f, 0, 0, false, -1, 0)]
	[InlineData(8, 2, 0.35f, 1, 0, true, -1, 0)]
	public void EndLevelScoresGivesStarsOrFails(int level, int bombs, float top, int greenHit, int goldHit, bool red, int score, int stars)
	{
		Game.ToLevel(level);
		for (int i = 0; i < bombs; i++) Game.Beam(i).AddBombInPosition(BOMB_TYPE.NORMAL, new Vector2(0, 1));
		Game.Run("wait 0.02");
		var lift = new Vector3(0, top - HeightPlaneClass.GetValue(), 0);
		foreach (var b in Play.Beams()) b.transform.position += lift;
		foreach (TriangleClass t in TriangleClass.allTriangles) t.transform.position += lift;
		Game.Run("wait 0.02");
		ZoneClass.activatedCount.greenActivatedCount = greenHit;
		ZoneClass.activatedCount.goldActivatedCount = goldHit;
		Game.One<LevelGame>().EndLevel(red);
		Game.Run("wait 4");
		if (score < 0)
		{
			Assert.True(Game.Shows("BUTTON_SKIP"));
			Assert.Equal(0, PlayerProgress.GetScore(level));
		}
		else
		{
			Assert.Equal("Score: " + score.ToString("0000000"), Game.Text("score_0"));
			Assert.Equal(stars, Play.Stars());
			Assert.Equal(score, PlayerProgress.GetScore(level));
		}
	}

	[Fact]
	public void ZonesCountEachHitOnceAndARedHitFailsTheLevel()
	{
		Game.ToLevel(1);
		var level = Game.One<LevelGame>();
		level.RemoveAllBombs();
		level.ExplodeLevel();
		var zones = (ZoneClass[])UnityEngine.Object.FindObjectsOfType(typeof(ZoneClass));
		var green = zones.Single(z => z.type == ZONE_TYPE.GREEN);
		var red = zones.Single(z => z.type == ZONE_TYPE.RED);
		void Drop(int beam, ZoneClass zone)
		{
			Game.Beam(beam).transform.position = zone.transform.position;
			Game.Beam(beam).rigidbody.WakeUp();
			Game.Run("wait 0.02");
		}
		Drop(0, green);
		Drop(1, green);
		Assert.Equal(1, ZoneClass.activatedCount.greenActivatedCount);
		Drop(2, red);
		Assert.True(Game.Shows("continue"));
		Assert.Equal(Color.red, Game.Beam(2).renderer.material.color);
		Game.Run("wait 4");
		Assert.False(green);
		Assert.True(Game.Shows("BUTTON_SKIP"));
		Assert.Equal("1/1", Game.Text("zones_0"));
		Assert.Equal("1/1", Game.Text("zones_1"));
		Game.NoErrors();
	}

	// A bomb on face 2 (+z) of beam 1: its pieces fly along the bomb's facing (−z), pulled back by a vacuum bomb;
	// beam 2, 1.6 away, is out of a normal bomb's reach but within the vacuum's, which pulls it in.
	[Theory]
	[InlineData(BOMB_TYPE.NORMAL, -1, 0)]
	[InlineData(BOMB_TYPE.VACUUM, 1, -1)]
	public void ABlastPushesItsPiecesAndWhatIsWithinItsReach(BOMB_TYPE bomb, int piecesZ, int farX)
	{
		Game.ToLevel(8);
		var far = Game.Beam(2);
		float x = far.transform.position.x;
		Game.Beam(1).AddBombInPosition(bomb, new Vector2(0.2f, 2));
		Game.One<LevelGame>().ExplodeLevel();
		Game.Run("wait 1.3");
		foreach (var piece in Play.Beams().Where(b => b.index >= 5))
			Assert.Equal(piecesZ, Math.Sign(Mathf.Round(piece.transform.position.z * 10)));
		Assert.Equal(farX, Math.Sign(Mathf.Round((far.transform.position.x - x) * 10)));
		Game.NoErrors();
	}

	[Fact]
	public void TheLevelEndsWhenTimeRunsOutThoughBombsAreLeft()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01");
		float delay = CONST.minBombDelay;
		CONST.minBombDelay = CONST.maxLevelTime + 1;
		try
		{
			Game.Run("tap BUTTON_BOOM", "wait 11.5");
			Assert.False(Game.Shows("continue"));
			Game.Run("wait 5");
		}
		finally { CONST.minBombDelay = delay; }
		Assert.True(Game.Shows("BUTTON_SKIP"));
		Assert.True(Game.Shows("bomb_00"));
		Game.NoErrors();
	}
}
