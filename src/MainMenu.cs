/*
 * Drives a 3D main menu in which clicks are raycast against the physics layer of the current view,
 * and each button moves the camera with an animation before the next view takes input. Update
 * gathers input, and ClickButton runs as a coroutine that switches on the current layer and the
 * name of the hit object. The shared _waiting flag blocks input until each transition ends. Static
 * methods reach the live menu through _this, so other screens such as LevelSelect can hide it,
 * bring it back, or refresh its cups and player name. Static flags set before the scene loads tell
 * Start whether to open with the congratulations, the cup reveal or level select.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class MainMenu : Base3dMenu
{
 [HideInInspector]
 public Camera cam;
 Animation camAnim;

 [HideInInspector]
 public GameObject rule;
 Animation ruleAnim;

 [HideInInspector]
 public TextMesh score;

 [HideInInspector]
 public GameObject scoreLabel;

 bool ruleOpenFlag;

 [HideInInspector]
 public AudioSource ruleSound;
 [HideInInspector]
 public AudioClip[] ruleSounds;

 [HideInInspector]
 public TextMesh playerName;
 [HideInInspector]
 public Renderer playerNameCursor;
 /// <summary>
 /// Set in Awake and cleared in OnDestroy; the static entry points use it to reach the running
 /// menu.
 /// </summary>
 static MainMenu _this;

 [HideInInspector]
 public MeshFilter sound;
 [HideInInspector]
 public Mesh[] soundMeshes;

 [HideInInspector]
 public MeshFilter music;
 [HideInInspector]
 public Mesh[] musicMeshes;

 public GameObject[] iPhoneInclude;
 public GameObject[] iPhoneExclude;

 public Material glowMat;

 public GameObject[] cups;
 [HideInInspector]
 public GameObject cupFX;
 [HideInInspector]
 public Material[] cupMaterial;

 [HideInInspector]
 public GameObject congratulation;
 [HideInInspector]
 public TextMesh[] congratulationText;
 /// <summary>
 /// Set by code outside this menu before it loads and read once in Start; Start resets showCup and
 /// openLevelSelect, while showCongratulations stays true until the player leaves the cups view.
 /// </summary>
 public static bool
  showCongratulations,
  showCup,
  openLevelSelect;

 /// <summary>
 /// Non-null only while the name keyboard is open; Update then feeds its text into the name instead
 /// of handling clicks.
 /// </summary>
 iPhoneKeyboard _keyboard;

 public static bool is3G, is4G = true/* подключение доп графики 4G */;
 /// <summary>
 /// Update skips its first 10 frames before reading any input.
 /// </summary>
 int _updateCounter = 10;
 public Material exitMat;
 public override void  Awake()
 {
  _this = this;
  camAnim = cam.animation;
  ruleAnim = rule.animation;

  // _layer doubles as the physics layer index that Update raycasts against, so only the buttons of
  // the current view can be hit.
  _layer = (int)BUTTON_LAYER.VIEW;

  SoundMusic.PlayMenuMusic ();
  SetMusic (SoundMusic.IsOnMusic ());
  SetSound (SoundMusic.IsOnSound ());

  // Forces the glow tint to full alpha, keeping its other colour channels.
  var c = glowMat.GetColor ("_TintColor");
  c.a = 1;
  glowMat.SetColor ("_TintColor", c);

  Destroy (iPhoneInclude [0]);

  score.gameObject.SetActiveRecursively (false);

  is3G = false;
  is4G = false;
  CONST.NO_WOOD_BURN = is3G;
 }

 public override void  OnDestroy()
 {
  _this = null;
 }

 void  SetupCongratulation()
 {
  var cupCount = _SetCups ();

  if (CONST.DONT_SHOW_CONGRATULATION)
   congratulation.SetActiveRecursively (false);
  else if (!PlayerProgressDemolition.IsLastLevelPass ())
   congratulation.SetActiveRecursively (false);
  else
  {
   var passCount = PlayerProgressDemolition.GetPassCount (0) + PlayerProgressDemolition.GetPassCount (1) + PlayerProgressDemolition.GetPassCount (2);
   var starCount = PlayerProgressDemolition.GetLocationStarCount (0) + PlayerProgressDemolition.GetLocationStarCount (1) + PlayerProgressDemolition.GetLocationStarCount (2);
   if (Localization.IsRussian ())
   {
    congratulationText [1].text = "Уважаемый " + PlayerProgressDemolition.GetPlayerName () + "\nПОЗДРАВЛЯЕМ ВАС!";
    congratulationText [0].text =
     "Уровней пройдено: " + passCount +
     "/60\nКубков получено:     " + cupCount +
     "/3\nЗвезд получено:        " + starCount +
     "/180";
   }
   else
   {
    congratulationText [1].text = "Dear " + PlayerProgressDemolition.GetPlayerName () + "\nCongratulations!";
    congratulationText [0].text =
     "Levels passed: " + passCount +
     "/60\nCups obtained: " + cupCount +
     "/3\nStars obtained: " + starCount +
     "/180";

   }
  }
 }

 public override void  Start()
 {
  var offset = exitMat.mainTextureOffset;
  offset.y = 0;
  exitMat.mainTextureOffset = offset;
  SetPlayerName (PlayerProgressDemolition.GetPlayerName ());

  HelpAnim.SetCanShow (true);

  SetupCongratulation ();
  // When the congratulations are shown, the cup reveal is cancelled, so at most one of the two
  // intro moves plays.
  if (!CONST.DONT_SHOW_CONGRATULATION && showCongratulations)
  {   
   HelpAnim.SetCanShow (false);
   StartCoroutine (ShowCongratulations ());
   showCup = false;
  }

  if (showCup)
  {
   HelpAnim.SetCanShow (false);
   StartCoroutine (ShowCup ());
  }

  if (openLevelSelect)
   OpenLevelSelect ();

  showCup = false;
  openLevelSelect = false;
 }

 public static  void  SetCups()
 {
  if (!_this)
   return;
  _this._SetCups ();
 }

 /// <summary>
 /// Shows one cup per location except the last, and returns how many are earned. Achievement 7+i
 /// gives material 2; failing that, achievement 13+i gives material 1 at 45 or more stars, else
 /// material 0; with neither, the cup is hidden. Example: with LOCATION_COUNT 4 there are three
 /// cups, and if one location has neither achievement the result is 2.
 /// </summary>
 int _SetCups()
 {
  int res = PlayerProgressDemolition.LOCATION_COUNT - 1;
  for (int i = 0; i < PlayerProgressDemolition.LOCATION_COUNT - 1; i++)
  {   
   cups [i].renderer.enabled = true;
   if (PlayerProgress.IsUnlockAchievement (7 + i))
    cups [i].renderer.material = cupMaterial [2];
   else if (PlayerProgress.IsUnlockAchievement (13 + i))
    if (PlayerProgressDemolition.GetLocationStarCount (i) >= 45)
     cups [i].renderer.material = cupMaterial [1];
    else
     cups [i].renderer.material = cupMaterial [0];
   else
   {
    cups [i].renderer.enabled = false;
    res--;
   }
  }
  return res;
 }

 public override void  SetMusic(bool isOn)
 {
  music.mesh = musicMeshes [isOn ? 0 : 1];  
 }

 public override void  SetSound(bool isOn)
 {
  sound.mesh = soundMeshes [isOn ? 0 : 1];  
 }

 /// <summary>
 /// Does nothing when the text is unchanged or no menu exists, so Update can call it every frame.
 /// It shrinks the width so the text spans about 0.39 units, capped at 0.019, and scales the height
 /// to match. Example: scale x 0.019 and width 0.6 give x = 0.019*0.39/0.6 ≈ 0.01235, and y =
 /// 0.01235/0.019*0.028 ≈ 0.0182.
 /// </summary>
 public static  void  SetPlayerName(string value)
 {
  if (_this && _this.playerName.text != value)
  {
   _this.playerName.text = value;
   float x = Mathf.Min (0.019f, _this.playerName.transform.localScale.x * 0.39f / _this.playerName.renderer.bounds.size.x);
   _this.playerName.transform.localScale = new Vector3 (x, _this.playerName.transform.localScale.y, _this.playerName.transform.localScale.z);

   float y = (x / 0.019f) * 0.028f;
   _this.playerName.transform.localScale = new Vector3 (_this.playerName.transform.localScale.x, y, _this.playerName.transform.localScale.z);
   PlayerProgressDemolition.SetPlayerName (value);
  }
 }

 public override void  Update()
 {
  if (QualitySettings.currentLevel != QualityLevel.Good)
   QualitySettings.currentLevel = QualityLevel.Good;

  if (_updateCounter > 0)
  {
   _updateCounter--;
   return;
  }
  if (_waiting)
   return;

  // While the keyboard is open, the cursor shows for the second half of each second of fixed time.
  if (_keyboard != null && Time.fixedTime % 1.0f > 0.5f)
   playerNameCursor.enabled = true;
  else
   playerNameCursor.enabled = false;

  if (_keyboard != null)
  {
   // Trims the typed text to CONST.maxNameLength before it reaches the name mesh and saved
   // progress.
   if (_keyboard.text.Length > CONST.maxNameLength)
    _keyboard.text = _keyboard.text.Substring (0, CONST.maxNameLength);

   SetPlayerName (_keyboard.text);

   if (_keyboard.done || !_keyboard.active)
   {
    // An empty name is replaced with the default before the camera returns.
    if (_keyboard.text.Length <= 0)
     SetPlayerName (PlayerProgressDemolition.DEFAULT_NAME);

    StartCoroutine (_FromName ());
    _keyboard = null;
   }
  }
  else if (Input.GetKeyDown (KeyCode.Escape) && _layer == (int)BUTTON_LAYER.VIEW)
  {
   StartCoroutine (PreExit ());
  }
  else
  {
   // A zero vector means no click this frame.
   Vector2 cpos = IsClick ();
   if (cpos == Vector2.zero)
    return;

   RaycastHit hit = new RaycastHit ();

   Ray ray = cam.ScreenPointToRay (cpos);

   if (Physics.Raycast (ray, out hit, 100, 1 << _layer))
    StartCoroutine (ClickButton (hit.transform.gameObject));
   else
    StartCoroutine (ClickButton ((GameObject)null));

  }                                                                                                       
 }

 /// <summary>
 /// Handles both Escape and the EXIT button. It shifts the exit material's texture offset to 0.5
 /// and moves input to the LAPTOP layer, whose YES button quits. The back action in that layer
 /// restores offset 0.
 /// </summary>
 IEnumerator  PreExit()
 {
  _waiting = true;
  HelpAnim.SetCanShow (false);
  yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_exit"));
  var offset = exitMat.mainTextureOffset;
  exitMat.mainTextureOffset = new Vector2 (offset.x, 0.5f);
  _layer = (int)BUTTON_LAYER.LAPTOP;
  _waiting = false;
 }

 protected override  IEnumerator  ClickButton(GameObject btn)
 {
  // Stays true for the whole coroutine, so Update ignores input until the chosen transition
  // finishes.
  _waiting = true;

  var name = string.Empty;
  if (btn)
   name = btn.name;
  switch (_layer)
  {
  case (int)BUTTON_LAYER.VIEW:
   switch (name)
   {
   case "CUPS":
    HelpAnim.SetCanShow (false);
    yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_cup"));
    _layer = (int)BUTTON_LAYER.CUPS;
    break;

   case "LAPTOP":
    HelpAnim.SetCanShow (false);
    yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_computer"));
    _layer = (int)BUTTON_LAYER.LAPTOP;
    OpenLocationSelect ();
    break;

   case "RULE":      
    HelpAnim.Reset ();

    // The visible score marks the rule panel as open, so this button toggles it. The sound clip
    // and the direction of the rule animation follow the new state.
    if (score.gameObject.active)
    {
     score.gameObject.SetActiveRecursively (false);
     if (SoundMusic.IsOnSound ())
     {
      ruleSound.clip = ruleSounds [1];
      ruleSound.Play ();
     }
     yield return new WaitForSeconds (CrossFadeAnim (ruleAnim, "rule", -1));
     ruleOpenFlag = false;
    }
    else
    {
     if (SoundMusic.IsOnSound ())
     {
      ruleSound.clip = ruleSounds [0];
      ruleSound.Play ();
     }
     
     yield return new WaitForSeconds (CrossFadeAnim (ruleAnim, "rule"));
     ruleOpenFlag = true;
     var ts = PlayerProgress.GetTotalScore ();
     Localization.SetTextMesh (score, "Score:\n" + ts.ToString ("0000000"), "Очки:\n" + ts.ToString ("0000000"));
     // Maps the total score to 0..1 in two linear halves, with HALF_MAX_SCORE at 0.5 and MAX_SCORE
     // at 1, capped at 1. Example: with HALF 500000 and MAX 1000000, a total of 750000 gives k =
     // 0.75, and the label's y becomes 25*0.75-24 = -5.25. It runs from -24 at k=0 to 1 at k=1.
     var k = Mathf.Min (1, ts >= PlayerProgressDemolition.HALF_MAX_SCORE ? 0.5f + 0.5f * (ts - PlayerProgressDemolition.HALF_MAX_SCORE) / (PlayerProgressDemolition.MAX_SCORE - PlayerProgressDemolition.HALF_MAX_SCORE) : 0.5f * ts / PlayerProgressDemolition.HALF_MAX_SCORE);
     Debug.Log ("k=" + k);

     var position = scoreLabel.transform.localPosition;
     scoreLabel.transform.localPosition = new Vector3 (position.x, 25.0f * k - 24.0f, position.z);
     score.gameObject.SetActiveRecursively (true);
    }
    break;

   case "NAME":
    HelpAnim.SetCanShow (false);
    yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_name"));
    // The raw layer value 3 stays in place while the keyboard is open, since Update does not
    // raycast then. _FromName restores VIEW.
    _layer = 3;

    _keyboard = iPhoneKeyboard.Open (playerName.text);

    break;

   case "START":
    HelpAnim.SetCanShow (false);
    gameObject.SetActiveRecursively (false);
    LevelSelect.LoadGame ();
    break;

   case "OPENFEINT":
    HelpAnim.Reset ();
    PlayerProgressDemolition.OpenDashboard ();
    break;

   case "MUSIC":
    HelpAnim.Reset ();
    SoundMusic.ToggleMusic ();
    SetMusic (SoundMusic.IsOnMusic ());
    break;

   case "SOUND":
    HelpAnim.Reset ();
    SoundMusic.ToggleSound ();
    SetSound (SoundMusic.IsOnSound ());
    break;

   case "EXIT":
    yield return StartCoroutine (PreExit ());
    break;

   case "ABOUT":
    HelpAnim.SetCanShow (false);
    yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_info"));
    _layer = (int)BUTTON_LAYER.ABOUT;
    break;
   }         
   break;

  case (int)BUTTON_LAYER.LAPTOP:
   switch (name)
   {
   // The empty name is the back action. Each back branch replays the clip that brought the camera
   // here with a -1 argument and then returns to the VIEW layer and the idle clip.
   case "":
    HelpAnim.SetCanShow (true);
    var offset = exitMat.mainTextureOffset;
    exitMat.mainTextureOffset = new Vector2 (offset.x, 0.0f);
    yield return new WaitForSeconds (CrossFadeAnim (camAnim, "camera_to_exit", -1));
    _layer = (int)BUTTON_LAYER.VIEW;
    PlayAnim (camAnim, "camera_idle");
    break;

   case "YES":
    Application.Quit ();
    break;
   }
   break;

  case (int)BUTTON_LAYER.CUPS:
   switch (name)
   {
   case "":
    HelpAnim.SetCanShow (true);
    // The congratulations clip is used on the way back when the view was opened by
    // ShowCongratulations, and the flag is cleared so later visits use the cup clip.
    if (showCongratulations)
    {
     showCongratulations = false;
     yield return new WaitForSeconds(PlayAnim(camAnim, "camera_to_congratulations", -1));
    }
    else
     yield return new WaitForSeconds (PlayAnim (camAnim, "camera_to_cup", -1));
    _layer = (int)BUTTON_LAYER.VIEW;
    PlayAnim (camAnim, "camera_idle");
    break;
   }
   break;

  case (int)BUTTON_LAYER.ABOUT:
   switch (name)
   {
   case "":
    HelpAnim.SetCanShow (true);
    yield return new WaitForSeconds (PlayAnim (camAnim, "camera_to_info", -1));
    _layer = (int)BUTTON_LAYER.VIEW;
    PlayAnim (camAnim, "camera_idle");
    HelpAnim.SetCanShow (true);
    break;

   case "LINK1":
    AlwaysFullScreen.OpenURL (CONST.link1);
    break;

   case "LINK2":
    AlwaysFullScreen.OpenURL (CONST.link2);
    break;
   }
   break;
  }

  _waiting = false;

 }


 /// <summary>
 /// Like OpenLocationSelect and FromLaptop, this assumes a live menu instance, because _this is
 /// used without a null check.
 /// </summary>
 public static  void  OpenLevelSelect()
 {
  _this.gameObject.SetActiveRecursively (false);
  LevelSelect.SelectLevel ();
 }

 public static  void  OpenLocationSelect()
 {
  _this.gameObject.SetActiveRecursively (false);
  LevelSelect.SelectLocation ();
 }

 public static  void  FromLaptop()
 {
  _this.gameObject.SetActiveRecursively (true);
  _this.StartCoroutine (_this._FromLaptop ());
  // Recounts the cups and rebuilds the congratulations after returning, since progress may have
  // changed in level select.
  _this.SetupCongratulation ();
 }



 public override IEnumerator ShowCongratulations()
 {
  _waiting = true;
  yield return new WaitForSeconds(CrossFadeAnim(camAnim, "camera_to_congratulations"));
  _layer = (int)BUTTON_LAYER.CUPS;
  _waiting = false;
 }

 public override IEnumerator ShowCup()
 {
  _waiting = true;
  yield return new WaitForSeconds(CrossFadeAnim(camAnim, "camera_to_cup"));
  _layer = (int)BUTTON_LAYER.CUPS;
  // The cup effect is enabled once the camera arrives, and the sound follows one second later.
  cupFX.SetActiveRecursively(true);
  yield return new WaitForSeconds(1.0f);
  SoundMusic.PlaySound(2);

  _waiting = false;
 }

 IEnumerator  _FromLaptop()
 {
  // FromLaptop reactivates the menu recursively first, so this hides the score again unless
  // ruleOpenFlag shows the rule panel was open.
  if (!ruleOpenFlag)
   score.gameObject.SetActiveRecursively (false);

  _waiting = true;
  HelpAnim.SetCanShow (true);
  yield return new WaitForSeconds (PlayAnim (camAnim, "camera_to_computer", -1));
  _layer = (int)BUTTON_LAYER.VIEW;
  PlayAnim (camAnim, "camera_idle");
  _waiting = false;
 }

 IEnumerator  _FromName()
 {
  _waiting = true;
  HelpAnim.SetCanShow (true);
  yield return new WaitForSeconds (PlayAnim (camAnim, "camera_to_name", -1));
  _layer = (int)BUTTON_LAYER.VIEW;
  PlayAnim (camAnim, "camera_idle");
  _waiting = false;
 }

 public override void  Main()
 {
 }

}
