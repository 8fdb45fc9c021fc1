// The host's part: the placeholder scenes the scripts are loaded into. Each builds the objects, names,
// layers, components and field wiring the scripts read, with blank materials, meshes, textures and
// short clips. Prefabs are made outside the scene. No art, no engine scenes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the objects of each scene by code. Register hands Host one builder per scene name, and
/// Player.Start calls Register before it loads Splash, so every builder is known before any scene
/// is loaded.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Splash is the scene Player.Start loads, and BuildSplash points the loader at Main.
	/// </summary>
	public const string Splash = "00_splash", Main = "01_main", Game = "02_game";

	public static void Register()
	{
		// Points Application.dataPath at the folder the program runs from, the same folder
		// BuildGame reads its levels folder from.
		Application.dataPath = AppContext.BaseDirectory;
		Host.RegisterScene(Splash, BuildSplash);
		Host.RegisterScene(Main, BuildMain);
		Host.RegisterScene(Game, BuildGame);
	}

	// ---- helpers ----
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, int layer = 0)
	{
		// The layer is set as the object is made, so every object gets one; Base3dMenu raycasts
		// clicks against a layer, and Player.Look hides layer 31.
		var go = new GameObject(name) { layer = layer };
		// The parent is set before the local position, so x, y and z are offsets from the parent;
		// with a null parent they are world coordinates.
		if (parent) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go;
	}
	static Material Mat(string name) => new Material(Shader.Find("Diffuse")) { name = name };
	/// <summary>
	/// Names run from 0 to n-1 after an underscore: Mats("cup", 3) gives cup_0, cup_1 and cup_2.
	/// </summary>
	static Material[] Mats(string name, int n) => Enumerable.Range(0, n).Select(i => Mat(name + "_" + i)).ToArray();
	/// <summary>
	/// Two corner vertices at (-0.5, -0.5) and (0.5, 0.5) in a z 0 plane, with no triangles set.
	/// </summary>
	static Mesh MeshOf(string name) => new Mesh { name = name, vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0) } };
	static Mesh[] Meshes(string name, int n) => Enumerable.Range(0, n).Select(i => MeshOf(name + "_" + i)).ToArray();
	/// <summary>
	/// Clips default to half a second unless a length is given.
	/// </summary>
	static AudioClip Clip(string name, float length = 0.5f) => new AudioClip(name, length);
	static AudioClip[] Clips(string name, int n) => Enumerable.Range(0, n).Select(i => Clip(name + "_" + i)).ToArray();
	static Texture2D Tex(string name) => new Texture2D(64, 64) { name = name };

	/// <summary>
	/// Each call makes its own mesh, named after the object, and its own material. The returned
	/// renderer is enabled, which is what Player.Look counts as showing.
	/// </summary>
	static Renderer Show(GameObject go, string material)
	{
		var filter = go.AddComponent<MeshFilter>();
		filter.sharedMesh = MeshOf(go.name);
		var renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = Mat(material);
		return renderer;
	}
	/// <summary>
	/// The box collider is what Player.ScreenPoint aims at: it takes the centre of the collider's
	/// bounds rather than the transform position.
	/// </summary>
	static GameObject Button(string name, Transform parent, float x, float y, int layer = 0)
	{
		var go = Obj(name, parent, x, y, 0, layer);
		Show(go, name);
		go.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.06f, 0.01f);
		return go;
	}
	/// <summary>
	/// Every text shares the font material name and a scale of 0.02, so local offsets on its own
	/// children shrink by that factor.
	/// </summary>
	static TextMesh Text(string name, Transform parent, string text, float x = 0, float y = 0, int layer = 0)
	{
		var go = Obj(name, parent, x, y, 0, layer);
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat("font");
		var mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		go.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
		return mesh;
	}
	/// <summary>
	/// Each clip carries only a name and a length in seconds; the names are the ones
	/// Base3dMenu.PlayAnim and CrossFadeAnim look up on the Animation.
	/// </summary>
	static Animation Anim(GameObject go, params (string name, float length)[] clips)
	{
		var anim = go.AddComponent<Animation>();
		anim.clips = clips.Select(c => new AnimationClip(c.name, c.length)).ToArray();
		return anim;
	}
	/// <summary>
	/// The world position is set after parenting, so x and y are screen fractions even under a
	/// parent. Player.ScreenPoint maps them as position times screen size plus the inset's centre;
	/// logo at 0.5 with inset (-256, -128, 512, 256) lands at half the width, since -256 + 512 / 2
	/// is 0.
	/// </summary>
	static GUITexture Gui(string name, Transform parent, float x, float y, Rect inset)
	{
		var go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		var gui = go.AddComponent<GUITexture>();
		gui.texture = Tex(name);
		gui.pixelInset = inset;
		return gui;
	}
	static Camera CameraAt(GameObject go, float fieldOfView)
	{
		var cam = go.AddComponent<Camera>();
		cam.fieldOfView = fieldOfView;
		return cam;
	}
	/// <summary>
	/// Callers keep and wire the value Host.Prefab returns, not the object they passed in.
	/// </summary>
	static T Prefab<T>(T obj) where T : Object => Host.Prefab(obj);

	// ---- the first scene: the splash images, then the main menu ----
	static void BuildSplash()
	{
		// The splash object sits at the screen's centre with an empty GUITexture; logo and dirt
		// are centred there too, dirt being the larger of the two.
		var splash = Obj("splash", null);
		splash.transform.position = new Vector3(0.5f, 0.5f, 0);
		splash.AddComponent<GUITexture>();
		var logo = Gui("logo", null, 0.5f, 0.5f, new Rect(-256, -128, 512, 256));
		var dirt = Gui("dirt", null, 0.5f, 0.5f, new Rect(-480, -320, 960, 640));
		var text = Obj("text", null);
		text.AddComponent<GUIText>().text = "DEMOLITION";
		// The loader gets the scene to go on to, the logo, dirt and text objects, and three
		// textures.
		var loader = splash.AddComponent<AndroidLoader>();
		loader.sceneName = Main;
		loader.logo = logo.gameObject;
		loader.dirt = dirt.gameObject;
		loader.text = text;
		loader._splashTextures = new Texture[] { Tex("splash_0"), Tex("splash_1"), Tex("splash_2") };
	}

	// ---- 01_main: the main menu, the level select, and what is kept across scenes ----
	static void BuildMain()
	{
		var progress = Obj("PlayerProgress", null);
		progress.AddComponent<PlayerProgressDemolition>();

		var music = Obj("SoundMusic", null);
		// Three child sources named source_0 to source_2. The first two loop, and the third holds
		// a one-second cup clip. _audio keeps them in that order.
		var sources = Enumerable.Range(0, 3).Select(i => Obj("source_" + i, music.transform).AddComponent<AudioSource>()).ToArray();
		sources[0].loop = sources[1].loop = true;
		sources[2].clip = Clip("cup", 1f);
		// The sound object is handed to Prefab first, and the AudioSource and clip arrays then go
		// on the returned template's object.
		var soundPrefab = Prefab(Obj("sound", null).AddComponent<Sound>());
		soundPrefab.gameObject.AddComponent<AudioSource>();
		soundPrefab.explosionClip = Clips("explosion", 4);
		soundPrefab.setBombClip = Clips("set_bomb", 4);
		soundPrefab.menuClip = Clips("menu", 4);
		soundPrefab.noiseClip = Clips("noise", 2);
		var soundMusic = music.AddComponent<SoundMusic>();
		soundMusic.soundPrefab = soundPrefab;
		// Music and ambience each get LOCATION_COUNT + 1 clips, one more than there are locations.
		soundMusic.locationMusic = Clips("music", PlayerProgressDemolition.LOCATION_COUNT + 1);
		soundMusic.locationWithoutMusic = Clips("ambience", PlayerProgressDemolition.LOCATION_COUNT + 1);
		soundMusic._audio = sources;

		var localization = Obj("Localization", null).AddComponent<Localization>();
		localization.rusFont = new Font { name = "russian" };
		localization.rusFontMat = Mat("russian_font");
		// One captions material, paired with a Russian and an English texture.
		localization.materials = new[] { new MaterialToLocalizate { material = Mat("captions"), rusTexture = Tex("captions_ru"), engTexture = Tex("captions_en") } };

		var popup = Obj("AchievementShow", null);
		// The pop-up's text starts empty. AchievementShow.Awake keeps only the first instance
		// across scenes and destroys later copies, so loading Main again does not add a second
		// pop-up.
		popup.AddComponent<AchievementShow>().text = Text("achievement", popup.transform, "");

		BuildMainMenu();
		BuildLevelSelect();
	}

	static void BuildMainMenu()
	{
		var menu = Obj("MainMenu", null);
		// The camera is on the menu root itself, so the buttons' z offset of 1 puts them in front
		// of it.
		var cam = CameraAt(menu, 60);
		Anim(menu, ("camera_idle", 1f), ("camera_to_cup", 0.5f), ("camera_to_computer", 0.5f), ("camera_to_name", 0.5f),
			("camera_to_info", 0.5f), ("camera_to_exit", 0.5f), ("camera_to_congratulations", 0.5f));
		menu.AddComponent<RotateScreen2>();
		Transform t = menu.transform;
		const float z = 1f;
		// Menu buttons sit on layer 8, the layer a Base3dMenu raycasts against while _layer is 8.
		Button("START", t, 0, 0.2f, 8).transform.localPosition += new Vector3(0, 0, z);
		string[] names = { "CUPS", "LAPTOP", "NAME", "OPENFEINT", "MUSIC", "SOUND", "EXIT", "ABOUT" };
		// Eight buttons across the bottom, 0.13 apart from -0.45: CUPS is at -0.45 and ABOUT (i =
		// 7) at 0.46.
		for (int i = 0; i < names.Length; i++)
			Button(names[i], t, -0.45f + i * 0.13f, -0.2f, 8).transform.localPosition += new Vector3(0, 0, z);
		// RULE gets its own clip and AudioSource, and the score text and label hang under it.
		var rule = Button("RULE", t, 0.4f, 0.2f, 8);
		rule.transform.localPosition += new Vector3(0, 0, z);
		Anim(rule, ("rule", 0.5f));
		var ruleSound = rule.AddComponent<AudioSource>();
		var score = Text("score", rule.transform, "", 0, 1, 8);
		var scoreLabel = Obj("score_label", rule.transform, 0, -24, 0, 8);
		// YES is on layer 10 and the two links on layer 11, so each takes clicks only while the
		// menu raycasts against its own layer.
		Button("YES", t, 0, -0.05f, 10).transform.localPosition += new Vector3(0, 0, z);
		Button("LINK1", t, -0.2f, -0.05f, 11).transform.localPosition += new Vector3(0, 0, z);
		Button("LINK2", t, 0.2f, -0.05f, 11).transform.localPosition += new Vector3(0, 0, z);
		var playerName = Text("player_name", t, "", 0, 0.1f, 8);
		playerName.transform.localPosition += new Vector3(0, 0, z);
		var cursor = Obj("player_name_cursor", t, 0.1f, 0.1f, z, 8);
		// LOCATION_COUNT - 1 cups on layer 9, 0.15 apart from x -0.3, each with its own cup
		// material.
		var cups = Enumerable.Range(0, PlayerProgressDemolition.LOCATION_COUNT - 1)
			.Select(i => { var cup = Obj("cup_" + i, t, -0.3f + i * 0.15f, 0.3f, z, 9); Show(cup, "cup"); return cup; }).ToArray();
		var cupFX = Obj("cup_fx", t, 0, 0.3f, z, 9);
		Show(cupFX, "cup_fx");
		// The cup effect starts inactive, and Player.Look lists only active objects.
		cupFX.active = false;
		var congratulation = Obj("congratulation", t, 0, 0, z, 9);
		var mainMenu = menu.AddComponent<MainMenu>();
		mainMenu.cam = cam;
		mainMenu.rule = rule;
		mainMenu.score = score;
		mainMenu.scoreLabel = scoreLabel;
		mainMenu.ruleSound = ruleSound;
		mainMenu.ruleSounds = Clips("rule", 2);
		mainMenu.playerName = playerName;
		mainMenu.playerNameCursor = Show(cursor, "cursor");
		// GameObject.Find sees only active objects, and it has to run after the SOUND and MUSIC
		// buttons above exist.
		mainMenu.sound = GameObject.Find("SOUND").GetComponent<MeshFilter>();
		mainMenu.soundMeshes = Meshes("sound", 2);
		mainMenu.music = GameObject.Find("MUSIC").GetComponent<MeshFilter>();
		mainMenu.musicMeshes = Meshes("music", 2);
		// One empty object is included for the phone, and nothing is excluded.
		mainMenu.iPhoneInclude = new[] { Obj("iphone_only", t) };
		mainMenu.iPhoneExclude = new GameObject[0];
		mainMenu.glowMat = Mat("glow");
		mainMenu.cups = cups;
		mainMenu.cupFX = cupFX;
		mainMenu.cupMaterial = Mats("cup", 3);
		mainMenu.congratulation = congratulation;
		mainMenu.congratulationText = new[] { Text("congratulation_0", congratulation.transform, ""), Text("congratulation_1", congratulation.transform, "") };
		mainMenu.exitMat = Mat("exit");

		var help = Obj("HelpAnim", t, 0, 0, z);
		string[] hints = { "SOUND", "MUSIC", "CUPS", "NAME", "SCORE", "START", "CONTINUE", "EXIT" };
		var helpAnim = help.AddComponent<HelpAnim>();
		// One help text per hint, laid out with the bottom buttons' 0.13 spacing but 0.1 lower.
		helpAnim.textMeshes = hints.Select((h, i) => Text("help_" + h, help.transform, h, -0.45f + i * 0.13f, -0.3f)).ToArray();
		helpAnim.materialsToAnim = Mats("help", 3);
	}

	static void BuildLevelSelect()
	{
		// The level select is 100 units along x from the main menu and has its own camera.
		var root = Obj("LevelSelect", null, 100, 0, 0);
		CameraAt(root, 60);
		Transform t = root.transform;
		var locations = Obj("locations", t, 0, 0, 1);
		// The carousel's time is the location shown, so the clip is as long as the last index.
		Anim(locations, ("select_location", PlayerProgressDemolition.LOCATION_COUNT - 1));
		for (int i = 0; i < PlayerProgressDemolition.LOCATION_COUNT; i++)
		{
			// Location buttons are 0.18 apart from -0.45. Each has children named levels and stars
			// that start at "00", so the same names repeat once per location.
			var location = Button("LOCATION_" + i, locations.transform, -0.45f + i * 0.18f, 0);
			Text("levels", location.transform, "00", 0, -0.05f);
			Text("stars", location.transform, "00", 0, -0.08f);
		}
		var levels = Obj("levels", t, 0, 0, 1);
		var hideBonus = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 20; i++)
		{
			// Twenty buttons, LEVEL_00 to LEVEL_19, five per row: LEVEL_07 is in column 2 and row
			// 1, at x -0.4 + 0.4 = 0 and y 0.25 - 0.15 = 0.1.
			var level = Button("LEVEL_" + i.ToString("00"), levels.transform, -0.4f + (i % 5) * 0.2f, 0.25f - (i / 5) * 0.15f);
			var locked = Obj("button_locked", level.transform);
			Show(locked, "locked");
			// The first row (0 to 4) and the last row (15 to 19) make up hideBonus, ten buttons in
			// all.
			if (i < 5 || i >= 15) hideBonus.Add(level);
		}
		var back = Button("BACK", t, -0.5f, -0.3f);
		back.transform.localPosition += new Vector3(0, 0, 1);
		var loading = Text("loading", t, "LOADING...", 0, 0, 0);
		loading.transform.localPosition += new Vector3(0, 0, 1);
		var levelSelect = root.AddComponent<LevelSelect>();
		levelSelect.locationText = Text("location_text", t, "", 0, 0.33f);
		levelSelect.locationText.transform.localPosition += new Vector3(0, 0, 1);
		levelSelect.locations = locations;
		levelSelect.levels = levels;
		levelSelect.hideBonus = hideBonus.ToArray();
		// One lock per location but the last, each placed 0.05 above its location at the same x.
		levelSelect.locationLock = Enumerable.Range(0, PlayerProgressDemolition.LOCATION_COUNT - 1)
			.Select(i => { var l = Obj("location_lock_" + i, locations.transform, -0.45f + i * 0.18f, 0.05f); Show(l, "lock"); return l; }).ToArray();
		levelSelect.fbLike = Obj("fb_like", locations.transform, 0.45f, 0.05f);
		levelSelect.loding = loading.gameObject;
		// While loading, the location carousel, the level grid and BACK are the objects listed to
		// hide.
		levelSelect.hideWhenLoding = new[] { locations, levels, back };
		// Gui sets world positions, so ok and buy are screen fractions, not offsets from web, even
		// though they are its children.
		levelSelect._web = Gui("web", t, 0.5f, 0.5f, new Rect(-200, -100, 400, 200)).gameObject;
		levelSelect._ok = Gui("ok", levelSelect._web.transform, 0.4f, 0.4f, new Rect(-40, -20, 80, 40)).gameObject;
		levelSelect._buy = Gui("buy", levelSelect._web.transform, 0.6f, 0.4f, new Rect(-40, -20, 80, 40)).gameObject;
		levelSelect.WebMat = Mat("web");
	}

	// ---- 02_game: the level, its camera, the in-game menu and the tutorial ----
	static void BuildGame()
	{
		// The tutorial starts first: its Start picks the language of the hint texts the level reads.
		BuildTutorial();
		// The level object holds the level list and every prefab the level is built from.
		var level = Obj("Level", null);
		var levelGame = level.AddComponent<LevelGame>();
		string levelFolder = Path.Combine(AppContext.BaseDirectory, "levels");
		// Level N at index N: level_100 sorts before level_11 by name, so by number.
		levelGame.list = Directory.GetFiles(levelFolder, "level_*.txt").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Substring(6)))
			.Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f))).ToArray();
		levelGame.bombMaterials = new[] { Mat("bomb_pencil"), Mat("bomb_white") };
		// Four bombs for types 1 to 4: index 0 holds type 1, and each Show gets material bomb_1 to
		// bomb_4.
		levelGame.bombPrefabs = Enumerable.Range(1, 4).Select(i =>
		{
			var bomb = Obj("bomb", null);
			Show(bomb, "bomb_" + i);
			var b = bomb.AddComponent<BombClass>();
			b.type = (BOMB_TYPE)i;
			return Prefab(b);
		}).ToArray();
		levelGame.bombPositionPrefabs = Enumerable.Range(1, 4).Select(i =>
		{
			var marker = Obj("bomb_position", null);
			Show(marker, "bomb_position_" + i);
			return Prefab(marker.AddComponent<BombPositionClass>());
		}).ToArray();
		levelGame.bombFxPrefabs = Enumerable.Range(1, 4).Select(i => Prefab(Particles("bomb_fx_" + i))).ToArray();
		levelGame.bombFxPrefabs3G = Enumerable.Range(1, 4).Select(i => Prefab(Particles("bomb_fx_3g_" + i))).ToArray();
		// The two effects are kept as their ParticleEmitter components, not as objects.
		levelGame.fxes = new[] { Prefab(Particles("fx_0").GetComponent<ParticleEmitter>()), Prefab(Particles("fx_1").GetComponent<ParticleEmitter>()) };
		levelGame.zoneObjectPrefab = ZonePrefab();
		levelGame.zoneMaterials = Mats("zone", 4);
		levelGame.trianglePrefab = TrianglePrefab();
		// The pile is built with a renderer, collider and editor component, then handed to Prefab.
		var pile = Obj("pile", null);
		Show(pile, "pile");
		pile.AddComponent<BoxCollider>();
		pile.AddComponent<PileEditorClass>();
		levelGame.pilePrefab = Prefab(pile);
		levelGame.triangleEndPrefab = Prefab(Obj("triangle_end", null));
		// An ordinary hint cloud (not an interface hint, index 0) whose HintCloudClass becomes the
		// template.
		levelGame.hintPrefab = Prefab(HintCloud("hint", null, false, 0).GetComponent<HintCloudClass>());
		levelGame.allObjectsPrefab = Prefab(AllObjectsPrefab());
		levelGame.beamMaterials = Mats("beam", 5);
		levelGame.beamTransparentMaterials = Mats("beam_transparent", 5);
		// Five physic materials, matching the five beam and five transparent beam materials.
		levelGame.beamPhysicMaterials = Enumerable.Range(0, 5).Select(i => new PhysicMaterial { name = "beam_" + i }).ToArray();
		levelGame.aeroBomb = AeroBombPrefab();
		// The green plane comes first, then the gold.
		levelGame.heightPlanes = new[] { HeightPlane(HEIGHT_PLANE_TYPE.GREEN), HeightPlane(HEIGHT_PLANE_TYPE.GOLD) };

		var main = Obj("MainCamera", null, 0, 2, -5);
		// The tag lets Camera.main find this camera, which Player.ScreenPoint uses for any object
		// with no camera on itself or a parent.
		main.tag = "MainCamera";
		CameraAt(main, 60);
		main.AddComponent<CameraClass>();

		var heightPlane = Obj("HeightPlane", null);
		Show(heightPlane, "height");
		// Three height materials for the scene's single height plane.
		heightPlane.AddComponent<HeightPlaneClass>().heightMaterials = Mats("height", 3);

		var prefabs = Obj("Prefabs", null).AddComponent<Prefabs>();
		prefabs.boomPrefab = BoomPrefab();
		// Boom and burn templates are kept on the Prefabs object.
		prefabs.burnPrefab = Prefab(Particles("burn"));

		BuildGameMenu();
	}

	static GameObject Particles(string name)
	{
		var go = Obj(name, null);
		// Emitters are added switched off.
		go.AddComponent<ParticleEmitter>().enabled = false;
		return go;
	}

	static GameObject ZonePrefab()
	{
		var zone = Obj("zone", null);
		// The zone's collider is a trigger, and its circle child's renderer is wired for
		// ZoneClass.
		zone.AddComponent<BoxCollider>().isTrigger = true;
		var circle = Obj("circle", zone.transform);
		var z = zone.AddComponent<ZoneClass>();
		z.circleRenderer = Show(circle, "zone_circle");
		return Prefab(zone);
	}

	static TriangleClass TrianglePrefab()
	{
		var triangle = Obj("triangle", null);
		// The default mesh is replaced with six vertices, a right-angled wedge one unit high and
		// one deep, from z -0.5 to 0.5.
		Show(triangle, "triangle").GetComponent<MeshFilter>().sharedMesh = new Mesh
		{
			vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(-0.5f, 1, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(-0.5f, 1, 0.5f) },
		};
		var box = triangle.AddComponent<BoxCollider>();
		// The collider's centre is raised by 0.5 so that a unit box spans y 0 to 1, like the
		// wedge's vertices.
		box.center = new Vector3(0, 0.5f, 0);
		triangle.AddComponent<Rigidbody>().isKinematic = true;
		return Prefab(triangle.AddComponent<TriangleClass>());
	}

	static GameObject HintCloud(string name, Transform parent, bool isInterface, int index)
	{
		var hint = Obj(name, parent);
		// The cloud is scaled to 0.1, and its text adds its own 0.02 on top.
		hint.transform.localScale = Vector3.one * 0.1f;
		Show(hint, "hint_cloud");
		var cloud = hint.AddComponent<HintCloudClass>();
		cloud.isInterface = isInterface;
		cloud.index = index;
		cloud.materials = Mats("hint_cloud", 2);
		cloud.textMesh = Text("text", hint.transform, "");
		return hint;
	}

	static AllObjects AllObjectsPrefab()
	{
		var all = Obj("all_objects", null).AddComponent<AllObjects>();
		// Two decor and two animated objects are built as children of the container, so they
		// travel with its template.
		all.decorPrefabs = Enumerable.Range(0, 2).Select(i =>
		{
			var decor = Obj("decor_" + i, all.transform);
			Show(decor, "decor");
			return decor.AddComponent<DecorEditorClass>();
		}).ToArray();
		all.animObjectPrefabs = Enumerable.Range(0, 2).Select(i =>
		{
			var anim = Obj("anim_object_" + i, all.transform);
			Show(anim, "anim_object");
			var editor = anim.AddComponent<AnimObjectEditorClass>();
			// Each animated object has one one-second fall clip and an fx point one unit above it.
			editor.anim = Anim(anim, ("fall", 1f));
			editor.fxTransform = Obj("fx_point", anim.transform, 0, 1, 0).transform;
			return editor;
		}).ToArray();
		return all;
	}

	static AeroBomb AeroBombPrefab()
	{
		var bomb = Obj("aero_bomb", null);
		Show(bomb, "aero_bomb");
		bomb.AddComponent<Rigidbody>().isKinematic = true;
		bomb.AddComponent<AudioSource>().clip = Clip("aero_bomb_fall", 2.5f);
		var aero = bomb.AddComponent<AeroBomb>();
		aero.fx = Prefab(Particles("aero_fx").GetComponent<ParticleEmitter>());
		// The flash is a full-screen-sized GUITexture under the bomb, centred at half the screen.
		aero.cam = Gui("flash", bomb.transform, 0.5f, 0.5f, new Rect(-480, -320, 960, 640));
		aero.after = new[] { Prefab(Particles("smoke_after")) };
		return Prefab(aero);
	}

	static HeightPlaneShow HeightPlane(HEIGHT_PLANE_TYPE type)
	{
		var plane = Obj("height_plane_" + type, null);
		Show(plane, "height_plane");
		var show = plane.AddComponent<HeightPlaneShow>();
		show.type = type;
		// Green planes use half-transparent green; any other type gets half-transparent gold.
		show.color = type == HEIGHT_PLANE_TYPE.GREEN ? new Color(0, 1, 0, 0.5f) : new Color(1, 0.8f, 0, 0.5f);
		return show;
	}

	static BoomClass BoomPrefab()
	{
		var boom = Obj("boom", null);
		boom.AddComponent<AudioSource>().clip = Clip("boom");
		// The light starts off, and the fire and smoke children each get an emitter.
		boom.AddComponent<Light>().enabled = false;
		var b = boom.AddComponent<BoomClass>();
		b.fire = Obj("fire", boom.transform);
		b.fire.AddComponent<ParticleEmitter>();
		b.smoke = Obj("smoke", boom.transform);
		b.smoke.AddComponent<ParticleEmitter>();
		return Prefab(b);
	}

	// The in-game menu: its camera looks at its own buttons, far from the level.
	static void BuildGameMenu()
	{
		// Below the ground, where the tutorial's fingers expect it; its x stays 0, as GameMenu places
		// the aerobomb button by world x. The buttons keep to the screen's edges.
		var root = Obj("GameMenu", null, 0, -2, 0);
		// The in-game menu's camera has a 41.5 field of view and sits on the root, so the panel's
		// z of 1 puts the buttons before it.
		CameraAt(root, 41.5f);
		root.AddComponent<RotateScreen4>();
		Transform t = root.transform;
		var panel = Obj("buttons", t, 0, 0, 1);
		// PAUSE and HELP are at the left edge, and VIEW, CLEAR and BOOM at the right, all at y
		// -0.33.
		foreach (var (name, x) in new[] { ("BUTTON_PAUSE", -0.5f), ("BUTTON_HELP", -0.38f), ("BUTTON_VIEW", 0.26f), ("BUTTON_CLEAR", 0.38f), ("BUTTON_BOOM", 0.5f) })
			Button(name, panel.transform, x, -0.33f);
		var aero = Button("AERO_BOMB", panel.transform, -0.25f, 0.3f);

		// The horizontal box goes at z 1 and the vertical at 1.5; each call returns the six parts
		// wired into its matching fields.
		var menu = root.AddComponent<GameMenu>();
		menu.aerobombButton = aero;
		(menu.box_hor, menu.boxUp_hor, menu.delay_hor, menu.rule_hor, menu.bombGlows_hor, menu.bombCount_hor) = Box("hor", t, 1f);
		(menu.box_ver, menu.boxUp_ver, menu.delay_ver, menu.rule_ver, menu.bombGlows_ver, menu.bombCount_ver) = Box("ver", t, 1.5f);

		// The pause and help panels are on layer 10, and the end panels on layer 11.
		menu.pause = Obj("pause", t, 0, 0, 1, 10);
		Anim(menu.pause, ("menu_game_1", 0.5f));
		Button("BUTTON_RESUME", menu.pause.transform, 0, 0.1f, 10);
		Button("BUTTON_MENU", menu.pause.transform, 0, 0, 10);
		Button("BUTTON_LEVEL", menu.pause.transform, 0, -0.1f, 10);

		menu.help = Obj("help", t, 0, 0, 1, 10);
		Anim(menu.help, ("01", 0.5f));
		// Three help buttons from i = 1, at x -0.15, 0 and 0.15, with six meshes to choose from.
		menu.buttonHelp = Enumerable.Range(1, 3).Select(i => Button("BUTTON_HELP_" + i, menu.help.transform, -0.3f + i * 0.15f, 0.25f, 10).GetComponent<MeshFilter>()).ToArray();
		menu.buttonHelpMeshes = Meshes("help_button", 6);
		Button("BUTTON_CLOSE", menu.help.transform, 0.4f, -0.25f, 10);
		var info = Obj("help_info", menu.help.transform, 0, 0, 0, 10);
		Show(info, "help_info");
		menu.infoHelp = info.GetComponent<MeshFilter>();
		menu.infoHelpMeshes = Meshes("help_info", 3);

		// The vertical loading text sits 0.05 higher and holds a bar child.
		menu.loading = new[] { Text("loading_hor", t, "LOADING...", 0, 0), Text("loading_ver", t, "LOADING...", 0, 0.05f) }.Select(m => m.gameObject).ToArray();
		foreach (var m in menu.loading) m.transform.localPosition += new Vector3(0, 0, 1);
		Obj("bar", menu.loading[1].transform);
		menu.continueText = Text("continue", t, "Double tap to continue", 0, -0.2f).gameObject;
		menu.continueText.transform.localPosition += new Vector3(0, 0, 1);

		menu.end = Obj("end", t, 0, 0, 1, 11);
		Anim(menu.end, ("menu_game_1", 0.5f));
		foreach (var (name, x) in new[] { ("BUTTON_NEXT", 0.3f), ("BUTTON_RESTART", 0.15f), ("BUTTON_MENU", 0f), ("BUTTON_FACEBOOK", -0.15f), ("BUTTON_TWITTER", -0.3f) })
			Button(name, menu.end.transform, x, -0.2f, 11);
		// BUTTON_NEXT, BUTTON_TWITTER and BUTTON_FACEBOOK each exist once, so Find returns the end
		// panel's button.
		menu.next = GameObject.Find("BUTTON_NEXT").GetComponent<MeshFilter>();
		menu.nextMeshes = Meshes("next", 2);
		menu.twitter = GameObject.Find("BUTTON_TWITTER").GetComponent<MeshFilter>();
		menu.twitterMeshes = Meshes("twitter", 2);
		menu.facebook = GameObject.Find("BUTTON_FACEBOOK").GetComponent<MeshFilter>();
		menu.facebookMeshes = Meshes("facebook", 2);
		menu.stars = Enumerable.Range(0, 3).Select(i => Show(Obj("star_" + i, menu.end.transform, -0.1f + i * 0.1f, 0.2f, 0, 11), "star")).ToArray();
		menu.scores = Enumerable.Range(0, 3).Select(i => Text("score_" + i, menu.end.transform, "", 0, 0.1f - i * 0.07f, 11)).ToArray();

		menu.endLoose = Obj("end_loose", t, 0, 0, 1, 11);
		Anim(menu.endLoose, ("loose_1", 0.5f));
		foreach (var (name, x) in new[] { ("BUTTON_SKIP", 0.3f), ("BUTTON_RESTART", 0.15f), ("BUTTON_EYE", -0.15f), ("BUTTON_MENU", 0f) })
			Button(name, menu.endLoose.transform, x, -0.25f, 11);
		menu.grid = Show(Obj("grid", menu.endLoose.transform, 0, 0.15f, 0, 11), "grid");
		menu.gridMaterials = Mats("grid", 3);
		// Four symbols 0.2 apart from -0.3, with two zone texts under the first two.
		menu.symbols = Enumerable.Range(0, 4).Select(i => Show(Obj("symbol_" + i, menu.endLoose.transform, -0.3f + i * 0.2f, 0, 0, 11), "symbol")).ToArray();
		menu.symbolMaterials = Mats("symbol", 2);
		menu.boxText = Enumerable.Range(0, 2).Select(i => Text("zones_" + i, menu.endLoose.transform, "", -0.3f + i * 0.2f, -0.07f, 11)).ToArray();
		menu.SkipText = Text("skip_text", menu.endLoose.transform, "", 0, -0.15f, 11).gameObject;

		// One caption mesh filter for the end panel and one for the lose panel, sharing four
		// meshes.
		var captions = new[] { menu.end, menu.endLoose }.Select(e => { var c = Obj("caption", e.transform, 0, 0.3f, 0, 11); Show(c, "caption"); return c.GetComponent<MeshFilter>(); }).ToArray();
		menu.caption = captions;
		menu.captionMeshes = Meshes("caption", 4);

		// The interface hints: one cloud per hint index, beside what it points at (the first ten move
		// 0.06 left when they start).
		string[] targets = { "BOMB_1", "BOMB_2", "BOMB_3", "BOMB_4", "BUTTON_HELP", "BUTTON_VIEW", "BUTTON_CLEAR", "BUTTON_BOOM",
			"BUTTON_OFF", "BUTTON_ON", "RULE", "BUTTON_HELP_1", "BUTTON_HELP_2", "BUTTON_HELP_3", "BUTTON_CLOSE", "AERO_BOMB" };
		// Each cloud starts 0.06 up and 0.01 nearer than its target. The first ten start 0.1
		// right, which after their 0.06 move leaves 0.04, the same as the rest.
		for (int i = 0; i < targets.Length; i++)
			HintCloud("interface_hint_" + i, t, true, i).transform.position =
				GameObject.Find(targets[i]).transform.position + new Vector3(i < 10 ? 0.1f : 0.04f, 0.06f, -0.01f);
	}

	// One orientation's bomb box: the four bombs with their glows and counts, the confirm and cancel
	// switches, and the delay dial.
	static (GameObject box, GameObject boxUp, GameObject delay, GameObject rule, GameObject[] glows, TextMesh[] counts) Box(string suffix, Transform parent, float z)
	{
		// The box is on layer 9 with two clips, and its up part is on layer 8.
		var box = Obj("box_" + suffix, parent, 0, 0, z, 9);
		Anim(box, ("menu_game_2", 0.5f), ("menu_game_3", 0.5f));
		var boxUp = Obj("box_up_" + suffix, box.transform, 0.44f, 0.33f, 0, 8);
		Show(boxUp, "box_up");
		var glows = new GameObject[4];
		var counts = new TextMesh[4];
		for (int i = 0; i < 4; i++)
		{
			// Bombs go down from y 0.25 in steps of 0.1, so BOMB_4 is at -0.05. Both orientations
			// make bombs with the same names.
			var bomb = Button("BOMB_" + (i + 1), box.transform, 0.5f, 0.25f - i * 0.1f, 9);
			// The glow is not in the box, so that showing the box leaves it to GlowBomb.
			glows[i] = Obj("glow_" + (i + 1), parent, 0.5f, 0.25f - i * 0.1f, z - 0.01f, suffix == "hor" ? 9 : 31);
			// The vertical box's glows go on layer 31, which Player.Look skips. Every glow starts
			// inactive.
			Show(glows[i], "glow");
			glows[i].active = false;
			// Each count starts at "0", 0.06 left of its bomb.
			counts[i] = Text("count", bomb.transform, "0", -0.06f, 0, 9);
		}
		// Each switch has its own clip and a button at its centre, so the switch animation moves
		// the button.
		var on = Obj("switch_on", box.transform, 0.5f, -0.17f, 0, 9);
		Anim(on, ("switcher_on", 0.3f));
		Button("BUTTON_ON", on.transform, 0, 0, 9);
		var off = Obj("switch_off", box.transform, 0.38f, -0.17f, 0, 9);
		Anim(off, ("switcher_off", 0.3f));
		Button("BUTTON_OFF", off.transform, 0, 0, 9);
		// The delay dial hangs from the menu root, not the box, at the box's depth.
		var delay = Obj("delay_" + suffix, parent, 0, 0.3f, z, 9);
		Anim(delay, ("menu_game_3", 0.5f));
		var rule = Button("RULE", delay.transform, 0, 0, 9);
		// The dial's collider is widened to 0.3 so a drag along it stays on the button.
		rule.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.06f, 0.01f);
		// The dial's time is the delay shown, up to the most bombs a level allows.
		Anim(rule, ("game_rule", 20f));
		return (box, boxUp, delay, rule, glows, counts);
	}

	static void BuildTutorial()
	{
		var root = Obj("Tutorial", null);
		var tutorial = root.AddComponent<Tutorial>();
		// Two fingers at the screen's centre. Each circle is a finger's child but still placed by
		// screen fraction, since Gui sets world positions.
		tutorial.finger = Enumerable.Range(0, 2).Select(i => Gui("finger_" + i, root.transform, 0.5f, 0.5f, new Rect(-32, -64, 64, 64))).ToArray();
		tutorial.circle = Enumerable.Range(0, 2).Select(i => Gui("circle_" + i, tutorial.finger[i].transform, 0.5f, 0.5f, new Rect(-16, -16, 32, 32))).ToArray();
		// Textures in order: finger up, finger down, circle off, circle on.
		tutorial.fingerTextures = new Texture[] { Tex("finger_up"), Tex("finger_down"), Tex("circle_off"), Tex("circle_on") };
		tutorial.posMat = Mat("bomb_position");
	}
}
