// Bombs on beams (box, move, type, order, confirm, clear) and the beam rules under them. Free play
// on level 8: its one tutorial step (the aerobomb, unpaid here) is skipped, so nothing is gated.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive level 8 either through Game.Run commands, as a player would, or by calling BeamClass
/// and BombClass directly; Play.Counts reads "3 2 1 1" when no bomb is set.
/// </summary>
public class BombTests
{
	[Fact]
	public void ATapSetsABombThatIsMovedRetypedOrderedConfirmedAndCleared()
	{
		Game.ToLevel(8);
		BeamClass first = Game.Beam(1), second = Game.Beam(2);
		// Local y 0.2 sets the place along the beam, and z −0.05 picks the −z face, which is face
		// 4 in the face table further down.
		Play.Tap(first.transform.TransformPoint(new Vector3(0, 0.2f, -0.05f)));
		Game.Run("wait 1");
		Assert.True(Game.Shows("RULE"));
		Assert.Equal((BOMB_TYPE.NORMAL, 4), (first.bomb.type, first.bombRotation));
		Assert.Equal(0.2f, first.bombPosition, 1);
		Assert.Equal("2 2 1 1", Play.Counts());
		Assert.Same(LevelGame.GetMaterial(1), first.renderer.sharedMaterial);
		// While the box is open, the chosen beam keeps its opaque material and the others are
		// expected to be transparent; confirming restores the second beam.
		Assert.Same(LevelGame.GetTransparentMaterial(1), second.renderer.sharedMaterial);

		Game.Run("drag bomb_00 0 -40", "wait 0.5");
		Assert.True(first.bombPosition < 0, "moved down");
		// A bomb's position is its local y on the beam, so after the drag down both are expected
		// below zero and equal.
		Assert.Equal(first.bombPosition, first.bomb.transform.localPosition.y, 3);
		Game.Run("tap BOMB_3", "wait 1");
		Assert.Equal(BOMB_TYPE.SPECIAL, first.bomb.type);
		// Worked counts: retyping to SPECIAL returns the NORMAL bomb to box 1 and takes box 3's
		// only bomb, so 2 2 1 1 becomes 3 2 0 1.
		Assert.Equal("3 2 0 1", Play.Counts());
		Game.Run("tap BUTTON_ON", "wait 1");
		Assert.False(Game.Shows("RULE"));
		Assert.Same(LevelGame.GetMaterial(1), second.renderer.sharedMaterial);

		Game.Run("tap beam_02", "wait 1", "tap BOMB_3", "wait 1"); // SPECIAL's budget is spent
		Assert.Equal(BOMB_TYPE.NORMAL, second.bomb.type);
		Assert.Equal("2 2 0 1", Play.Counts());
		Assert.Equal("1 2", Play.Order());
		Game.Run("drag RULE 200 0", "wait 1");
		Assert.Equal("2 1", Play.Order());
		Game.Run("tap BUTTON_ON", "wait 1", "tap BUTTON_CLEAR", "wait 1");
		Assert.Equal(0, BombClass.allBombs.length);
		Assert.False(first.bomb || second.bomb);
		Assert.Equal("3 2 1 1", Play.Counts());
		Game.NoErrors();
	}

