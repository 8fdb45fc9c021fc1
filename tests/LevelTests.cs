// A level loads from its file, and the level files read back to their own text.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void Level8LoadsEveryKindOfObjectFromItsFileAndShowsItsBudget()
	{
		Game.ToLevel(8);
		foreach (var name in new[] { "beam_00", "start_strut", "end_strut", "beam_04", "circle", "triangle(Clone)", "pile(Clone)", "decor_1(Clone)", "anim_object_0(Clone)" })
			Assert.True(Game.Shows(name), name);
		Assert.Equal("3 2 1 1", Play.Counts());
		var cam = Game.One<CameraClass>(); // its camera line: 30 25 5 0.6
		// The first three numbers of the file's camera line become x, y and distance.
		Assert.Equal((30f, 25f, 5f), (cam.x, cam.y, cam.distance));
		Game.NoErrors();
	}

	// Markers as beam:face; zones as green red gold; extras as triangles piles decor anim objects.
	[Theory]
	[InlineData(0, "1 1", "0:2 1:3", 7, "0 0 0", "0 0 0 0", "1 0 0 0")]
	[InlineData(1, "1 1 1 1 1", "1:4 2:4", 7, "1 1 0", "0 0 0 0", "2 0 0 0")]
	[InlineData(2, "1 1 1", "0:4 1:2 2:1", 5, "0 0 1", "0 0 0 0", "2 1 0 0")]
	[InlineData(3, "1 1", "0:2 1:3", 5, "0 0 0", "0 1 0 0", "2 1 0 0")]
	[InlineData(4, "3 1 1", "", 2, "0 0 0", "0 0 0 0", "2 1 0 0")]
	[InlineData(5, "2 2 2", "", 2, "0 0 0", "0 0 0 0", "1 1 2 0")]
	[InlineData(6, "4 1 1", "", 2, "0 0 0", "0 0 0 0", "2 0 0 1")]
	[InlineData(7, "1 1 1", "", 2, "0 0 1", "0 0 1 0", "2 1 0 0")]
	[InlineData(8, "1 1 1 3 2", "", 0, "1 0 0", "1 1 1 1", "3 2 1 1")]
	public void EachLevelBuildsWhatItsTutorialUsesCentred(int level, string beamTypes, string markers, int hints, string zones, string extras, string budget)
	{
		Game.ToLevel(level);
		// Beam types are listed as ints in allBeams order, which is the order of the file's beam
		// lines.
		Assert.Equal(beamTypes, string.Join(" ", BeamClass.allBeams.Cast<BeamClass>().Select(b => (int)b.type)));
		// Each marker is written as its parent beam's index and the face Face gives for its local
		// position.
		Assert.Equal(markers, string.Join(" ", BombPositionClass.allBombPositions.Cast<BombPositionClass>()
			.Select(m => m.transform.parent.GetComponent<BeamClass>().index + ":" + Face(m.transform.localPosition))));
		Assert.Equal(hints, HintCloudClass.allHintClouds.length);
		var z = ZoneClass.GetActivatedCount();
		Assert.Equal(zones, $"{z.greenCount} {z.redCount} {z.goldCount}");
		// Counts the live objects of one type in the scene.
		int Count<T>() => Object.FindObjectsOfType(typeof(T)).Length;
		Assert.Equal(extras, $"{TriangleClass.allTriangles.length} {Count<PileEditorClass>()} {Count<DecorEditorClass>()} {Count<AnimObjectEditorClass>()}");
		Assert.Equal(budget, Play.Counts());
		// The beams' centre must sit on the origin in x and z; y is not checked.
		Vector3 center = BeamClass.GetCenter();
		Assert.Equal(0, center.x, 3);
		Assert.Equal(0, center.z, 3);
		Game.NoErrors();
	}

	/// <summary>
	/// Picks the dominant horizontal axis of a local position: (0.5, 0, -0.1) gives 1, (-0.5, 0, 0)
	/// gives 3, (0, 0, -0.3) gives 4; equal |x| and |z| fall to the z faces.
	/// </summary>
	static int Face(Vector3 p) => Mathf.Abs(p.x) > Mathf.Abs(p.z) ? (p.x > 0 ? 1 : 3) : (p.z > 0 ? 2 : 4);

	[Fact]
	public void EachBeamHasItsLinesSizeMassMaterialPlaceAndStruts()
	{
		Game.ToLevel(8);
		var level = Game.One<LevelGame>();
		// Takes the raw lines between the "beams" and "zones" headers of level 8's file, so it
		// relies on those exact header lines.
		var lines = level.list[8].text.Split('\n').SkipWhile(l => l != "beams").Skip(1).TakeWhile(l => l != "zones").ToArray();
		Assert.Equal(lines.Length, BeamClass.allBeams.length);
		for (int i = 0; i < lines.Length; i++)
		{
			// Only the text before the " //" label is parsed.
			var p = new BeamParameter(lines[i].Split(" //")[0]);
			var beam = Game.Beam(i);
			Assert.Equal((p.length, p.width, p.type), (beam.length, beam.width, (int)beam.type));
			// Mass is density × length × width², e.g. length 2 and width 0.5 give density × 0.5.
			Assert.Equal(CONST.beamDensity[p.type] * p.length * p.width * p.width, beam.rigidbody.mass, 3);
			Assert.True(beam.rigidbody.isKinematic);
			Assert.Same(LevelGame.GetMaterial(p.type), beam.renderer.sharedMaterial);
			Assert.Same(LevelGame.GetPhysicMaterial(p.type), beam.collider.material);
			// The box collider puts the beam's length on y and its width on x and z.
			Assert.Equal(new Vector3(p.width, p.length, p.width), ((BoxCollider)beam.collider).size);
			Assert.Equal(p.position + level.transform.position, beam.transform.position);
			// A nonzero strut flag means both strut ends exist.
			Assert.Equal(p.isStrut != 0, beam.startStrut && beam.endStrut);
		}
		Game.NoErrors();
	}

	[Fact]
	public void EveryLevelFileReadsBackToTheSameText()
	{
		Game.ToLevel(0);
		var level = Game.One<LevelGame>();
		// The level list must hold exactly 110 files named level_00 to level_109, in order.
		Assert.Equal(Enumerable.Range(0, 110).Select(i => "level_" + i.ToString("00")), level.list.Select(t => t.name));
		foreach (var file in level.list)
		{
			// Each file is parsed and written back, and the result must match its text exactly, so
			// every stored file is already in ToString's format.
			level.FromString(file.text);
			Assert.Equal(file.text, level.ToString());
		}
	}

	[Fact]
	public void ShortLinesReadWithTheirDefaultsAndLabelsAreDropped()
	{
		Game.ToLevel(0);
		var level = Game.One<LevelGame>();
		level.FromString("parameters\n1 0.5 2\ncamera\n0 20 4 0.5\nbeams\n1 0.1 1 0 0.5 0 0 0 0 0 // x\nzones\n0 0 0 1 1 1 0 2\n"
			+ "joints\n0 0 0 0 0 0 0.5\ndecor\n0 0 0 1 1 1 45 1\n");
		// The output gains a "v.2.0" header and empty sections for the ones left out. Each short
		// line is padded with defaults: "1 0.5 2" becomes "1 0.5 2 0 0 0", the zone gets "0 -1 -1"
		// and the decor gets "270 0 -1". The "// x" label is replaced by a generated one, and the
		// joints line comes back under piles as pile_00.
		Assert.Equal("v.2.0\nparameters\n1 0.5 2 0 0 0\ncamera\n0 20 4 0.5\nbeams\n1 0.1 1 0 0.5 0 0 0 0 0 0 0 // beam_00\n"
			+ "zones\n0 0 0 1 1 1 0 2 0 -1 -1 // zone_00\ntriangles\npiles\n0 0 0 0 0 0 0.5 // pile_00\nhints\n"
			+ "decor\n0 0 0 1 1 1 45 1 270 0 -1 // decor_00\nanim\n", level.ToString());
	}
}
