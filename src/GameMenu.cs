/*
 * Drives the in-game 3D menu: the bomb box, the delay ruler, the pause, help and end panels, and
 * the buttons on them. Awake stores one static instance, so other game code can reach it through
 * static methods. Each frame, Update matches the panels to the screen orientation, forces a
 * quality level and turns Escape or a tap into a button press. A tap is found by raycasting
 * against the current button layer. ClickButton picks an action from _layer and the button name,
 * and usually calls _SetMode, which plays show or hide animations and then sets the next _layer.
 * The _waiting flag drops new clicks while a transition runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameMenu : Base3dMenu
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Every static method dereferences it, so calling one
	/// before Awake or after destruction throws a NullReferenceException.
	/// </summary>
	private static GameMenu				_gameMenu;
	/// <summary>
	/// Found with FindObjectOfType in Awake. It stays null if the scene has no LevelGame, and every
	/// later use would then fail.
	/// </summary>
	private static LevelGame			_level;
	
	/// <summary>
	/// Each panel has a landscape (_hor) and a portrait (_ver) copy. _SetOrientation puts the
	/// active copy on layer 9 or 8 and moves the other to layer 31.
	/// </summary>
	[HideInInspector] public GameObject	box_hor;
	[HideInInspector] public GameObject	box_ver;
	[HideInInspector] public GameObject	boxUp_hor;
	[HideInInspector] public GameObject	boxUp_ver;
	[HideInInspector] public GameObject	delay_hor;
	[HideInInspector] public GameObject	delay_ver;
	[HideInInspector] public GameObject	rule_hor;
	[HideInInspector] public GameObject	rule_ver;
	
	/// <summary>
	/// These four-element arrays are indexed by bomb slot. _GlowBomb maps slot i to the bomb type
	/// whose integer value is i + 1, and SetBombCount writes slots 0 to 3.
	/// </summary>
	[HideInInspector] public GameObject[]	bombGlows_hor;
	[HideInInspector] public GameObject[]	bombGlows_ver;
	[HideInInspector] public TextMesh[]		bombCount_hor;
	[HideInInspector] public TextMesh[]		bombCount_ver;
	
	[HideInInspector] public GameObject	pause;
	[HideInInspector] public GameObject[] loading;
	[HideInInspector] public GameObject	help;
	/// <summary>
	/// The help tab buttons swap between mesh pairs in buttonHelpMeshes: 0/1 for the first tab, 2/3
	/// for the second and 4/5 for the third. The odd index is the selected look.
	/// </summary>
	[HideInInspector] public MeshFilter[]	buttonHelp;
	[HideInInspector] public Mesh[]			buttonHelpMeshes;
	[HideInInspector] public MeshFilter			infoHelp;
	[HideInInspector] public Mesh[]				infoHelpMeshes;
	[HideInInspector] public GameObject	continueText;

	/// <summary>
	/// These cached Animation references are refreshed in _SetOrientation, which Start calls. The
	/// ShowHide coroutines therefore depend on Start having run.
	/// </summary>
	private Animation	pauseAnim;
	private Animation	helpAnim;

	
	[HideInInspector] public GameObject	end;
	private Animation	endAnim;
	[HideInInspector] public GameObject	endLoose;
	private Animation	endLooseAnim;
	
	[HideInInspector] public MeshFilter		next;
	[HideInInspector] public Mesh[]			nextMeshes;
	/// <summary>
	/// Each caption slot takes mesh index 0 or 1, plus 2 when Localization reports Russian. For
	/// example, caption 1 in Russian uses captionMeshes[3].
	/// </summary>
	public MeshFilter[]	caption;
	public Mesh[]		captionMeshes;
	[HideInInspector] public Renderer[]		stars;
	[HideInInspector] public TextMesh[]		scores;
	[HideInInspector] public Renderer		grid;
	[HideInInspector] public Material[]		gridMaterials;
	[HideInInspector] public Renderer[]		symbols;
	[HideInInspector] public Material[]		symbolMaterials;
	[HideInInspector] public TextMesh[]		boxText;
	
	[HideInInspector] public MeshFilter		twitter;
	[HideInInspector] public Mesh[]			twitterMeshes;
	[HideInInspector] public MeshFilter		facebook;
	[HideInInspector] public Mesh[]			facebookMeshes;
	
	public GameObject	SkipText;

	private bool		_waitingForEnd		= false;
	/// <summary>
	/// This flag is compared with RotateScreen4.isHorisontal every frame, and only a mismatch
	/// triggers the layer swap. Start stores the inverse of the current value so that the first
	/// _SetOrientation call always runs.
	/// </summary>
	private bool		_isCurrentOrientationHorisontal	= true;
	private ScreenOrientation _newOrientation = ScreenOrientation.LandscapeLeft;
	
	/// <summary>
	/// Holds the total score, but only after a completed level that scored above zero. Otherwise it
	/// is 0, and the social buttons then post nothing.
	/// </summary>
	private static int	_lastScore;
	
	/// <summary>
	/// 0 means no ruler drag is in progress. Any other value is the last screen coordinate of the
	/// dragging finger along the ruler axis: x in landscape, y in portrait.
	/// </summary>
	private float		_startPos;
	/// <summary>
	/// The upper clamp for the ruler's animation time, set by InitBombDelay.
	/// </summary>
	private int			_maxDelay;
	public GameObject	aerobombButton;
	
	/// <summary>
	/// Update sets this to true each frame. Any code path that uses the input for the menu sets it
	/// back to false, so camera code polling CanCameraUpdate can skip its own handling.
	/// </summary>
	private static bool	_canCameraUpdate = true;
	
	/// <summary>
	/// PlayAnim takes a 1-based number, so number 7 selects index 6, "game_rule". UpdateDelay and
	/// PressEnd index AnimName[6] directly for the same clip.
	/// </summary>
	private static string[] AnimName = new string[] {"menu_game_1", "menu_game_2", "menu_game_3", "button_click",
										"switcher_on", "switcher_off", "game_rule"};
	
	public static  void StartSetupBomb()	{ SetMode(MENU_MODE.SETUP); }
	
	/// <summary>
	/// The ruler shows a value through a frozen animation. The clip starts, its speed is set to 0,
	/// and its time is set to delay, so a delay of 3 shows the pose at 3 seconds. Both orientation
	/// copies are kept in step.
	/// </summary>
	public static  void InitBombDelay(int delay, int maxDelay)		
	{ 
		const int animNumber = 7;
		PlayAnim(_gameMenu.rule_hor.animation, animNumber, 1f); 
		_gameMenu.rule_hor.animation[AnimName[animNumber-1]].speed = 0;
		_gameMenu.rule_hor.animation[AnimName[animNumber-1]].time = delay;
		
		PlayAnim(_gameMenu.rule_ver.animation, animNumber, 1f);
		_gameMenu.rule_ver.animation[AnimName[animNumber-1]].speed = 0;
		_gameMenu.rule_ver.animation[AnimName[animNumber-1]].time = delay;
		
		_gameMenu._maxDelay = maxDelay;
	}
		
	private BOMB_TYPE _oldBombType;
	/// <summary>
	/// Lights the matching glow on both copies and remembers the type, so OpenCloseBox can restore
	/// it when the box closes.
	/// </summary>
	public static  void GlowBomb(BOMB_TYPE type) 	{ _gameMenu._GlowBomb(type); }
	
	/// <summary>
	/// Starts the transition coroutine on the instance and returns at once, without waiting for it
	/// to finish.
	/// </summary>
	public static  void SetMode(MENU_MODE mode) { _gameMenu.StartCoroutine(_gameMenu._SetMode(mode)); }
	public static bool CanCameraUpdate()		{ return _canCameraUpdate;						}
	/// <summary>
	/// True while a click or mode transition holds _waiting, or while the help or pause panel is
	/// active.
	/// </summary>
	public static bool IsWaiting()				{ return _gameMenu._waiting || _gameMenu.help.active || _gameMenu.pause.active; }

	/// <summary>
	/// counts must hold at least four entries, with slot i going to both copies. The "0" format
	/// prints the value as a plain integer.
	/// </summary>
	public static  void SetBombCount(int[] counts)
	{
		for (int i = 0; i < 4; i++)
		{
			_gameMenu.bombCount_hor[i].text = counts[i].ToString("0");
			_gameMenu.bombCount_ver[i].text = counts[i].ToString("0");
		}					
	}
	
	/// <summary>
	/// scores is read as [0] level score, [1] total and [2] best. The completed path shows stars
	/// and scores and then opens END. The failed path grades the result and then opens END_LOOSE.
	/// Both paths return false.
	/// </summary>
	public static  bool LevelEnd(bool complete, int[] scores, int starCount)
	{
		_gameMenu.twitter.mesh	= _gameMenu.twitterMeshes[1];
		_gameMenu.facebook.mesh	= _gameMenu.facebookMeshes[1];
		_gameMenu.caption[0].mesh= _gameMenu.captionMeshes[0 + (Localization.IsRussian() ? 2 : 0)];
		_gameMenu.caption[1].mesh= _gameMenu.captionMeshes[1 + (Localization.IsRussian() ? 2 : 0)];
		if (complete)
		{
			// Enables the first starCount of the three stars. For example, starCount 2 lights
			// stars 0 and 1, and 0 lights none.
			for (int i = 0;i < 3;++i)
				_gameMenu.stars[i].enabled = complete && i < starCount;
			Localization.SetTextMesh(_gameMenu.scores[0], Color.black, "Score: " +			 scores[0].ToString("0000000"), "Счет: " +			 scores[0].ToString("0000000"));
			Localization.SetTextMesh(_gameMenu.scores[1], Color.black, "Best: " +			 scores[2].ToString("0000000"), "Лучший: " +		 scores[2].ToString("0000000"));
			Localization.SetTextMesh(_gameMenu.scores[2], Color.black, "Total: " +			 scores[1].ToString("0000000"), "Всего: " +			 scores[1].ToString("0000000"));
			if (scores[0] > 0)
				_lastScore = scores[1];
			else
				_lastScore = 0;
			SetMode(MENU_MODE.END);
		}
		else
		{
			// The bonus threshold is tested before the completion threshold. With bonus 5 and
			// complete 10, a height of 3 picks grid material 2 and shows symbol 3. A height of 7
			// picks material 1. A height of 12 picks material 0 and gives symbol 2 the second
			// material.
			var height = HeightPlaneClass.GetValue();
			if (height <= _level.GetLevelBonusHeight())
			{
				_gameMenu.grid.material = _gameMenu.gridMaterials[2];
				_gameMenu.symbols[3].enabled = true;
				_gameMenu.symbols[2].material = _gameMenu.symbolMaterials[0];
			}
			else if (height <= _level.GetLevelCompleteHeight())
			{
				_gameMenu.grid.material = _gameMenu.gridMaterials[1];
				_gameMenu.symbols[3].enabled = false;
				_gameMenu.symbols[2].material = _gameMenu.symbolMaterials[0];
			}
			else 
			{
				_gameMenu.grid.material = _gameMenu.gridMaterials[0];
				_gameMenu.symbols[3].enabled = false;
				_gameMenu.symbols[2].material = _gameMenu.symbolMaterials[1];
			}

			// The green symbol gets material 0 only when every green zone is activated, as in 4/4.
			// The red symbol gets material 1 as soon as any red zone is activated.
			var activatedCounts = ZoneClass.GetActivatedCount();
			_gameMenu.boxText[0].text = activatedCounts.greenActivatedCount+"/"+activatedCounts.greenCount;
			_gameMenu.symbols[0].material = _gameMenu.symbolMaterials[activatedCounts.greenActivatedCount == activatedCounts.greenCount ? 0:1];
			_gameMenu.boxText[1].text = activatedCounts.redActivatedCount+"/"+activatedCounts.redCount;
			_gameMenu.symbols[1].material = _gameMenu.symbolMaterials[activatedCounts.redActivatedCount != 0 ? 1:0];
			SetMode(MENU_MODE.END_LOOSE);
		}
		return false;
	}
	
	/// <summary>
	/// Only the copy for the current orientation can move onto the BOMB button layer, and only from
	/// level 3 on. Below level 3 both delay panels stay on layer 31, which the raycast reaches only
	/// if _layer is 31.
	/// </summary>
	private void SetDelayVisibility()
	{
		if (_isCurrentOrientationHorisontal)
		{
			SetLayerRecursively(delay_hor, 	LevelGame.GetLevelNumber() < 3 ? 31 : (int)BUTTON_LAYER.BOMB);
			SetLayerRecursively(delay_ver, 	31);
		}
		else
		{
			SetLayerRecursively(delay_hor, 	31);
			SetLayerRecursively(delay_ver,	LevelGame.GetLevelNumber() < 3 ? 31 : (int)BUTTON_LAYER.BOMB);
		}
	}
	
	/// <summary>
	/// Does nothing unless the orientation changed since the last call. The layer swap decides
	/// which copy the camera and the raycast can reach.
	/// </summary>
	private void _SetOrientation()
	{
		if (_isCurrentOrientationHorisontal == RotateScreen4.isHorisontal)
			return;
		_isCurrentOrientationHorisontal = RotateScreen4.isHorisontal;
		if (_isCurrentOrientationHorisontal)
		{
			SetLayerRecursively(box_hor,		9);
			SetLayerRecursively(box_ver,		31);
			SetLayerRecursively(boxUp_hor,		8);
			SetLayerRecursively(boxUp_ver,		31);
			SetLayerRecursively(loading[0],		9);
			SetLayerRecursively(loading[1],		31);
			camera.fieldOfView = 41.5f;
		}
		else
		{
			SetLayerRecursively(box_hor,		31);
			SetLayerRecursively(box_ver,		9);
			SetLayerRecursively(boxUp_hor,		31);
			SetLayerRecursively(boxUp_ver,		8);
			SetLayerRecursively(loading[0],		31);
			SetLayerRecursively(loading[1],		9);
			// Portrait mode widens the vertical field of view so the horizontal view keeps the
			// 20.75 degree half-angle of landscape. For aspect 0.5625: tan(20.75°) ≈ 0.379,
			// divided by 0.5625 gives ≈ 0.674, atan gives ≈ 34°, so the field of view is ≈ 68°.
			float aspectI = camera.aspect;
			if (aspectI > 1)
				aspectI = 1 / aspectI; 
			camera.fieldOfView = 2 * Mathf.Atan(Mathf.Tan(20.75f * Mathf.Deg2Rad) / aspectI) * Mathf.Rad2Deg;
		}
		SetDelayVisibility();
		pauseAnim = pause.animation;
		endAnim = end.animation;
		endLooseAnim = endLoose.animation;
		helpAnim = help.animation;
		
		// Tells the tutorial the new orientation on every real change, so its hints can follow the
		// active copy.
		Tutorial.SetOrientation(_isCurrentOrientationHorisontal);
	}

	private static float _offset;
	public static float GetOffset() { return _offset; }
	/// <summary>
	/// Resets the statics so the next scene's instance starts clean and no stale references
	/// survive.
	/// </summary>
	public override void OnDestroy()
	{
		_canCameraUpdate = true;
		_gameMenu = null;
		_level = null;
	}

	/// <summary>
	/// The instance must be registered before the PlayAnim calls below, because other static
	/// members read _gameMenu.
	/// </summary>
	public override void Awake () 
	{
		const int animNumber = 7;
		
		_canCameraUpdate = true;
		_gameMenu = this;
		
		_level = FindObjectOfType(typeof(LevelGame)) as LevelGame;
		
		// Starting the ruler clip at speed 0 freezes it at its initial time until InitBombDelay
		// moves it.
		PlayAnim(_gameMenu.rule_hor.animation, animNumber, 0);
		PlayAnim(_gameMenu.rule_ver.animation, animNumber, 0);
		
		// The aspect is folded to at most 1, so landscape and portrait screens give the same
		// offset.
		float aspect = camera.aspect;
		if (aspect > 1)
			aspect = 1 / aspect; 
		
		// The quadratic changes sign near aspect 0.667. At 0.75 the offset is -(0.02 × -1.195) ≈
		// +0.024. At 0.5625 it is -(-0.025 × -1.334) ≈ -0.033. The boxes and the aerobomb button
		// shift by that amount.
		_offset = -(0.24f * aspect - 0.16f) * (0.74f * aspect - 1.75f);

		Vector3 boxHorPosition = box_hor.transform.position;
		boxHorPosition.x = boxHorPosition.x - _offset;
		box_hor.transform.position = boxHorPosition;
		Vector3 boxVerPosition = box_ver.transform.position;
		boxVerPosition.y = boxVerPosition.y + _offset;
		box_ver.transform.position = boxVerPosition;
		Vector3 aerobombPosition = aerobombButton.transform.position;
		aerobombPosition.x = -0.252f+_offset * 1.3f;
		aerobombButton.transform.position = aerobombPosition;
		
		continueText.active = false;
		
		Localization.SetTextMesh(loading[0].GetComponent(typeof(TextMesh)) as TextMesh, "ЗАГРУЗКА...");
		Localization.SetTextMesh(loading[1].GetComponent(typeof(TextMesh)) as TextMesh, "ЗАГРУЗКА...");
		
		HintCloudClass.RemoveAllInterface();
		HintCloudClass.RemoveAll();


		// On screens whose longer side exceeds 1000 px, each child of the portrait loading object
		// gets a y scale of 4.6.
		if (Mathf.Max(Screen.width, Screen.height) > 1000)
			foreach (Transform tr in loading[1].transform)
			{
				Vector3 scale = tr.localScale;
				scale.y = 4.6f;
				tr.localScale = scale;
			}
		
		_startPos = 0;
		SkipText.active = false;
		
		// If the aerobomb is unavailable, the button is destroyed. Later code tests aerobombButton
		// before using it, and a destroyed Unity object tests as false.
		if (!PlayerProgressDemolition.IsAerobombAvailable())
			Destroy(aerobombButton);
		else
			aerobombButton.active = false;
	}
	
	/// <summary>
	/// Returns null when no instance is registered, instead of throwing.
	/// </summary>
	public static Camera GetCamera()
	{
		return !_gameMenu ? null : _gameMenu.camera;
	}

	/// <summary>
	/// Hides every panel, then inverts the orientation flag. That makes _SetOrientation see a
	/// change and apply the layers and field of view once.
	/// </summary>
	public override void Start()
	{
		box_ver.SetActiveRecursively(false);
		box_hor.SetActiveRecursively(false);
		delay_ver.SetActiveRecursively(false);
		delay_hor.SetActiveRecursively(false);
		pause.SetActiveRecursively(false);

		end.SetActiveRecursively(false);
		endLoose.SetActiveRecursively(false);

		help.SetActiveRecursively(false);
		
		_isCurrentOrientationHorisontal = !RotateScreen4.isHorisontal;
		_SetOrientation();
	}
	
	/// <summary>
	/// Orientation and the forced quality level are checked every frame, before any input handling.
	/// </summary>
	public override void Update () 
	{
		_SetOrientation();
		
		if (!MainMenu.is3G)
		{
			if (QualitySettings.currentLevel != QualityLevel.Simple)
				QualitySettings.currentLevel = QualityLevel.Simple;			
		}
		else
		{
			if (QualitySettings.currentLevel != QualityLevel.Fastest)
				QualitySettings.currentLevel = QualityLevel.Fastest;			
		}
		
		_canCameraUpdate = true;
		// While a transition runs, or while the camera forbids menu clicks, only the ruler drag
		// and the camera are updated. Taps and Escape are ignored.
		if (_waiting || !CameraClass.CanClickMenuItem())
		{
			UpdateDelay();
			CameraClass.UpdateCam();
			return ;
		}
		
		// Escape acts as the closing button of the current layer. On the pause layer it closes
		// help if help is open, otherwise it resumes.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch (_layer) 
			{
			case (int)BUTTON_LAYER.DEFAULT: 		StartCoroutine(ClickButton("BUTTON_PAUSE")); 	break;
			case (int)BUTTON_LAYER.BOMB: 		StartCoroutine(ClickButton("BUTTON_OFF")); 		break;
			case (int)BUTTON_LAYER.PAUSE: 		
				if (help.active)
					StartCoroutine(ClickButton("BUTTON_CLOSE")); 		
				else
					StartCoroutine(ClickButton("BUTTON_RESUME")); 
				break;
			case (int)BUTTON_LAYER.END: 			StartCoroutine(ClickButton("BUTTON_MENU")); 	break;
			}
		}
		
		// A new press is looked for only when no ruler drag is active. During a drag, input goes
		// to UpdateDelay.
		if (_startPos == 0)
		{
			Vector2 mouse = IsClick();
			if (mouse == Vector2.zero)
			{
				CameraClass.UpdateCam();
				UpdateDelay();
				return ;
			}
			
			// While the tutorial waits for a tap, the tap is used up here: it blocks the camera
			// and presses no button.
			if (Tutorial.WaitForClick())
			{
				_canCameraUpdate = false;
			}
			else
			{
				RaycastHit hit;
				// The mask holds only the current button layer. The & 31 keeps the shift within
				// the 32 Unity layers.
				if (Physics.Raycast(camera.ScreenPointToRay(mouse), out hit, 100.0f, (1 << (_layer & 31))))
				{
					// A hit on RULE starts a drag only if the tutorial allows setting the order.
					// The start coordinate is taken along the ruler axis.
					if (hit.transform.name == "RULE")
					{
						if (Tutorial.CanSetOrder())
						{
							_startPos = _isCurrentOrientationHorisontal ? mouse.x : mouse.y;
							_canCameraUpdate = false;
						}
					}
					else
						if (hit.transform.gameObject)
						{
							StartCoroutine(ClickButton(hit.transform.gameObject));
							_canCameraUpdate = false;
						}
				}
			}
		}
		
		UpdateDelay();
		
		CameraClass.UpdateCam();
	}
	
	/// <summary>
	/// Turns finger movement into ruler time at 10 units per screen extent. In landscape with
	/// height 640, a 64 px move to the right lowers the time by 10 × 64 / 640 = 1. The result is
	/// clamped to [1, _maxDelay], or to 0 when _maxDelay ≤ 0.
	/// </summary>
	private void UpdateDelay()
	{
		if (_startPos == 0)
			return ;
		
		_canCameraUpdate = false;
		
		float newPos = _startPos;
		bool ended = false;
		
		if (!Tutorial.CanSetOrder())
		{
			Debug.Log("cant set order");
			return;
		}
		
		// Only the touch whose fingerId equals _fingerID moves the ruler. Its Ended or Canceled
		// phase finishes the drag and resets _fingerID to -1.
		int countTouches = Input.touchCount;
		for(int i = 0 ; i < countTouches ; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (_fingerID == touch.fingerId)
			{
				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					newPos = _isCurrentOrientationHorisontal ? touch.position.x : touch.position.y;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					ended = true;
					_fingerID = -1;
				}
			}
		}
		
		float newTime = _gameMenu.rule_hor.animation[AnimName[6]].time - 10 * (newPos - _startPos) / (_isCurrentOrientationHorisontal ? Screen.height : Screen.width);
		newTime = Mathf.Clamp(newTime,  _maxDelay <= 0 ? 0 : 1, _maxDelay);
		_gameMenu.rule_hor.animation[AnimName[6]].time = _gameMenu.rule_ver.animation[AnimName[6]].time = newTime;
		_startPos = newPos;
		
		// Snapping to an integer and committing the order happen in PressEnd, after the final
		// position is applied.
		if (ended)
			StartCoroutine(PressEnd(newTime));
	}
	
	/// <summary>
	/// Snaps the ruler to the nearest integer over 0.1 s. The speed is set to the gap divided by
	/// 0.1, so 2.3 gets speed -3 and reaches 2.0 when the wait ends. SetOrder receives the rounded
	/// value before the wait. The time is then set exactly, the clip is frozen again, and the drag
	/// is cleared.
	/// </summary>
	private IEnumerator PressEnd(float newTime)
	{
		const int animNumber = 7;

		float nearestTime = Mathf.Round(newTime);
		_gameMenu.rule_hor.animation[AnimName[6]].speed = _gameMenu.rule_ver.animation[AnimName[6]].speed = (nearestTime - newTime) / 0.1f;
		
		if (_maxDelay > 1)
			Sound.DelayBomb();
		_level.SetOrder((int)nearestTime);
		yield return new WaitForSeconds(0.1f);
		_gameMenu.rule_hor.animation[AnimName[6]].time = _gameMenu.rule_ver.animation[AnimName[6]].time = nearestTime;
		PlayAnim(_gameMenu.rule_hor.animation, animNumber, 0);
		PlayAnim(_gameMenu.rule_ver.animation, animNumber, 0);
		_startPos = 0;	
		Tutorial.CanSetOrder((int)nearestTime);
	}
	
	/// <summary>
	/// Applies tutorial gates by button name before the real handler runs. A button the tutorial
	/// disallows ends the coroutine with no sound, no animation and no action.
	/// </summary>
	protected override IEnumerator ClickButton(GameObject btn)
	{
		string name = btn.name;
		if (_lastScore <= 0)
			if (name == "BUTTON_FACEBOOK" || name == "BUTTON_TWITTER")
				yield break;
		if (name == "BUTTON_FACEBOOK" || name == "BUTTON_TWITTER")
			yield break;
		if (name == "BUTTON_BOOM" && !Tutorial.CanExplode())
			yield break;
		if (name == "BUTTON_VIEW" && !Tutorial.CanShowHeightPlane())
			yield break;
		if (name == "BUTTON_CLEAR" && !Tutorial.CanClear())
			yield break;
		if (name == "BUTTON_HELP"  && !Tutorial.CanHelp(-1))
			yield break;
		if (name == "BUTTON_HELP_1"  && !Tutorial.CanHelp(1))
			yield break;
		if (name == "BUTTON_HELP_2"  && !Tutorial.CanHelp(2))
			yield break;
		if (name == "BUTTON_HELP_3"  && !Tutorial.CanHelp(3))
			yield break;
		if (name == "BUTTON_CLOSE" && !Tutorial.CanHelp(0))
			yield break;
		yield return StartCoroutine(ClickButton(name, btn));
	}

	/// <summary>
	/// Acts as a press of BUTTON_ON with no button object, so neither the press nor the switch
	/// animation plays.
	/// </summary>
	public static void DoubleClick() { _gameMenu.StartCoroutine(_gameMenu.ClickButton("BUTTON_ON")); }	

	protected override IEnumerator ClickButton(string name)
	{
		yield return StartCoroutine(ClickButton(name, null));
	}

	/// <summary>
	/// A failed aerobomb request returns the menu to DEFAULT and shows the tutorial again. A
	/// successful one clears the placed bombs and starts the level's aerobomb explosion.
	/// </summary>
	protected override IEnumerator _UseAeroBombCallBack(bool result)
	{
		Debug.Log("UseAeroBombCallBack "+result);
		if (!result)
		{
			yield return StartCoroutine(_SetMode(MENU_MODE.DEFAULT));
			Tutorial.HideUnhide(true);
		}
		else
		{
			_level.RemoveAllBombs();
			_level.StartCoroutine(_level.ExplodeAeroBombLevel());
			_waitingForEnd		= true;
		}
	}

	private void UseAeroBombCallBack(bool result)
	{
		_gameMenu.StartCoroutine(_gameMenu._UseAeroBombCallBack(result));
	}

	/// <summary>
	/// Half of the press animation plays before the action. The _waiting guard is checked only
	/// after the sound, so a rejected click still animates and sounds. The action is chosen first
	/// by _layer, then by name.
	/// </summary>
	protected override IEnumerator ClickButton(string name, GameObject btn)
	{
		Animation anim = null;
		if (btn)
			anim = btn.animation;
			
		if (anim)
			yield return new WaitForSeconds(PlayAnim(anim, 4, 1) * 0.5f);

		if (SoundMusic.IsOnSound() && btn && btn.audio) 
			btn.audio.Play();
			
		if (_waiting)
			yield break;
		
		_waiting = true;
		
		switch (_layer) 
		{
		case (int)BUTTON_LAYER.DEFAULT:
			switch (name)
			{
			// EXPLODE leaves _layer at 0, so PAUSE is set again afterwards. Until the asynchronous
			// aerobomb callback arrives, raycasts and Escape then target the pause layer.
			case "AERO_BOMB" :
				CameraClass.SetTarget(null);
				_gameMenu._layer = (int)BUTTON_LAYER.PAUSE;
				yield return StartCoroutine(_SetMode(MENU_MODE.EXPLODE));
				_gameMenu._layer = (int)BUTTON_LAYER.PAUSE;
				Tutorial.HideUnhide(false);
				PlayerProgressDemolition.UseAerobomb(UseAeroBombCallBack);
				break ;
			case "BUTTON_PAUSE":
				Tutorial.HideUnhide(false);
				yield return StartCoroutine(_SetMode(MENU_MODE.PAUSE));
				break ;
			case "BUTTON_HELP":
				// Like AERO_BOMB, the layer is set to PAUSE before and after the box hides, so the
				// help panel's buttons receive input.
				_layer = (int)BUTTON_LAYER.PAUSE;
				yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideBox(false));
				yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideHelp(true));
				_layer = (int)BUTTON_LAYER.PAUSE;
				break ;
			case "BUTTON_VIEW":
				_level.StartCoroutine(_level.ShowHeightPlanes());
				break ;
			case "BUTTON_CLEAR":
				_level.RemoveAllBombs();
				break ;
			case "BUTTON_BOOM":
				CameraClass.SetTarget(null);
				_level.ExplodeLevel();
				_waitingForEnd = true;
				yield return StartCoroutine(_SetMode(MENU_MODE.EXPLODE));
				break ;
			}
			break;
		case (int)BUTTON_LAYER.BOMB:
			switch (name)
			{
			// With a button object, the switch animation (number 5, "switcher_on") plays on its
			// parent after the bomb is confirmed.
			case "BUTTON_ON":
				_level.ConfirmSetupBomb();
				if (btn)
				{
					anim = btn.transform.parent.animation;
					yield return new WaitForSeconds(PlayAnim(anim, 5, 1) * 0.5f);
				}
				break ;
			// Only if the tutorial lets the box close: resets the bomb type and ruler to 0, clears
			// the beam selection, plays the switch-off animation and closes the box through VIEW.
			case "BUTTON_OFF":
				if (Tutorial.CanCloseBox(false))
				{					
					GlowBomb(_level.SetChangeBomb(BOMB_TYPE.DEFAULT));
					InitBombDelay(0, 0);
					_level.DeselectBeam();
					if (btn)
					{
						anim = btn.transform.parent.animation;
						yield return new WaitForSeconds(PlayAnim(anim, 6, 1) * 0.5f);
					}
					
					yield return StartCoroutine(_SetMode(MENU_MODE.VIEW));
				}
				break ;
			// Each BOMB_n button asks the level to change the bomb and lights whatever type it
			// returns, which is not always the requested one.
			case "BOMB_1":
				if (Tutorial.CanSetChangeBomb(BOMB_TYPE.NORMAL))
					GlowBomb(_level.SetChangeBomb(BOMB_TYPE.NORMAL));
				break ;
			case "BOMB_2":
				if (Tutorial.CanSetChangeBomb(BOMB_TYPE.DOUBLE))
					GlowBomb(_level.SetChangeBomb(BOMB_TYPE.DOUBLE));
				break ;
			case "BOMB_3":
				if (Tutorial.CanSetChangeBomb(BOMB_TYPE.SPECIAL))
					GlowBomb(_level.SetChangeBomb(BOMB_TYPE.SPECIAL));
				break ;
			case "BOMB_4":
				if (Tutorial.CanSetChangeBomb(BOMB_TYPE.VACUUM))
					GlowBomb(_level.SetChangeBomb(BOMB_TYPE.VACUUM));
				break ;
			}
			break;

		case (int)BUTTON_LAYER.PAUSE:
			switch (name)
			{
			case "BUTTON_RESUME":
				yield return StartCoroutine(_SetMode(MENU_MODE.RESTORE));
				Tutorial.HideUnhide(true);
				break ;
			case "BUTTON_MENU":
				yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_PAUSE));
				GoToMainMenu();
				break ;
			case "BUTTON_LEVEL":
				yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_PAUSE));
				// A location holds 20 levels, so level 45 opens location 2.
				LevelSelect.SetLocation(LevelSelect.GetLevel() / 20);
				MainMenu.openLevelSelect = true;
				GoToMainMenu();
				break ;
			case "BUTTON_CLOSE":
					yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideHelp(false));
					yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideBox(true));
				_layer = (int)BUTTON_LAYER.DEFAULT;
				break ;
			// Each help tab shows its own button in the selected mesh, shows the other two normal,
			// and puts its page on the info panel.
			case "BUTTON_HELP_1":
				buttonHelp[0].mesh = buttonHelpMeshes[1];
				buttonHelp[1].mesh = buttonHelpMeshes[2];
				buttonHelp[2].mesh = buttonHelpMeshes[4];
				infoHelp.mesh = infoHelpMeshes[0];
				break ;
			case "BUTTON_HELP_2":
				buttonHelp[0].mesh = buttonHelpMeshes[0];
				buttonHelp[1].mesh = buttonHelpMeshes[3];
				buttonHelp[2].mesh = buttonHelpMeshes[4];
				infoHelp.mesh = infoHelpMeshes[1];
				break ;
			case "BUTTON_HELP_3":
				buttonHelp[0].mesh = buttonHelpMeshes[0];
				buttonHelp[1].mesh = buttonHelpMeshes[2];
				buttonHelp[2].mesh = buttonHelpMeshes[5];
				infoHelp.mesh = infoHelpMeshes[2];
				break ;
			}
			break;
			
		case (int)BUTTON_LAYER.END:
			switch (name)
			{
			case "BUTTON_MENU":
				if (end.active)
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END));
				else
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END_LOOSE));
				GoToMainMenu();
				break ;
			case "BUTTON_NEXT":
				yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END));
				// Goes back to level select after the last level of a 20-level location, for
				// example level 19 or 39. It also does so at level 14 in the demo, or at level
				// (LOCATION_COUNT-1)*20+9 in the full game. Because && binds tighter than ||, each
				// level test pairs only with its own demo flag.
				if (MainMenu.showCup)
					GoToMainMenu();
				else if ((LevelSelect.GetLevel() + 1) % 20 == 0 ||
					(LevelSelect.GetLevel() == 14 && CONST.IS_DEMO || LevelSelect.GetLevel() == (PlayerProgressDemolition.LOCATION_COUNT-1)*20+10-1 && !CONST.IS_DEMO))
				{
					MainMenu.openLevelSelect = true;
					GoToMainMenu();
				}
				else
					_level.NextLevel();
				break ;
			// In the demo, level 14 skips straight to level select. Otherwise the skip follows the
			// same routing as BUTTON_NEXT if progress allows it, or shows a red limit message and
			// plays a sound.
			case "BUTTON_SKIP":
				if (CONST.IS_DEMO && LevelSelect.GetLevel() == 14)
				{
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END_LOOSE));
					MainMenu.openLevelSelect = true;
					GoToMainMenu();
				}
				else if (PlayerProgressDemolition.CanSkipLevel(LevelSelect.GetLevel()))
				{
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END_LOOSE));
					if (MainMenu.showCup)
						GoToMainMenu();
					else if ((LevelSelect.GetLevel() + 1) % 20 == 0 || 
						LevelSelect.GetLevel() == (PlayerProgressDemolition.LOCATION_COUNT-1)*20+10-1)
					{
						MainMenu.openLevelSelect = true;
						GoToMainMenu();
					}
					else
						_level.NextLevel();
				}
				else
				{
					SkipText.active = true;
					Localization.SetTextMesh(SkipText.GetComponent(typeof(TextMesh)) as TextMesh, "At most 2 incomplete levels allowed",
																				"Можно_пропустить_только_2_уровня");
					SkipText.renderer.material.color = Color.red;
					Sound.SetBomb(false);
				}
				break ;
			// Hides the loss panel and reopens it through END_LOOSE. The player gets up to 3 s, or
			// until a double tap, to look at the scene.
			case "BUTTON_EYE":
				yield return StartCoroutine(ShowHideEndLoose(false));
				yield return StartCoroutine(_SetMode(MENU_MODE.END_LOOSE));
				break ;
			// Clears the skip message and closes whichever end panel is active before the level
			// restarts and the box returns.
			case "BUTTON_RESTART":
				SkipText.active = false;
				if (end.active)
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END));
				else
					yield return StartCoroutine(_SetMode(MENU_MODE.CLOSE_END_LOOSE));
				_level.RetryLevel();
				yield return StartCoroutine(_SetMode(MENU_MODE.DEFAULT));
				break ;
			// Social posts are sent only when _lastScore is positive. The score is padded to eight
			// digits.
			case "BUTTON_FACEBOOK":
				PlayerProgressDemolition.FacebookAchievement(); 
				if (_lastScore > 0)
					SocialIntegrationBinding.FaceBookWallPost("I just scored " + _lastScore.ToString("00000000") +
															" in #DemolitionMaster3D!!! Beat that! http://bratalin.org/dm3d");
				break;
			case "BUTTON_TWITTER":
				PlayerProgressDemolition.TwitterAchievement(); 
				if (_lastScore > 0)
					SocialIntegrationBinding.TwitterWallPost("I just scored " + _lastScore.ToString("00000000") +
															" in #DemolitionMaster3D!!! Beat that! http://bratalin.org/dm3d");
				break;
			}
			break;
		}
		
		_waiting = false;
	}
	
	/// <summary>
	/// Shows both loading copies and deactivates the camera controller.
	/// </summary>
	public static  void Loading()
	{
		_gameMenu.loading[0].SetActiveRecursively(true);
		_gameMenu.loading[1].SetActiveRecursively(true);
		CameraClass.Deactivate();
	}
	
	/// <summary>
	/// Callers run this after the closing transition. Bombs are removed before scene "01_main"
	/// loads.
	/// </summary>
	public static  void GoToMainMenu()
	{
		Loading();
		_level.RemoveAllBombs();
		Application.LoadLevel("01_main");
	}
	
	public static  bool IsPause() 
	{
		return _gameMenu._layer == (int)BUTTON_LAYER.PAUSE;
	}
	
	/// <summary>
	/// Lights glow i when the type's integer value is i + 1. A value outside 1 to 4 lights none.
	/// </summary>
	private void _GlowBomb(BOMB_TYPE type)
	{
		for (int i = 0; i < 4; i++)
		{
			bombGlows_hor[i].active = ((int)type == i + 1);
			bombGlows_ver[i].active = ((int)type == i + 1);
		}
		_oldBombType = type;
	}
	
	/// <summary>
	/// _waiting stays true for the whole transition. Each case sets _layer only after its
	/// animation, so clicks cannot reach the next layer's buttons too early.
	/// </summary>
	private IEnumerator _SetMode(MENU_MODE mode)
	{
		_waiting = true;
		
		switch(mode)
		{
		case MENU_MODE.DEFAULT:
			loading[0].SetActiveRecursively(false);
			loading[1].SetActiveRecursively(false);
			// The level number is read before the box animation and then passed to Tutorial.Reset.
			int levelNumber = LevelSelect.GetLevel();
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideBox(true));
			_layer = (int)BUTTON_LAYER.DEFAULT;
			Tutorial.Reset(levelNumber);
			SetDelayVisibility();
			break;

		case MENU_MODE.SETUP:
			yield return _gameMenu.StartCoroutine(_gameMenu.OpenCloseBox(true));
			_layer = (int)BUTTON_LAYER.BOMB;
			break;
		
		case MENU_MODE.VIEW:
			CameraClass.SetTarget(null);
			yield return _gameMenu.StartCoroutine(_gameMenu.OpenCloseBox(false));
			_layer = (int)BUTTON_LAYER.DEFAULT;
			break;

		case MENU_MODE.PAUSE:
			_layer = (int)BUTTON_LAYER.PAUSE;
			// The box hides in parallel. Only the pause panel's animation is awaited.
			StartCoroutine(_gameMenu.ShowHideBox(false));
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHidePause(true));
			_layer = (int)BUTTON_LAYER.PAUSE;
			break;

		case MENU_MODE.CLOSE_PAUSE:
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHidePause(false));
			_layer = 0;
			break;

		case MENU_MODE.RESTORE:
			// The pause hide is started without waiting. After a fixed 0.5 s the box shows and
			// input returns to the DEFAULT layer.
			StartCoroutine(_gameMenu.ShowHidePause(false));
			yield return new WaitForSeconds(0.5f);					
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideBox(true));
			_layer = (int)BUTTON_LAYER.DEFAULT;
			break;

		case MENU_MODE.EXPLODE:
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideBox(false));
			_layer = 0;
			break;

		case MENU_MODE.END:
			// The end panel appears after a double tap or 3 s, whichever comes first.
			yield return StartCoroutine(WaitForDoubleClick(3));
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideEnd(true));
			_layer = (int)BUTTON_LAYER.END;
			break;
		
		case MENU_MODE.END_LOOSE:
			yield return StartCoroutine(WaitForDoubleClick(3));
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideEndLoose(true));
			_layer = (int)BUTTON_LAYER.END;
			break;
			
		case MENU_MODE.CLOSE_END:
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideEnd(false));
			_layer = 0;
			break;

		case MENU_MODE.CLOSE_END_LOOSE:
			yield return _gameMenu.StartCoroutine(_gameMenu.ShowHideEndLoose(false));
			_layer = 0;
			break;
		}
		_waiting = false;
	}
	
	/// <summary>
	/// Shows the continue hint and polls the touches at each frame's end. The loop ends when
	/// Time.fixedTime passes the limit, or when a touch reports more than one tap, since that also
	/// zeroes time.
	/// </summary>
	public override IEnumerator WaitForDoubleClick(float time)
	{
		continueText.active = true;
		float startTime = Time.fixedTime;
		bool wasDoubleClick = false;
		while (!wasDoubleClick && Time.fixedTime - startTime < time)
		{
			int count = Input.touchCount;
			for(int i = 0 ; i < count ; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.tapCount > 1)
				{
					wasDoubleClick = true;
					time = 0;
				}
			}
			yield return new WaitForEndOfFrame();	
		}
		continueText.active = false;
	}
	
	/// <summary>
	/// Turns the 1-based number into an AnimName index. The returned value is used by callers as
	/// the wait duration.
	/// </summary>
	private static float PlayAnim(Animation anim, int number, float speed)
	{
		string name = AnimName[--number];
		return Base3dMenu.PlayAnim(anim, name, speed);
	}
	
	/// <summary>
	/// Both copies are activated so either orientation animates. Clip 2 plays forward to show and
	/// at speed -1 to hide, and the copies are deactivated after hiding. On show, the aerobomb
	/// button appears only from level 8 on.
	/// </summary>
	private	IEnumerator ShowHideBox(bool show)
	{
		if (!show && aerobombButton)
			aerobombButton.active = false;
		if (show)
			Sound.BombBox(show);
		
		box_hor.SetActiveRecursively(true);
		box_ver.SetActiveRecursively(true);
		PlayAnim(box_hor.animation, 2, (!show) ? -1 : 1);
		float time = PlayAnim(box_ver.animation, 2, (!show) ? -1 : 1);
		yield return new WaitForSeconds(time);
		if (!show)
		{
			box_ver.SetActiveRecursively(false);
			box_hor.SetActiveRecursively(false);
		}
		if (show && aerobombButton)
			aerobombButton.active = LevelSelect.GetLevel() >= 8;
	}
	
	/// <summary>
	/// Opens or closes the box and delay panels with clip 3. On close, the remembered bomb glow is
	/// reapplied, the delay panels are deactivated and the aerobomb button returns from level 8 on.
	/// </summary>
	private	IEnumerator OpenCloseBox(bool open)
	{
		if (open && aerobombButton)
			aerobombButton.active = false;
		Sound.BombBox(open);
		
		box_hor.SetActiveRecursively(true);
		box_ver.SetActiveRecursively(true);
		if (!open)
			GlowBomb(_oldBombType);
		delay_hor.SetActiveRecursively(true);
		delay_ver.SetActiveRecursively(true);
		PlayAnim(delay_hor.animation, 3, (!open) ? -1 : 1);
		PlayAnim(delay_ver.animation, 3, (!open) ? -1 : 1);
		PlayAnim(box_hor.animation, 3, (!open) ? -1 : 1);
		float time = PlayAnim(box_ver.animation, 3, (!open) ? -1 : 1);
		yield return new WaitForSeconds(time);
		if (!open)
		{
			delay_hor.SetActiveRecursively(false);
			delay_ver.SetActiveRecursively(false);
		}
		if (!open && aerobombButton)
			aerobombButton.active = LevelSelect.GetLevel() >= 8;
	}
	
	/// <summary>
	/// The menu sound plays only on hide. The panel stays active after a show and is deactivated
	/// after a hide.
	/// </summary>
	private	IEnumerator ShowHidePause(bool show)
	{
		if (!show)
			Sound.Menu(show);
		pause.SetActiveRecursively(true);
		yield return new WaitForSeconds(PlayAnim(pauseAnim, 1, (!show) ? -1 : 1));
		if (!show)
			pause.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Closing deactivates both end panels, so BUTTON_MENU and BUTTON_RESTART leave neither
	/// visible.
	/// </summary>
	private	IEnumerator ShowHideEnd(bool show)
	{
		Sound.Menu(show);
		end.SetActiveRecursively(true);
		yield return new WaitForSeconds(PlayAnim(endAnim, 1, (!show) ? -1 : 1));
		if (!show)
		{
			end.SetActiveRecursively(false);
			endLoose.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Uses the "loose_1" clip by name instead of an AnimName index. Closing deactivates both end
	/// panels.
	/// </summary>
	private	IEnumerator ShowHideEndLoose(bool show)
	{
		Sound.Menu(show);
		endLoose.SetActiveRecursively(true);
		yield return new WaitForSeconds(Base3dMenu.PlayAnim(endLooseAnim, "loose_1", (!show) ? -1 : 1));
		if (!show)
		{
			end.SetActiveRecursively(false);
			endLoose.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Plays clip "01" forward or backward and deactivates the help panel only after hiding.
	/// </summary>
	private	IEnumerator ShowHideHelp(bool show)
	{
		Sound.Menu(show);
		help.SetActiveRecursively(true);
		yield return new WaitForSeconds(Base3dMenu.PlayAnim(helpAnim, "01", (!show) ? -1 : 1));
		if (!show)
			help.SetActiveRecursively(false);
	}
	/// <summary>
	/// An empty override.
	/// </summary>
	public override void Main () {}
}