	[Fact]
	public void TheDialFollowsTheFingerThatPressedItAndSnapsToAWholeOrder()
	{
		Game.ToLevel(8);
		Play.Bombs("beam_01", "beam_02");
		Game.Run("tap beam_00", "wait 1");
		var dial = Game.One<GameMenu>().rule_hor.animation["game_rule"];
		// The dial is the game_rule animation's time, expected at 3 for the third bomb set.
		Assert.Equal(3f, dial.time);
		Vector2 at = Player.ScreenPoint("RULE");
		Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = at });
		Host.Frame();
		for (int i = 1; i <= 5; i++)
		{
			// Another finger moving leaves the dial where it is.
			Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = at },
				new Touch { fingerId = 1, phase = TouchPhase.Moved, position = at + new Vector2(40 * i, 0) });
			Host.Frame();
		}
		Assert.Equal(3f, dial.time);
		Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = at + new Vector2(90, 0) });
		Host.Frame();
		Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = at + new Vector2(90, 0) });
		Host.Frame();
		Host.SetTouches();
		Game.Run("wait 0.2");
		Assert.Equal(2f, dial.time);
		// A 90-pixel move to the right by the pressing finger brings the dial from 3 to 2, and
		// beam 0's bomb moves from third to second.
		Assert.Equal("1 0 2", Play.Order());
		Game.NoErrors();
	}

	[Theory]
	[InlineData("tap BUTTON_OFF", false, false)]
	[InlineData("tap 900 600", false, false)]
	[InlineData("tap 900 600|tap 900 600", true, false)]
	[InlineData("drag bomb_00 300 0", false, true)]
	public void TheBoxIsLeftByConfirmingOrCancelling(string commands, bool kept, bool boxOpen)
	{
		Game.ToLevel(8);
		Game.Run("tap beam_01", "wait 1");
		Assert.True(Game.Beam(1).bomb);
		Game.Run(commands.Split('|'));
		Game.Run("wait 1");
		// Worked cases: BUTTON_OFF or one tap off the box removes the bomb; a second tap there
		// keeps it and closes the box; dragging the bomb 300 pixels right removes it but leaves
		// the box open.
		Assert.Equal(kept, (bool)Game.Beam(1).bomb);
		Assert.Equal(kept ? 1 : 0, BombClass.allBombs.length);
		Assert.Equal(kept ? "2 2 1 1" : "3 2 1 1", Play.Counts());
		Assert.Equal(boxOpen, Game.Shows("RULE"));
		if (kept) Assert.Same(Game.One<LevelGame>().bombMaterials[0], Game.Beam(1).bomb.renderer.sharedMaterial);
		Game.NoErrors();
	}

	[Fact]
	public void APointGivesItsFaceAndPlaceAndOnePastTheEndIsRefused()
	{
		Game.ToLevel(8);
		var beam = Game.Beam(0); // lying along x: length 2
		foreach (var (x, z, face) in new[] { (0.05f, 0f, 1), (0f, 0.05f, 2), (-0.05f, 0f, 3), (0f, -0.05f, 4) })
		{
			beam.SetBombPosition(beam.transform.TransformPoint(new Vector3(x, 0.3f, z)));
			Assert.Equal(face, beam.bombRotation);
			// Faces by local offset: +x is 1, +z is 2, −x is 3 and −z is 4; each time the local y,
			// 0.3, becomes the position.
			Assert.Equal(0.3f, beam.bombPosition, 3);
		}
		beam.SetBombPosition(beam.transform.TransformPoint(new Vector3(0, 1.5f, -0.05f)));
		// Local y 1.5 is past the end of this length-2 beam and is expected to be clamped to 1.
		Assert.Equal(1f, beam.bombPosition, 3);
		Assert.True(beam.CanSetBombInPosition(beam.transform.TransformPoint(new Vector3(0, -0.9f, -0.05f))));
		Assert.False(beam.CanSetBombInPosition(beam.transform.TransformPoint(new Vector3(0, 0.95f, -0.05f))));
		Assert.False(beam.CanSetBombInPosition(beam.transform.TransformPoint(new Vector3(0, -0.95f, -0.05f))));

		var upright = Game.Beam(1);
		Play.Tap(upright.transform.TransformPoint(new Vector3(0, 0.53f, -0.05f)));
		Game.Run("wait 1");
		Assert.False(upright.bomb);
		Assert.Equal(0, BombClass.allBombs.length);
		Game.NoErrors();
	}

	[Fact]
	public void SetOrderMovesABombAndShiftsTheOthersAndANewTypeKeepsItsPlace()
	{
		Game.ToLevel(8);
		for (int i = 0; i < 4; i++) Game.Beam(i).AddBombInPosition(BOMB_TYPE.NORMAL, new Vector2(0, 1));
		Game.Beam(3).bomb.SetOrder(2);
		// Worked order, 1-based: from 0 1 2 3, moving beam 3's bomb to place 2 shifts beams 1 and
		// 2 back; moving beam 0's bomb to place 4 then shifts the rest forward. Setting a bomb to
		// the place it already holds changes nothing.
		Assert.Equal("0 3 1 2", Play.Order());
		Game.Beam(0).bomb.SetOrder(4);
		Assert.Equal("3 1 2 0", Play.Order());
		Game.Beam(1).bomb.SetOrder(2);
		Assert.Equal("3 1 2 0", Play.Order());
		Game.Beam(1).ChangeBomb(BOMB_TYPE.SPECIAL);
		Assert.Equal("3 1 2 0", Play.Order());
	}

	[Fact]
	public void BlastsCutWoodBendSteelSpareConcreteAndARestartPutsTheBombsBack()
	{
		Game.ToLevel(8);
		BeamClass wood = Game.Beam(1), steel = Game.Beam(3), concrete = Game.Beam(4);
		wood.AddBombInPosition(BOMB_TYPE.NORMAL, new Vector2(0.2f, 1));
		steel.AddBombInPosition(BOMB_TYPE.DOUBLE, new Vector2(0, 4));
		concrete.AddBombInPosition(BOMB_TYPE.DOUBLE, new Vector2(0, 2));
		Game.Run("tap BUTTON_BOOM", "wait 2");
		var beams = BeamClass.allBeams.Cast<BeamClass>().ToList();
		Assert.DoesNotContain(wood, beams);
		var pieces = beams.Where(b => b.index >= 5).ToList();
		// Pieces are the beams with index 5 or more, after the level's five beams 0 to 4: the wood
		// beam is gone and replaced by two wood pieces 1.1 long in all, so there are 4 + 2 = 6
		// beams.
		Assert.Equal(2, pieces.Count);
		Assert.All(pieces, p => Assert.Equal(BEAM_TYPE.WOOD, p.type));
		Assert.Equal(1.1f, pieces.Sum(p => p.length), 3);
		Assert.Equal(6, beams.Count);
		// The steel beam's two parts are expected to be bent 30 degrees each, and the concrete
		// beam's parts to stay straight.
		Assert.Equal(new[] { 30f, 30f }, Turns(steel));
		Assert.Equal(new[] { 0f, 0f }, Turns(concrete));

		Game.Run("wait 8", "tap BUTTON_RESTART", "wait 2");
		Assert.Equal(5, BeamClass.allBeams.length);
		foreach (var (i, type, position, face) in new[] { (1, BOMB_TYPE.NORMAL, 0.2f, 1), (3, BOMB_TYPE.DOUBLE, 0f, 4), (4, BOMB_TYPE.DOUBLE, 0f, 2) })
		{
			var bomb = Game.Beam(i).bomb;
			Assert.True(bomb && bomb.gameObject.active);
			Assert.Same(Game.Beam(i).transform, bomb.transform.parent);
			Assert.Equal((type, position, face), (bomb.type, bomb.position, bomb.rotation));
		}
		Game.NoErrors();
	}

	/// <summary>The angle each part of a pre-cut beam has turned by, rounded to degrees.</summary>
	static float[] Turns(BeamClass beam) => beam.transform.Cast<Transform>().Where(t => t.name.StartsWith("part_"))
		.Select(t => Mathf.Round((float)System.Math.Acos(Mathf.Clamp(Vector3.Dot(t.localRotation * Vector3.up, Vector3.up), -1, 1)) * Mathf.Rad2Deg)).ToArray();
}
