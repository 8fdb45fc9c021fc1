// The scene behaviours that each do one thing, on objects made as the scenes make them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads the menu or a level through Game, adds objects by hand, advances time with
/// Game.Run and checks what a behaviour left behind. Screen and Input are static and outlive a
/// test, so a test that changes them restores them.
/// </summary>
public class BehaviourTests
{
	/// <summary>A scene object with a box mesh, a renderer and a child, at a position.</summary>
	static GameObject Thing(string name, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		// Two opposite corners suffice: the stub's Mesh.bounds takes the per-axis minimum and
		// maximum of the vertices, giving a cube from −0.1 to 0.1 that Renderer.bounds then moves
		// to the object's position.
		go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { -Vector3.one * 0.1f, Vector3.one * 0.1f } };
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		new GameObject(name + "_child").transform.parent = go.transform;
		return go;
	}

	[Theory]
	[InlineData("en_US.UTF-8", "Lesson 1", "Lesson 7")]
	[InlineData("ru_RU.UTF-8", "Урок 1", "Урок 7")]
	public void TheLessonsComeInTheDeviceLanguage(string lang, string first, string last)
	{
		Game.ToMainMenu(lang);
		Assert.Equal(first, TUTORIAL.GetTutorial(0).caption);
		Assert.Equal((last, "tut7"), (TUTORIAL.GetTutorial(6).caption, TUTORIAL.GetTutorial(6).video));
		Assert.Null(TUTORIAL.GetTutorial(7));
	}

	[Fact]
	public void ScoresAchievementsAndBlobsAreKeptAndOnlyGrow()
	{
		Game.ToMainMenu();
		PlayerProgress.NewHighScore(2, 1234);
		PlayerProgress.NewHighScore(2, 1000);
		PlayerProgress.UnlockAchievement(19);
		PlayerProgress.SetBlobValue(1, 0, "3 1");
		// After the second write the blob is expected to read "321", not "12", so the second write
		// does not simply replace the first.
		PlayerProgress.SetBlobValue(1, 0, "12");
		PlayerProgress.SetBlobValueInt(0, 1, 5);
		PlayerProgress.SetBlobValueInt(0, 1, 3);
		Game.Restart();
		Game.Run("wait 14");
		Assert.Equal(1234, PlayerProgress.GetScore(2));
		Assert.True(PlayerProgress.IsUnlockAchievement(19));
		Assert.False(PlayerProgress.IsUnlockAchievement(18));
		Assert.Equal("321", PlayerProgress.GetBlobValue(1, 0));
		Assert.Equal(5, PlayerProgress.GetBlobValueInt(0, 1));
		Game.NoErrors();
	}

	[Fact]
	public void PlacementBehavioursSettleTheirObjects()
	{
		Game.ToLevel(8);
		var toZero = new GameObject("to_zero");
		toZero.transform.position = new Vector3(1, 5, 1);
		toZero.AddComponent<ToZero>();
		var box = new GameObject("zone_box");
		// Worked numbers for the circle checked below: it is expected at localPosition.y −0.2,
		// half the box's 0.4 height below its centre, and at localScale.x 0.3, half the 0.6 width.
		box.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.8f);
		var circle = new GameObject("circle_mark");
		circle.transform.parent = box.transform;
		circle.AddComponent<LookAtRotate>();
		var sleeper = new GameObject("sleeper");
		var body = Thing("body", new Vector3(3, 2, 3));
		body.AddComponent<BoxCollider>();
		body.AddComponent<Rigidbody>();
		body.transform.parent = sleeper.transform;
		sleeper.AddComponent<TestPhysics>();
		// Made during a frame, as a scene load makes it: it goes before it ever updates.
		GameObject cursor = null;
		System.Collections.IEnumerator MakeCursor()
		{
			yield return null;
			cursor = new GameObject("cursor");
			cursor.AddComponent<GUITexture>();
			cursor.AddComponent<Cursor>();
		}
		// A coroutine needs a running MonoBehaviour, so the level's LevelGame hosts it; the cursor
		// is made only after the first yield, during a later frame.
		Game.One<LevelGame>().StartCoroutine(MakeCursor());
		Game.Run("wait 1");
		// Checks only that the coroutine assigned the variable; Assert.False(cursor) further down
		// uses the object's bool conversion to check that it is gone.
		Assert.NotNull((object)cursor);
		Assert.Equal(0.01f, toZero.transform.position.y);
		Assert.Equal(-0.2f, circle.transform.localPosition.y, 4);
		Assert.Equal(0.3f, circle.transform.localScale.x, 4);
		// LookAtRotate is expected to turn the mark backwards a tenth of a turn per second of
		// fixed time: at fixedTime 2.5, Repeat(−0.25, 1) is 0.75, or 270 degrees.
		Assert.Equal(Mathf.Repeat(-Time.fixedTime * 0.1f, 1) * 360, circle.transform.localEulerAngles.y, 1);
		Assert.Equal(2f, body.transform.position.y);
		Assert.False(cursor);
		Game.NoErrors();
	}

	[Fact]
	public void WhatStandsBetweenCameraAndStructureStepsAside()
	{
		Game.ToLevel(8);
		Vector3 f = Camera.main.transform.forward;
		var before = Thing("before", -5 * f);
		before.AddComponent<StuffClass>();
		var behind = Thing("behind", 5 * f);
		behind.AddComponent<StuffClass>();
		var pivot = Thing("pivot", 6 * new Vector3(-f.x, f.y, -f.z));
		pivot.AddComponent<StuffPivotClass>();
		Game.Run("wait 0.1");
		Assert.False(before.renderer.enabled || Game.Find("before_child"));
		Assert.True(behind.renderer.enabled);
		Assert.Equal(("Transparent/Diffuse", 0.25f), (pivot.renderer.material.shader.name, pivot.renderer.material.color.a));
		// Decor near the centre drops its pivot component.
		Assert.Null(Game.Find("decor_1(Clone)").GetComponent<StuffPivotClass>());
		Game.Run("drag 480 400 100 0", "wait 1");
		Assert.Equal(("Diffuse", 1f), (pivot.renderer.material.shader.name, pivot.renderer.material.color.a));
		Game.NoErrors();
	}

	[Fact]
	public void BlastEffectsRunTheirCourseAndGo()
	{
		Game.ToLevel(8);
		var cold = new GameObject("cold_fire").AddComponent<FireClass>();
		cold.fire = new GameObject("cold_flame"); cold.fire.AddComponent<ParticleEmitter>();
		cold.smoke = new GameObject("cold_smoke"); cold.smoke.AddComponent<ParticleEmitter>();
		var boom = Prefabs.CreateBoom(new Vector3(1, 2, 3));
		boom.DO();
		Assert.Equal(new Vector3(1, 2, 3), boom.transform.position);
		Assert.True(boom.audio.isPlaying);
		Game.Run("wait 0.06");
		Assert.True(boom.fire.particleEmitter.emit && boom.light.intensity > 0.5f);
		Assert.False(cold.enabled || cold.fire.particleEmitter.enabled);
		Game.Run("wait 0.1");
		// Timeline from boom.DO(): fire emitting at 0.06 s, fire off and smoke on by 0.16 s, smoke
		// off and light destroyed by 0.36 s.
		Assert.True(!boom.fire.particleEmitter.emit && boom.smoke.particleEmitter.emit);
		Game.Run("wait 0.2");
		Assert.False(boom.smoke.particleEmitter.emit || boom.light);
		Assert.Null(Prefabs.CreateFire());
		Assert.Equal("burn(Clone)", Prefabs.CreateBurn().name);
		Game.Run("tap BUTTON_BOOM", "wait 0.1");
		var fire = new GameObject("fire").AddComponent<FireClass>();
		fire.fire = new GameObject("flame"); fire.fire.AddComponent<ParticleEmitter>();
		fire.smoke = new GameObject("smoke"); fire.smoke.AddComponent<ParticleEmitter>();
		// It burns 3 to 7 s, smokes a second longer and is gone 5 s after the burning.
		Game.Run("wait 2.9");
		Assert.True(fire.fire.particleEmitter.emit && fire.enabled);
		Game.Run("wait 4.4");
		Assert.False(fire.fire.particleEmitter.emit || boom);
		Game.Run("wait 1");
		Assert.False(fire.smoke.particleEmitter.emit);
		Game.Run("wait 4");
		Assert.False(fire);
		Game.NoErrors();
	}

	[Fact]
	public void SceneDressingAnimatesItself()
	{
		Game.ToLevel(8);
		var fake = Thing("fake_boom", Vector3.zero);
		fake.AddComponent<Animation>().clips = new[] { new AnimationClip("fall", 1) };
		var boom = fake.AddComponent<FakeBoom>();
		boom.fx = new GameObject("fake_fx").AddComponent<ParticleEmitter>();
		boom.fx.enabled = false;
		var wall = new GameObject("wall");
		boom.toDestroy = new[] { wall };
		boom.canBoom = true;
		var sheet = Thing("sheet", Vector3.zero).AddComponent<animated_textureUV>();
		var loading = new GameObject("loading_text");
		loading.AddComponent<GUIText>();
		loading.AddComponent<loadText>();
		new GameObject("fps").AddComponent<FPS>();
		new GameObject("touches").AddComponent<TestTouches>();
		Game.Run("wait 0.5");
		Assert.Equal("Loading ", loading.guiText.text);
		Assert.True(fake.animation.isPlaying && boom.fx.enabled && !boom.canBoom);
		Assert.False(wall);
		void Tile()
		{
			// Worked frame: the sheet is 3 by 3 at ten frames a second, so at time 0.5 the frame
			// is 5, column 2, row 1, and the offset is (0.667, 0.333); row 0 is the top strip, at
			// y 2/3.
			int frame = (int)(Time.time * 10) % 9;
			float size = 1 / 3f;
			Assert.Equal(new Vector2(frame % 3 * size, 1 - size - frame / 3 * size), sheet.renderer.material.mainTextureOffset);
		}
		Tile();
		Game.Run("tap 300 300", "wait 1");
		Assert.Equal("Loading .", loading.guiText.text);
		Game.Run("wait 2");
		Assert.Equal("Loading ...", loading.guiText.text);
		Tile();
		// fps is a private static field, so it is read by reflection; the precision argument 1
		// compares to one decimal place, expecting 50.
		Assert.Equal(50f, (float)typeof(FPS).GetField("fps", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), 1);
		Game.NoErrors();
	}

	[Fact]
	public void TheMainMenuHelpFadesInThenHides()
	{
		Game.ToMainMenu();
		var help = Game.One<HelpAnim>();
		Game.Run("wait 4");
		Assert.True(Game.Shows("help_SOUND"));
		Assert.InRange(help.materialsToAnim[0].color.a, 0.01f, 0.7f);
		Game.Run("wait 10");
		Assert.False(Game.Shows("help_SOUND"));
		Game.NoErrors();
	}

	[Fact]
	public void HintCloudsFaceTheCameraAndInterfaceCloudsFollowTheMenu()
	{
		Game.ToLevel(0);
		var cloud = Game.Find("hint(Clone)");
		Transform cam = Camera.main.transform;
		Assert.Equal(cam.rotation, cloud.transform.rotation);
		// Worked scale: the cloud grows with its distance over the tangent of half the 41.5-degree
		// game view, so at 10 units, 10 / tan(20.75°) × 0.107 ≈ 2.82, which keeps it the same size
		// on screen.
		float scale = (cam.position - cloud.transform.position).magnitude / Mathf.Tan(41.5f / 2 * Mathf.Deg2Rad) * 0.107f;
		Assert.Equal(scale, cloud.transform.localScale.x, 3);
		Assert.Equal(24, cloud.GetComponent<MeshFilter>().mesh.vertices.Length);
		// The scene puts each cloud 0.1 right of its bomb button (0.04 of a help page); the first ten move.
		Assert.Equal(Game.Find("BOMB_4").transform.position.x + 0.1f - 0.06f - GameMenu.GetOffset(), HintCloudClass.GetInterfaceHintPosition(3)[0].x, 4);
		Assert.Equal(Game.One<GameMenu>().buttonHelp[1].transform.position.x + 0.04f, HintCloudClass.GetInterfaceHintPosition(12)[0].x, 4);
		Game.NoErrors();
	}

	[Fact]
	public void TheScreenStaysLandscapeWithTheFieldOfViewForItsShape()
	{
		Input.deviceOrientation = DeviceOrientation.Portrait;
		(Screen.width, Screen.height) = (1024, 768);
		try
		{
			Game.ToMainMenu();
			Assert.Equal(72f, Game.Find("MainMenu").camera.fieldOfView);
			Game.Run("tap START", "wait 3");
			Assert.True(RotateScreen4.isHorisontal);
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
			Assert.Equal(41.5f, GameMenu.GetCamera().fieldOfView);
			Game.NoErrors();
		}
		finally
		{
			// Puts back the stub's starting values, 960 × 640 and LandscapeLeft, since these
			// statics carry over into later tests.
			Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
			(Screen.width, Screen.height) = (960, 640);
		}
	}

	[Fact]
	public void EnvironmentAppliesAndKeepsTheRenderSettings()
	{
		Game.ToMainMenu();
		// The object starts inactive so that the fields can be set first; activating it is
		// expected to copy them into RenderSettings, and Save then copies RenderSettings back into
		// the fields.
		var go = new GameObject("environment") { active = false };
		var env = go.AddComponent<Environment>();
		(env.fog, env.fogColor, env.fogDensity, env.skybox) = (true, Color.red, 0.3f, new Material(Shader.Find("Skybox")));
		go.active = true;
		Assert.Equal((true, Color.red, 0.3f, env.skybox), (RenderSettings.fog, RenderSettings.fogColor, RenderSettings.fogDensity, RenderSettings.skybox));
		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0.1f;
		env.Save();
		Assert.Equal((false, 0.1f), (env.fog, env.fogDensity));
	}

	[Fact]
	public void EditorHelpersLeaveThePlayingGameAlone()
	{
		Game.ToLevel(3);
		Game.Run("wait 1");
		Assert.Equal(0.5f, Game.Find("pile(Clone)").transform.localScale.x);
		var hint = HintEditorClass.Create();
		Assert.Equal("HintEditor", hint.name);
		Assert.Null(hint.transform.parent);
		// The stub's Gizmos draws nothing and only keeps its color, so the color left behind is
		// the only sign that each OnDrawGizmos ran.
		hint.OnDrawGizmos();
		Assert.Equal(Color.cyan, Gizmos.color);
		new GameObject("anim").AddComponent<AnimObjectEditorClass>().OnDrawGizmos();
		Assert.Equal(Color.yellow, Gizmos.color);
		Game.NoErrors();
	}
}
