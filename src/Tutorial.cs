/*
 * Runs a scripted, step-by-step tutorial for levels 0 to 8. A static state machine keyed by level
 * and step decides which player actions are allowed, which action moves the script forward, which
 * hint clouds appear and where an animated finger points. Game code calls the static gates (the
 * Can* methods, WaitForClick, MustRemoveBomb) before acting. Most gates return whether the action
 * is permitted and, when the current step requires that action, call NextTutorial, which advances
 * the step counter, restores default capabilities and configures the next step. One scene
 * instance, registered in Awake as _this, owns the finger and circle GUI textures, and LateUpdate
 * animates them from the shared static phase, position and timer. Reset must be called when a
 * level starts so the step counter restarts for that level.
 */
using System;

[Serializable]
public class Tutorial : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Index 0 is the main pointing finger that LateUpdate moves each frame. Index 1 is a second
	/// finger, enabled by NextTutorial only while interface hint 8 or 9 is shown. Awake gives both
	/// the same scaled pixel inset taken from index 0.
	/// </summary>
	public UnityEngine.GUITexture[] finger;
	
	/// <summary>
	/// Rings drawn with the fingers. circle[i] is given the same frame choice as finger[i] in
	/// LateUpdate.
	/// </summary>
	public UnityEngine.GUITexture[] circle;
	
	/// <summary>
	/// Animation frames. Entries 0 and 1 are swapped on the fingers and entries 2 and 3 on the
	/// circles, so the array needs at least four textures.
	/// </summary>
	public UnityEngine.Texture[] fingerTextures;
	
	/// <summary>
	/// Its red, green and blue channels are set to the same pulsing value in Update.
	/// </summary>
	public UnityEngine.Material posMat;
	
	/// <summary>
	/// Step within the current level's script. It is -1 before the first NextTutorial call, which
	/// increments it to 0. A value past the last branch of a level leaves normal play with no
	/// hints.
	/// </summary>
	private static int _currentTutorial = -1;
	
	/// <summary>
	/// Level the script currently follows. Awake sets it to -1 so the next Reset always starts
	/// over, whatever level number it gets.
	/// </summary>
	private static int _currentLevel = -1;
	
	/// <summary>
	/// Picks the SLIDE stroke direction in LateUpdate. Only level 0 step 4 sets it, and
	/// ResetCapability clears it on every step change.
	/// </summary>
	private static bool _vertical;
	
	/// <summary>
	/// One target per screen layout. Entry 0 is used in horizontal orientation and entry 1
	/// otherwise. TAP_2D and SLIDE store world points that are projected through GameMenu's camera,
	/// while TAP_3D stores the same world point in both entries.
	/// </summary>
	private static UnityEngine.Vector3[] _fingerPosition = new UnityEngine.Vector3[] { UnityEngine.Vector3.zero, UnityEngine.Vector3.zero };
	
	/// <summary>
	/// DEFAULT means no gesture is animated and LateUpdate returns at once.
	/// </summary>
	private static FINGER_PHASE _fingerPhase = FINGER_PHASE.DEFAULT;
	
	/// <summary>
	/// Counts down from 4 seconds and is reset to 4 when it reaches zero, so each gesture repeats
	/// on a 4-second cycle.
	/// </summary>
	private static float _fingerPhaseTime;
	
	private static int _prevTutor;
	
	/// <summary>
	/// The live instance. Every static method that touches textures returns early while it is null,
	/// so tutorial calls made before Awake or after OnDestroy do nothing.
	/// </summary>
	private static Tutorial _this;
	
	private static UnityScript.Lang.Array _hintShow = new UnityScript.Lang.Array(new object[] { new int[] { 0, 0, 2, 1, 4, 5}, new int[] { 13, 10, 6, 3, 1, 0, 0}, new int[] { 1, 3, 0, 7, 10}, new int[] { 4, 0, 0, 6, 2}, new int[1], new int[1], new int[1]});
	
	private static UnityScript.Lang.Array _interfaceHintShow = new UnityScript.Lang.Array(new object[] { new int[] { - 2, - 2, - 2, - 2, - 2, - 2, - 2, 7, 3, 6, - 2}, new int[] { - 2, - 2, - 2, - 2, - 2, 0, 9, 16, - 2, - 2, - 2}, new int[] { - 2, 5, - 2, - 2, - 2, 0, - 2, 13, - 2, 6, - 2}, new int[] { 1, 5, - 2, - 2, - 2, - 2, - 2, 9, - 2, 3, 7}, new int[] { - 2, - 2, - 2, - 2, - 2, - 2, - 2, - 2, - 2, - 2, - 2}, new int[] { - 2, - 2, 1, - 2, - 2, - 2, - 2, - 2, - 2, - 2, - 2}, new int[] { - 2, - 2, - 2, 1, - 2, - 2, - 2, - 2, - 2, - 2, - 2}});
	
	/// <summary>
	/// Interface hint texts, indexed by _currentInterfaceHintText in SetAllHintActive. The English
	/// array below must keep the same order and the same count of 19 entries, because Start swaps
	/// one for the other wholesale.
	/// </summary>
	private static string[] _interfaceText = new string[] { "Синяя бомба дает" + "\n" + "средний разлет обломков.", "Красная бомба дает" + "\n" + "большой разлет обломков.", "Зеленая бомба перебивает" + "\n" + "все типы балок," + "\n" + "дает слабый разлетом обломков.", "Желтая бомба перебивает" + "\n" + "все типы балок," + "\n" + "стягивает обломки" + "\n" + "к месту взрыва.", "Нажмите сюда," + "\n" + "чтобы посмотреть подсказки.", "Посмотрите" + "\n" + "уровни высот.", "Уберите все бомбы" + "\n" + "с конструкции.", "Взорвите" + "\n" + "бомбы.", "Для отмены установки" + "\n" + "нажмите один раз вне балки" + "\n" + "или на эту кнопку.", "Для подтверждения установки" + "\n" + "нажмите дважды вне балки" + "\n" + "или на эту кнопку.", "Измените порядок" + "\n" + "взрыва бомб:" + "\n" + "установите \"1\".", "Измените" + "\n" + "тип бомбы.", "Для альтернативной" + "\n" + "установки бомбы" + "\n" + "выберите ее из ящика.", "Бомбы взрываются" + "\n" + "по очереди." + "\n" + "С помощью реле" + "\n" + "вы можете изменить" + "\n" + "их очередность.", "Воздействие динамита" + "\n" + "на балки", "Влияние высоты" + "\n" + "на успешность прохождения уровня", "Зависимость прохождения уровня" + "\n" + "от попадания в зоны", "Закройте" + "\n" + "подсказки.", "С помощью данной бомбы" + "\n" + "можно пройти любой уровень."};
	
	private static string[] _interfaceTextEN = new string[] { "Blue bomb has" + "\n" + "medium fragment dispersion", "Red bomb has" + "\n" + "high fragment dispersion", "Green bomb can cut through" + "\n" + " beams of any type," + "\n" + "has small fragment dispersion.", "Yellow bomb can break " + "\n" + " beams of any type" + "\n" + "and pulls debris" + "\n" + "closer to the center of explosion", "Tap here" + "\n" + "for hints", "View" + "\n" + "the level of height", "Remove all bombs" + "\n" + "from construction.", "Detonate" + "\n" + "bombs", "To cancel tap once" + "\n" + "somewhere near the beam" + "\n" + "or tap this button", "To confirm double tap" + "\n" + "somewhere near the beam" + "\n" + "or tap this button", "Change the order" + "\n" + "of bomb explosion:" + "\n" + "set on \"1\"", "Change" + "\n" + "bomb type.", "Choose a bomb" + "\n" + "from the box" + "\n" + "as alternative bomb placing", "The bombs explode" + "\n" + "one by one." + "\n" + "Use relay to change" + "\n" + "the order of explosions", "What will dynamite" + "\n" + "do to the beams", "How will the height affect" + "\n" + "successful level completion", "Hitting different zones" + "\n" + "to complete level", "Hide" + "\n" + "hints", "You can demolish" + "\n" + "a whole level and get" + "\n" + "maximum bonuses with this bomb."};
	
	/// <summary>
	/// Per-level world hint texts read by GetHintText, with one inner array for each of levels 0 to
	/// 7. No group exists for level 8.
	/// </summary>
	private static UnityScript.Lang.Array _text = new UnityScript.Lang.Array(new object[] { new UnityScript.Lang.Array(new object[] { "Деревянная балка" + "\n" + "самая легкая, перебивается" + "\n" + "бомбой любого цвета.", "Выберите балку" + "\n" + "для установки на ней бомбы.", "Укажите новую позицию на балке" + "\n" + "для перемещения бомбы.", "Укажите позицию бомбы," + "\n" + "на балке.", "Выберите балку" + "\n" + "для установки на ней бомбы.", "Установите бомбу" + "\n" + "в это место.", "Первые 8 уровней - " + "\n" + " туториальные." + "\n" + "Они расскажут об игре."}), new UnityScript.Lang.Array(new object[] { "Установите бомбу" + "\n" + "в это место.", "Установите бомбу" + "\n" + "в это место.", "Установите бомбу" + "\n" + "в это место.", "Выберите балку с бомбой" + "\n" + "и перетяните бомбу в сторону," + "\n" + "чтобы убрать с балки.", "Разрушьте конструкцию" + "\n" + "ниже зеленой высоты.", "Для прохождения уровня" + "\n" + "попадите обломками" + "\n" + "в любой объект" + "\n" + "во всех зеленых зонах.", "В объекты в красных зонах" + "\n" + "попадать обломками нельзя."}), new UnityScript.Lang.Array(new object[] { "Опустите конструкцию ниже" + "\n" + "золотой высоты" + "\n" + "для получения звезды.", "Установите бомбу" + "\n" + "в это место.", "Попадите в объект" + "\n" + "в золотой зоне" + "\n" + "для получения звезды.", "Установите бомбу" + "\n" + "в это место.", "Установите бомбу" + "\n" + "в это место."}), new UnityScript.Lang.Array(new object[] { "Выберите балку" + "\n" + "для установки на ней бомбы.", "Выберите балку" + "\n" + "для установки на ней бомбы.", "Сваи не учитываются" + "\n" + "при подсчете высоты.", "Переместите бомбу" + "\n" + "в это место.", "Переместите бомбу" + "\n" + "в это место."}), new UnityScript.Lang.Array(new object[] { "Стальная балка" + "\n" + "самая тяжелая и прочная." + "\n" + "Красная бомба ее гнет," + "\n" + "синяя не наносит повреждений.", "Теперь разрушьте" + "\n" + "конструкцию самостоятельно."}), new UnityScript.Lang.Array(new object[] { "Бетонная балка хрупкая," + "\n" + "может расколоться при ударе." + "\n" + "Красная бомба" + "\n" + "не наносит ей повреждений.", "Теперь разрушьте" + "\n" + "конструкцию самостоятельно."}), new UnityScript.Lang.Array(new object[] { "На неразрушимую балку" + "\n" + "нельзя установить бомбу.", "Теперь разрушьте" + "\n" + "конструкцию самостоятельно."}), new UnityScript.Lang.Array(new object[] { "Попав в объекты золотой зоны" + "\n" + "вы можете разрушить строение.", "Поздравляем с успешным" + "\n" + "завершением туториала." + "\n" + "ВЗРЫВАЕМ."})});
	
	private static UnityScript.Lang.Array _textEN = new UnityScript.Lang.Array(new object[] { new UnityScript.Lang.Array(new object[] { "Wooden beam has the" + "\n" + "smallest weight and any" + "\n" + "type of bomb can break it", "Choose a beam" + "\n" + "to place the bomb on", "Indicate new position" + "\n" + "on the beam" + "\n" + "to move the bomb", "Indicate position on the beam" + "\n" + "to place the bomb", "Choose a beam" + "\n" + " to place a bomb on", "Place a bomb" + "\n" + "here", "First 8 levels are tutorial ones," + "\n" + "and they will tell you" + "\n" + "about the game."}), new UnityScript.Lang.Array(new object[] { "Place a bomb" + "\n" + "here", "Place a bomb" + "\n" + "here", "Place a bomb" + "\n" + "here", "Choose a beam with bomb" + "\n" + "and drag the bomb to the side" + "\n" + "to remove it from the beam", "Destroy construction" + "\n" + "to bring it lower" + "\n" + "than the green height mark", "To complete the level" + "\n" + "hit any item" + "\n" + "in each green zone" + "\n" + "with fallen debris", "Try not to hit the items" + "\n" + "in red zones"}), new UnityScript.Lang.Array(new object[] { "Bring the construction below" + "\n" + "golden height mark" + "\n" + "to get a star.", "Place a bomb" + "\n" + "here.", "Hit an item" + "\n" + "in golden zone" + "\n" + "to get a star.", "Place a bomb" + "\n" + "here.", "Place a bomb" + "\n" + "here."}), new UnityScript.Lang.Array(new object[] { "Choose a beam" + "\n" + "to place the bomb on.", " Choose a beam" + "\n" + "to place the bomb on.", "Piles are not considered" + "\n" + "when determining height.", "Move bomb" + "\n" + "here.", "Move bomb" + "\n" + "here."}), new UnityScript.Lang.Array(new object[] { "Steel beam is the heaviest" + "\n" + "and the most durable one." + "\n" + "A red bomb will bend it," + "\n" + "and a blue bomb will" + "\n" + "not cause any damage to it.", "Now demolish" + "\n" + "the construction on your own"}), new UnityScript.Lang.Array(new object[] { "Concrete beam is fragile" + "\n" + "and may break from blow." + "\n" + "A red bomb" + "\n" + " will not damage it.", " Now demolish" + "\n" + " the construction on your own"}), new UnityScript.Lang.Array(new object[] { "You can't place bombs" + "\n" + "on indestructible beams.", "Now demolish" + "\n" + "the construction on your own"}), new UnityScript.Lang.Array(new object[] { "By hitting items in golden zone," + "\n" + "you can destroy the structure", "Congratulations." + "\n" + "You have successfully" + "\n" + "finished the tutorial." + "\n" + "LET'S ROCK!!!"})});
	
	/// <summary>
	/// Pattern for the fields below: a _canX flag says whether action X is currently allowed, and a
	/// _mustX flag says the current step waits for X, so the matching gate calls NextTutorial when
	/// X happens.
	/// </summary>
	private static bool _mustSelectBeam;
	
	private static bool _canSelectBeam = true;
	
	/// <summary>
	/// Beam the step expects. Any negative value is a wildcard that accepts every beam.
	/// DisableCapability sets 1000, which is not negative, so a beam must then match exactly.
	/// </summary>
	private static int _mustSelectBeamIndex = -1;
	
	private static bool _mustSetChangeBomb;
	
	private static bool _canSetChangeBomb = true;
	
	/// <summary>
	/// CanSetChangeBomb rejects any other type while _mustSetChangeBomb is set.
	/// </summary>
	private static BOMB_TYPE _mustSetChangeBombType = BOMB_TYPE.DEFAULT;
	
	private static bool _mustSetMoveBomb;
	
	private static bool _canSetMoveBomb = true;
	
	/// <summary>
	/// Target position along the beam. A placement counts as reaching it when it lies strictly
	/// within 0.1. For example, with a target of -0.66, a position of -0.58 (difference 0.08)
	/// advances, while -0.50 (difference 0.16) does not.
	/// </summary>
	private static float _mustSetMoveBombPosition;
	
	/// <summary>
	/// Must equal the placement rotation exactly for the move step to advance.
	/// </summary>
	private static int _mustSetMoveBombRotation;
	
	private static bool _mustCloseBoxON;
	
	private static bool _canCloseBoxON = true;
	
	private static bool _mustCloseBoxOFF;
	
	private static bool _canCloseBoxOFF = true;
	
	/// <summary>
	/// When set, any box close, whether confirm or cancel, advances the script. It starts true but
	/// ResetCapability clears it on the first step.
	/// </summary>
	private static bool _mustCloseBoxONOFF = true;
	
	private static bool _mustExplode;
	
	private static bool _canExplode = true;
	
	private static bool _mustShowHeightPlane;
	
	private static bool _canShowHeightPlane = true;
	
	/// <summary>
	/// CanHideHeightPlane refuses to hide this plane type. NextTutorial sets it back to DEFAULT on
	/// every step, so a step that sets it keeps that plane visible only for that step.
	/// </summary>
	private static HEIGHT_PLANE_TYPE _dontHideHeightPlaneType = HEIGHT_PLANE_TYPE.DEFAULT;
	
	private static bool _mustClear;
	
	private static bool _canClear = true;
	
	private static bool _mustSetOrder;
	
	private static bool _canSetOrder = true;
	
	/// <summary>
	/// Order value the player must set in the relay step. CanSetOrder(int) rejects every other
	/// value.
	/// </summary>
	private static int _mustSetOrderValue = -1;
	
	/// <summary>
	/// When set, the next WaitForClick call consumes the click and advances. This is how the
	/// read-only hint steps move on.
	/// </summary>
	private static bool _mustWaitForClick;
	
	private static bool _mustHelp;
	
	private static bool _canHelp = true;
	
	/// <summary>
	/// Help button the step waits for. A value of -1 accepts any button.
	/// </summary>
	private static int _helpNumber = -1;
	
	/// <summary>
	/// Position in HintCloudClass.allHintClouds of the world hint to show. A value of -1 shows
	/// none.
	/// </summary>
	private static int _currentHintShow = -1;
	
	/// <summary>
	/// Compared against each interface cloud's index field, not its list position. A value of -1
	/// shows none.
	/// </summary>
	private static int _currentInterfaceHintShow = -1;
	
	/// <summary>
	/// Index into _interfaceText. NextTutorial copies _currentInterfaceHintShow into it when it is
	/// still 0 or below after a step is configured.
	/// </summary>
	private static int _currentInterfaceHintText = -1;
	
	/// <summary>
	/// Set only by level 1 step 5. MustRemoveBomb then advances on the next bomb removal.
	/// </summary>
	private static bool _mustRemoveBomb;
	
	/// <summary>
	/// Remembers whether finger[0] was active, so that HideUnhide(true) can restore it. NoFinger
	/// clears it, so a hidden finger that the next step does not use stays off.
	/// </summary>
	private static bool _wasFingerActive;
	
	/// <summary>
	/// Last visibility passed to HideUnhide. SetOrientation applies it again after a rotation.
	/// </summary>
	private static bool _isVisible = true;
	
	/// <summary>
	/// Force the mirrored finger images in SetAllHintActive: horizontal for the first flag,
	/// vertical for the V flag. NextTutorial clears both on every step.
	/// </summary>
	private static bool _mustFlipFinger;
	
	private static bool _mustFlipFingerV;
	
	public override void Awake()
	{
		UnityEngine.Rect pixelInset = finger[0].pixelInset;
		// Scales the authored inset, which is sized for a 960-pixel long side, by 0.85. For
		// example, 1920x1080 gives 1920 / 960 * 0.85 = 1.7. The leading 1f forces float division.
		float coef = 1f * UnityEngine.Mathf.Max(UnityEngine.Screen.width, UnityEngine.Screen.height) / 960f * 0.85f;
		pixelInset.x *= coef;
		pixelInset.y *= coef;
		pixelInset.height *= coef;
		pixelInset.width *= coef;
		// Both fingers share one rect, taken from finger[0]. Any inset set on finger[1] in the
		// scene is replaced.
		finger[0].pixelInset = finger[1].pixelInset = pixelInset;
		pixelInset = circle[0].pixelInset;
		// Circles are scaled a further 0.75. At 1920x1080 that is 1.7 * 0.75 = 1.275.
		coef *= 0.75f;
		pixelInset.x *= coef;
		pixelInset.y *= coef;
		pixelInset.height *= coef;
		pixelInset.width *= coef;
		circle[0].pixelInset = circle[1].pixelInset = pixelInset;
		// Static fields outlive the instance, so the finger state and level/step counters are
		// reset here for each new scene instance. The capability flags are left as they are until
		// the next NextTutorial call.
		_this = this;
		_currentLevel = -1;
		_currentTutorial = -1;
		_fingerPosition = new UnityEngine.Vector3[] { UnityEngine.Vector3.zero, UnityEngine.Vector3.zero };
		_fingerPhase = FINGER_PHASE.DEFAULT;
		_fingerPhaseTime = 0;
		_wasFingerActive = false;
	}

	public override void OnDestroy()
	{
		// Makes the static API inert once this instance is gone, because every path that touches
		// textures checks _this.
		_this = null;
	}

	public override void Start()
	{
		// The swap replaces the static arrays for the rest of the process. _interfaceText and
		// _text must therefore keep the same shape in both languages.
		if (!Localization.IsRussian())
		{
			_interfaceText = _interfaceTextEN;
			_text = _textEN;
		}
	}

	public override void Update()
	{
		// Oscillates between 0.5 and 1.0 with a period of about 0.63 seconds (2π / 10).
		float alpha = 0.75f + 0.25f * UnityEngine.Mathf.Sin(UnityEngine.Time.fixedTime * 10f);
		// Color is a struct, so each channel is written back to posMat separately. The net effect
		// is all three channels set to alpha.
		UnityEngine.Color color = posMat.color;
		color.b = alpha;
		posMat.color = color;
		color = posMat.color;
		color.g = alpha;
		posMat.color = color;
		color = posMat.color;
		color.r = alpha;
		posMat.color = color;
	}

	public override void LateUpdate()
	{
		// Nothing to animate until one of the FingerPhase methods sets a phase.
		if (_fingerPhase == FINGER_PHASE.DEFAULT)
		{
			return;
		}
		// Counts down. When it hits zero or below it restarts at 4, so _fingerPhaseTime % 2 runs
		// from 2 down to 0 twice per cycle.
		_fingerPhaseTime -= UnityEngine.Time.deltaTime;
		if (!(_fingerPhaseTime > 0))
		{
			_fingerPhaseTime = 4f;
		}
		// RotateScreen4.isHorisontal selects entry 0, and the vertical layout selects entry 1.
		UnityEngine.Vector3 position = _fingerPosition[((!RotateScreen4.isHorisontal) ? 1 : 0)];
		switch (_fingerPhase)
		{
			case FINGER_PHASE.TAP_2D:
			{
				// The world point is projected to pixels, then divided by the screen size, because
				// the GUITexture transform is placed in 0..1 screen coordinates. For example,
				// pixel (480, 320) on a 960x640 screen becomes (0.5, 0.5).
				position = GameMenu.GetCamera().WorldToScreenPoint(position);
				position.x /= UnityEngine.Screen.width;
				position.y /= UnityEngine.Screen.height;
				position.z = 0;
				finger[0].transform.position = position;
				// Shows frame 1 (and circle frame 3) for the last 0.7 s of each 2-second window,
				// and frame 0 (and 2) otherwise.
				finger[0].texture = fingerTextures[(!(_fingerPhaseTime % 2f <= 0.7f)) ? 0 : 1];
				circle[0].texture = fingerTextures[((!(_fingerPhaseTime % 2f <= 0.7f)) ? 2 : 3)];
				break;
			}
			case FINGER_PHASE.TAP_3D:
			{
				// Without a main camera the finger stays at its last position, but its frames
				// still animate.
				if (UnityEngine.Camera.main)
				{
					position = UnityEngine.Camera.main.WorldToScreenPoint(position);
					position.x /= UnityEngine.Screen.width;
					position.y /= UnityEngine.Screen.height;
					position.z = 0;
					finger[0].transform.position = position;
				}
				finger[0].texture = fingerTextures[(!(_fingerPhaseTime % 2f <= 0.7f)) ? 0 : 1];
				circle[0].texture = fingerTextures[((!(_fingerPhaseTime % 2f <= 0.7f)) ? 2 : 3)];
				break;
			}
			case FINGER_PHASE.SLIDE:
			{
				position = GameMenu.GetCamera().WorldToScreenPoint(position);
				UnityEngine.Vector3 stroke = UnityEngine.Vector3.zero;
				// Horizontal strokes span ±0.06 of the screen width. Vertical strokes span ±0.08
				// of the height and are negated, so the motion runs downward as the factor rises.
				if (!_vertical)
				{
					stroke = new UnityEngine.Vector3(0.06f, 0, 0);
				}
				else
				{
					stroke = -new UnityEngine.Vector3(0, 0.08f, 0);
				}
				position.x /= UnityEngine.Screen.width;
				position.y /= UnityEngine.Screen.height;
				position.z = 0;
				// The factor is -cos(t·π/2)·1.2, clamped to ±1. At t=4 it is -1 (start of stroke),
				// at t=3 it is 0 (center), at t=2 it is +1 (far end), and it falls back to -1 by
				// t=0. The 1.2 gain makes the finger rest briefly at each end.
				position += stroke * UnityEngine.Mathf.Clamp(-UnityEngine.Mathf.Cos(_fingerPhaseTime / 2f * UnityEngine.Mathf.PI) * 1.2f, -1f, 1f);
				finger[0].transform.position = position;
				// Frame 1 is shown during the outward half of the cycle (t from 4 down to 2) and
				// frame 0 on the way back.
				finger[0].texture = fingerTextures[(!(_fingerPhaseTime >= 2f)) ? 0 : 1];
				circle[0].texture = fingerTextures[((!(_fingerPhaseTime >= 2f)) ? 2 : 3)];
				break;
			}
		}
		// Interface hint 8 gets a single-tap blink on the second finger, using the same timing as
		// TAP_2D.
		if (_currentInterfaceHintShow == 8)
		{
			finger[1].texture = fingerTextures[(!(_fingerPhaseTime % 2f <= 0.7f)) ? 0 : 1];
			circle[1].texture = fingerTextures[((!(_fingerPhaseTime % 2f <= 0.7f)) ? 2 : 3)];
		}
		else if (_currentInterfaceHintShow == 9)
		{
			float halfCycleTime = _fingerPhaseTime % 2f;
			// Two short presses in each 2-second window: below 0.2 s and between 0.3 and 0.5 s.
			// This draws a double tap to go with interface hint 9.
			bool pressed = halfCycleTime < 0.2f || (halfCycleTime > 0.3f && halfCycleTime < 0.5f);
			finger[1].texture = fingerTextures[(!pressed) ? 0 : 1];
			circle[1].texture = fingerTextures[((!pressed) ? 2 : 3)];
		}
	}

	/// <summary>
	/// Starts the screen-space tap. It takes one world point per layout, which LateUpdate projects
	/// through GameMenu's camera.
	/// </summary>
	private static void FingerPhaseTap2D(UnityEngine.Vector3[] position)
	{
		if (!_this)
		{
			return;
		}
		_fingerPosition = position;
		// Restarting the timer at 4 makes each new gesture begin at the start of its cycle instead
		// of partway through the previous one.
		_fingerPhaseTime = 4f;
		_fingerPhase = FINGER_PHASE.TAP_2D;
		_this.finger[0].gameObject.SetActiveRecursively(true);
		_wasFingerActive = true;
		_this.finger[0].gameObject.layer = _this.circle[0].gameObject.layer = 8;
	}

	private static void FingerPhaseTap3D(UnityEngine.Vector3 position)
	{
		// The sentinel -500 is below the -400 threshold in the overload, so this form never moves
		// the camera.
		Tutorial.FingerPhaseTap3D(position, -500f);
	}

	private static void FingerPhaseTap3D(UnityEngine.Vector3 position, float x)
	{
		if (!_this)
		{
			return;
		}
		// The same point is used for both layouts, because it is projected through the main camera
		// and not tied to the screen layout.
		_fingerPosition = new UnityEngine.Vector3[] { position, position };
		_fingerPhaseTime = 4f;
		_fingerPhase = FINGER_PHASE.TAP_3D;
		_this.finger[0].gameObject.SetActiveRecursively(true);
		_wasFingerActive = true;
		_this.finger[0].gameObject.layer = _this.circle[0].gameObject.layer = 0;
		// Only a real value moves the camera. It is passed as the first component of the second
		// CameraClass.MoveTo argument, with 2.5 as the third.
		if (x > -400f)
		{
			CameraClass.MoveTo(position, new UnityEngine.Vector3(x, 0, 2.5f));
		}
	}

	/// <summary>
	/// Same setup as FingerPhaseTap2D, except that LateUpdate animates a stroke. Its direction
	/// comes from _vertical, which must be set before this call.
	/// </summary>
	private static void FingerPhaseSlide(UnityEngine.Vector3[] position)
	{
		if (!_this)
		{
			return;
		}
		_fingerPosition = position;
		_fingerPhaseTime = 4f;
		_fingerPhase = FINGER_PHASE.SLIDE;
		_this.finger[0].gameObject.SetActiveRecursively(true);
		_wasFingerActive = true;
		_this.finger[0].gameObject.layer = _this.circle[0].gameObject.layer = 8;
	}

	private static void NoFinger()
	{
		if (!_this)
		{
			return;
		}
		// Stops LateUpdate animating and hides finger[0]. Clearing _wasFingerActive stops a later
		// HideUnhide(true) from bringing the finger back. finger[1] is handled separately at the
		// end of NextTutorial.
		_fingerPhase = FINGER_PHASE.DEFAULT;
		_this.finger[0].gameObject.SetActiveRecursively(false);
		_wasFingerActive = false;
	}

	public static void SetOrientation(bool isHorisontal)
	{
		// The argument is unused. Re-applying the stored visibility makes SetAllHintActive read
		// the new RotateScreen4.isHorisontal and re-mirror the finger. Nothing happens while the
		// game is paused.
		if (_this && !GameMenu.IsPause())
		{
			Tutorial.HideUnhide(_isVisible);
		}
	}

	public static void Reset(int levelNumber)
	{
		// Restarts when the level changes, or when the script is still on step 0, so replaying a
		// level re-runs step 0's setup. For example, Reset(2) while on level 2 step 5 does nothing
		// and the script continues. Setting -1 first lets NextTutorial's increment land on step 0.
		if (levelNumber != _currentLevel || _currentTutorial == 0)
		{
			_currentTutorial = -1;
			_currentLevel = levelNumber;
			Tutorial.NextTutorial();
		}
	}

	public static string GetHintText(int levelNumber, int hintID)
	{
		// Returns null when the level has no text group (level 8 and above) or the hint number is
		// past the end of that group. Spaces become underscores, the same form SetAllHintActive
		// passes to HintCloudClass.Setup.
		if (levelNumber < _text.length && hintID < (_text[levelNumber] as UnityScript.Lang.Array).length)
		{
			return ((_text[levelNumber] as UnityScript.Lang.Array)[hintID] as string).Replace(" ", "_");
		}
		return null;
	}

	public static BOMB_TYPE GetBombType(int index)
	{
		// Returns DOUBLE only for index 1 on level 3; every other case returns NORMAL.
		return (index != 1 || LevelGame.GetLevelNumber() != 3) ? BOMB_TYPE.NORMAL : BOMB_TYPE.DOUBLE;
	}

	public static bool CanSelectBeam(int beamIndex)
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		// A negative required index allows any beam even when _canSelectBeam is false. Otherwise
		// the beam must match and selection must be enabled. The result is taken before
		// NextTutorial, so it reflects the step in force when the player acted.
		bool result = (_canSelectBeam && beamIndex == _mustSelectBeamIndex) || _mustSelectBeamIndex < 0;
		// For example, on level 0 step 2 (required index 0), selecting beam 0 returns true and
		// advances to step 3, while selecting beam 3 returns false and the step stays.
		if (_mustSelectBeam && (beamIndex == _mustSelectBeamIndex || _mustSelectBeamIndex < 0))
		{
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanSetChangeBomb(BOMB_TYPE type)
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		bool result = _canSetChangeBomb;
		if (_mustSetChangeBomb)
		{
			// A wrong type is refused without advancing. The right type advances, and the method
			// returns the permission held before the step changed.
			if (type != _mustSetChangeBombType)
			{
				return false;
			}
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanSetMoveBomb(float position, int rotation)
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		bool result = _canSetMoveBomb;
		// A placement off target is still allowed if _canSetMoveBomb is set, but only a matching
		// rotation plus a position within 0.1 advances the script.
		if (_mustSetMoveBomb && rotation == _mustSetMoveBombRotation && !(UnityEngine.Mathf.Abs(position - _mustSetMoveBombPosition) >= 0.1f))
		{
			// Calls every Start method on the main camera's object before the next step is
			// configured.
			UnityEngine.Camera.main.gameObject.SendMessage("Start");
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanCloseBox(bool setBomb)
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		// This short-circuit skips the ON/OFF split, so either kind of close advances and is
		// allowed.
		if (_mustCloseBoxONOFF)
		{
			Tutorial.NextTutorial();
			return true;
		}
		bool result = _canCloseBoxOFF;
		// A true setBomb is checked against the ON flags, and the steps that require it point the
		// finger at interface hint 9. A false setBomb uses the OFF flags, which pair with hint 8.
		if (setBomb)
		{
			result = _canCloseBoxON;
			if (_mustCloseBoxON)
			{
				Tutorial.NextTutorial();
			}
		}
		else if (_mustCloseBoxOFF)
		{
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanExplode()
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		// Same gate shape as CanShowHeightPlane and CanClear: the permission is read before a
		// required action advances the script.
		bool result = _canExplode;
		if (_mustExplode)
		{
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanShowHeightPlane()
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		bool result = _canShowHeightPlane;
		if (_mustShowHeightPlane)
		{
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanHideHeightPlane(HEIGHT_PLANE_TYPE type)
	{
		// Unlike the other gates, this ignores CONST.DISABLE_TUTORIAL and never advances the
		// script. With the DEFAULT value, only a DEFAULT type is refused.
		return type != _dontHideHeightPlaneType;
	}

	public static bool CanClear()
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		bool result = _canClear;
		if (_mustClear)
		{
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool CanSetOrder()
	{
		// Only reports the flag. The overload below is the one that enforces a value and advances
		// the script.
		return _canSetOrder;
	}

	public static bool CanSetOrder(int value)
	{
		// Ignores both CONST.DISABLE_TUTORIAL and _canSetOrder. Outside a required-order step it
		// accepts every value.
		if (_mustSetOrder)
		{
			if (value != _mustSetOrderValue)
			{
				return false;
			}
			Tutorial.NextTutorial();
		}
		return true;
	}

	public static bool WaitForClick()
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return false;
		}
		// True means the tutorial takes this click for itself. The value is captured before
		// NextTutorial clears the flag for the next step.
		bool mustWaitForClick = _mustWaitForClick;
		if (_mustWaitForClick)
		{
			Tutorial.NextTutorial();
		}
		return mustWaitForClick;
	}

	public static bool CanHelp(int helpNumber)
	{
		if (CONST.DISABLE_TUTORIAL)
		{
			return true;
		}
		bool result = _canHelp;
		if (_mustHelp)
		{
			// A non-negative _helpNumber makes other help buttons return false without advancing.
			// A value of -1 accepts whichever button is pressed.
			if (_helpNumber >= 0 && helpNumber != _helpNumber)
			{
				return false;
			}
			Tutorial.NextTutorial();
		}
		return result;
	}

	public static bool MustRemoveBomb()
	{
		// Returns true in every case. The flag only decides whether the removal moves the script
		// forward.
		if (_mustRemoveBomb)
		{
			Tutorial.NextTutorial();
		}
		return true;
	}

	private static void DisableCapability()
	{
		// Blocks every gated action and clears every requirement. Scripted steps call this first
		// and then re-enable only what they need. Bomb type, move target and order value are left
		// as they were.
		_mustRemoveBomb = false;
		// Any non-negative value turns off the wildcard that -1 gives in CanSelectBeam, so
		// selection needs an exact match.
		_mustSelectBeamIndex = 1000;
		_mustSelectBeam = (_canSelectBeam = false);
		_mustSetChangeBomb = (_canSetChangeBomb = false);
		_mustSetMoveBomb = (_canSetMoveBomb = false);
		_mustCloseBoxON = (_canCloseBoxON = false);
		_mustCloseBoxOFF = (_canCloseBoxOFF = false);
		_mustCloseBoxONOFF = false;
		_mustExplode = (_canExplode = false);
		_mustShowHeightPlane = (_canShowHeightPlane = false);
		_mustClear = (_canClear = false);
		_canSetOrder = false;
		_mustSetOrder = false;
		_mustWaitForClick = false;
		_mustHelp = (_canHelp = false);
	}

	private static void ResetCapability()
	{
		// The free-play state: everything allowed, nothing required, any beam. It is applied on
		// every step change and is what remains once a level's script has no branch for the
		// current step.
		_mustRemoveBomb = false;
		_vertical = false;
		_mustSelectBeamIndex = -1;
		_mustSelectBeam = (_mustSetChangeBomb = (_mustSetMoveBomb = (_mustCloseBoxON = (_mustCloseBoxOFF = (_mustCloseBoxONOFF = (_mustExplode = (_mustShowHeightPlane = (_mustClear = (_mustSetOrder = (_mustWaitForClick = (_mustHelp = false)))))))))));
		_canSelectBeam = (_canSetChangeBomb = (_canSetMoveBomb = (_canCloseBoxON = (_canCloseBoxOFF = (_canExplode = (_canShowHeightPlane = (_canClear = (_canSetOrder = (_canHelp = true)))))))));
	}

	private static void NextTutorial()
	{
		if (!_this)
		{
			return;
		}
		// The order matters. The step is bumped and hint indices, height-plane lock, flips,
		// capabilities and the finger are cleared before the level branch runs, so each step only
		// sets what differs from free play.
		_currentTutorial++;
		_currentHintShow = _currentInterfaceHintShow = _currentInterfaceHintText = -1;
		_dontHideHeightPlaneType = HEIGHT_PLANE_TYPE.DEFAULT;
		_mustFlipFinger = false;
		_mustFlipFingerV = false;
		UnityEngine.Debug.Log("next tutorial (" + _currentLevel + ":" + _currentTutorial + ")");
		Tutorial.ResetCapability();
		Tutorial.NoFinger();
		// In each level, step++ in each else-if compares the step against 0, 1, 2, and so on in
		// branch order. Inserting or removing a branch renumbers every later step of that level.
		// Levels with no case keep free play and show no hints.
		int step = 0;
		switch (_currentLevel)
		{
			case 0:
			{
				// Levels 0 to 4 lock everything for the whole script. Levels 5 to 8 start from
				// free play and lock only in chosen steps.
				Tutorial.DisableCapability();
				int currentTutorial;
				// For example, with _currentTutorial = 2 the first two comparisons (0 and 1) fail
				// and the third branch, select beam 0, runs.
				if ((currentTutorial = _currentTutorial) == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 6;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 0;
					// The finger is placed slightly below hint point 1, and the camera swings
					// there with 180 as the first MoveTo offset component.
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(1) + new UnityEngine.Vector3(0, -0.05f, 0), 180f);
					_currentHintShow = 1;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 0;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					// The target position and the marker height below use the same -0.66, so the
					// shown marker sits exactly where the move must land.
					_mustSetMoveBombPosition = -0.66f;
					_mustSetMoveBombRotation = 2;
					UnityEngine.Vector3 markerPosition = (BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.transform.localPosition;
					markerPosition.y = -0.66f;
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.transform.localPosition = markerPosition;
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = true;
					_vertical = true;
					// _vertical is set first so the slide strokes along the screen height. The
					// second layout entry is Vector3.zero.
					Tutorial.FingerPhaseSlide(new UnityEngine.Vector3[] { new UnityEngine.Vector3(0, -2.03f, 0.4f), UnityEngine.Vector3.zero });
					_currentHintShow = 2;
				}
				else if (currentTutorial == step++)
				{
					// Requires the close with setBomb false, which pairs with interface hint 8.
					// The finger offsets are small screen fractions added to that hint's
					// per-layout positions.
					_mustCloseBoxOFF = (_canCloseBoxOFF = true);
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = false;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(8)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(8)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_currentInterfaceHintShow = 8;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 1;
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(4) + new UnityEngine.Vector3(0, -0.05f, 0), 90f);
					_currentHintShow = 4;
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 1;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0.06f;
					_mustSetMoveBombRotation = 3;
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = true;
					_currentHintShow = 5;
				}
				else if (currentTutorial == step++)
				{
					// Requires the close with setBomb true, which pairs with interface hint 9. The
					// double-tap animation on finger[1] follows from _currentInterfaceHintShow
					// being 9.
					_mustCloseBoxON = (_canCloseBoxON = true);
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = false;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					_mustExplode = (_canExplode = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(7)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(7)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					// The camera returns to its start view so the explosion is seen whole.
					CameraClass.MoveToStartPosition();
					_currentInterfaceHintShow = 7;
				}
				else
				{
					// Past the last step the level switches to free play. Every level's else
					// branch does this.
					Tutorial.ResetCapability();
				}
				break;
			}
			case 1:
			{
				Tutorial.DisableCapability();
				// The height plane stays available for the whole level 1 script, except where a
				// step turns it off.
				_canShowHeightPlane = true;
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 5;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 6;
					CameraClass.MoveTo(LevelGame.GetHintPoint(6), new UnityEngine.Vector3(-45f, 20f, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_mustShowHeightPlane = (_canShowHeightPlane = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(5)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(5)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					_currentInterfaceHintShow = 5;
				}
				else if (currentTutorial == step++)
				{
					// Keeps the green plane visible while world hint 4 is read, and turns off
					// further showing. Both are undone on the next step.
					_dontHideHeightPlaneType = HEIGHT_PLANE_TYPE.GREEN;
					_canShowHeightPlane = false;
					_currentHintShow = 4;
					CameraClass.MoveTo(LevelGame.GetHintPoint(4), new UnityEngine.Vector3(20f, 10f, 3.4f));
					_mustWaitForClick = true;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 4;
					_currentHintShow = 3;
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(3) + new UnityEngine.Vector3(0, -0.05f, 0), 0f);
				}
				else if (currentTutorial == step++)
				{
					// The player must drag the bomb off beam 4. MustRemoveBomb advances the script
					// once the removal happens.
					_canSelectBeam = (_canSetMoveBomb = (_mustRemoveBomb = true));
					_mustSelectBeamIndex = 4;
					_currentHintShow = 3;
					Tutorial.FingerPhaseSlide(new UnityEngine.Vector3[]
					{
						new UnityEngine.Vector3(0.025f, -2f, 0.4f),
						UnityEngine.Vector3.zero
					});
				}
				else if (currentTutorial == step++)
				{
					_mustCloseBoxOFF = (_canCloseBoxOFF = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(8)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(8)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_currentInterfaceHintShow = 8;
				}
				else if (currentTutorial == step++)
				{
					_mustClear = (_canClear = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(6)[0] + new UnityEngine.Vector3(0.024f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(6)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					CameraClass.MoveTo(new UnityEngine.Vector3(0.3f, 1f, -0.2f), new UnityEngine.Vector3(-45f, 0, 2.5f));
					_currentInterfaceHintShow = 6;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = true;
					// From here the level repeats one pattern per bomb: select the beam, place at
					// a target, then confirm with the box close.
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 1;
					_currentHintShow = 1;
					CameraClass.MoveTo(LevelGame.GetHintPoint(1), new UnityEngine.Vector3(-45f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 1;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 4;
					_currentHintShow = 1;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = false;
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					// Forces the horizontal mirror of the finger. SetAllHintActive would also
					// mirror for hint 9 regardless.
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = true;
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 2;
					_currentHintShow = 0;
					CameraClass.MoveTo(LevelGame.GetHintPoint(0), new UnityEngine.Vector3(45f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 2;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 4;
					_currentHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = false;
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					_mustExplode = (_canExplode = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(7)[0] + new UnityEngine.Vector3(0.022f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(7)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					_currentInterfaceHintShow = 7;
					CameraClass.MoveToStartPosition();
					_mustFlipFinger = true;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 2:
			{
				Tutorial.DisableCapability();
				// Level 2 starts like level 1, with only the height plane available.
				_canShowHeightPlane = true;
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 2;
					CameraClass.MoveTo(LevelGame.GetHintPoint(2), new UnityEngine.Vector3(90f, 20f, 5f));
				}
				else if (currentTutorial == step++)
				{
					_mustShowHeightPlane = (_canShowHeightPlane = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(5)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(5)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					CameraClass.MoveToStartPosition();
					_currentInterfaceHintShow = 5;
				}
				else if (currentTutorial == step++)
				{
					_canShowHeightPlane = false;
					CameraClass.MoveTo(LevelGame.GetHintPoint(0), new UnityEngine.Vector3(45f, 20f, 4.4f));
					_currentHintShow = 0;
					// Same lock as level 1 step 3, but for the gold plane.
					_dontHideHeightPlaneType = HEIGHT_PLANE_TYPE.GOLD;
					_mustWaitForClick = true;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = true;
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 0;
					_currentHintShow = 1;
					CameraClass.MoveTo(LevelGame.GetHintPoint(1), new UnityEngine.Vector3(0, 0, 1.9f));
				}
				else if (currentTutorial == step++)
				{
					// Interface hint 1 is shown with its own text (index 1) as a read-only step.
					_currentInterfaceHintShow = 1;
					_currentInterfaceHintText = 1;
					_mustWaitForClick = true;
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 0;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 4;
					_currentHintShow = 1;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = false;
					_mustSetChangeBomb = (_canSetChangeBomb = true);
					// The player must switch this bomb to DOUBLE. CanSetChangeBomb refuses other
					// types without advancing.
					_mustSetChangeBombType = BOMB_TYPE.DOUBLE;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(1)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(1)[1] - new UnityEngine.Vector3(-0.01f, 0.027f, 0)
					});
					_currentInterfaceHintShow = 1;
					// Same cloud as the previous step, now with text 11 instead of 1.
					_currentInterfaceHintText = 11;
				}
				else if (currentTutorial == step++)
				{
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = true;
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 1;
					_currentHintShow = 3;
					CameraClass.MoveTo(LevelGame.GetHintPoint(3), new UnityEngine.Vector3(180f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 1;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 2;
					_currentHintShow = 3;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = false;
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[2] as BombPositionClass).gameObject.active = true;
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 2;
					_currentHintShow = 4;
					CameraClass.MoveTo(LevelGame.GetHintPoint(4), new UnityEngine.Vector3(-130f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 2;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 1;
					_currentHintShow = 4;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[2] as BombPositionClass).gameObject.active = false;
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					_mustExplode = (_canExplode = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(7)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(7)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					CameraClass.MoveToStartPosition();
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 7;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 3:
			{
				Tutorial.DisableCapability();
				// The level 3 script has twelve steps (0 to 11): two bombs, a type change, a relay
				// order change, confirm, explode.
				_canShowHeightPlane = true;
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 2;
					CameraClass.MoveTo(LevelGame.GetHintPoint(2), new UnityEngine.Vector3(135f, 0, 4f));
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 0;
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(1) + new UnityEngine.Vector3(0, -0.5f, 0));
					_currentHintShow = 1;
					CameraClass.MoveTo(LevelGame.GetHintPoint(1), new UnityEngine.Vector3(-90f, 0, 3.4f));
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 0;
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 2;
					// If beam 0's bomb already sits at the target, using the same rotation and 0.1
					// tolerance as CanSetMoveBomb, the step is skipped by advancing again.
					if ((BeamClass.allBeams[0] as BeamClass).bombRotation == _mustSetMoveBombRotation && !(UnityEngine.Mathf.Abs((BeamClass.allBeams[0] as BeamClass).bombPosition - _mustSetMoveBombPosition) >= 0.1f))
					{
						Tutorial.NextTutorial();
						// The nested NextTutorial has already configured the next step and
						// refreshed the hints, so this call must not run its own tail over that
						// state.
						return;
					}
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = true;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(4) + new UnityEngine.Vector3(0, -0.12f, -0.04f));
					_currentHintShow = 4;
					CameraClass.MoveTo(LevelGame.GetHintPoint(4), new UnityEngine.Vector3(180f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[0] as BombPositionClass).gameObject.active = false;
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_mustFlipFinger = true;
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = 1;
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(0) + new UnityEngine.Vector3(0, -0.5f, 0));
					_currentHintShow = 0;
					CameraClass.MoveTo(LevelGame.GetHintPoint(0), new UnityEngine.Vector3(180f, 0, 2.5f));
				}
				else if (currentTutorial == step++)
				{
					_mustSetChangeBomb = (_canSetChangeBomb = true);
					_mustSetChangeBombType = BOMB_TYPE.DOUBLE;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(1)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(1)[1] - new UnityEngine.Vector3(-0.01f, 0.027f, 0)
					});
					_currentInterfaceHintShow = 1;
					_currentInterfaceHintText = 11;
				}
				else if (currentTutorial == step++)
				{
					_canSelectBeam = true;
					_mustSelectBeamIndex = 1;
					_mustSetMoveBombPosition = 0f;
					_mustSetMoveBombRotation = 3;
					if ((BeamClass.allBeams[1] as BeamClass).bombRotation == _mustSetMoveBombRotation && !(UnityEngine.Mathf.Abs((BeamClass.allBeams[1] as BeamClass).bombPosition - _mustSetMoveBombPosition) >= 0.1f))
					{
						Tutorial.NextTutorial();
						return;
					}
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = true;
					_mustSetMoveBomb = (_canSetMoveBomb = true);
					Tutorial.FingerPhaseTap3D(LevelGame.GetHintPoint(3) + new UnityEngine.Vector3(0.04f, -0.12f, 0));
					CameraClass.MoveTo(LevelGame.GetHintPoint(3), new UnityEngine.Vector3(90f, 0, 2.5f));
					_currentHintShow = 3;
				}
				else if (currentTutorial == step++)
				{
					(BombPositionClass.allBombPositions[1] as BombPositionClass).gameObject.active = false;
					// Explains the relay with text 13 on cloud 10. The next step skips itself at
					// once, so the relay gesture follows this click directly.
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 10;
					_currentInterfaceHintText = 13;
				}
				else if (currentTutorial == step++)
				{
					// Skips this step. Unlike steps 2 and 6, there is no return, so the tail below
					// runs a second time with the state the nested call left.
					Tutorial.NextTutorial();
				}
				else if (currentTutorial == step++)
				{
					// The player must set relay value 1. The slide is drawn flipped on both axes,
					// and this is the only step that sets _mustFlipFingerV.
					_mustSetOrder = (_canSetOrder = true);
					_mustSetOrderValue = 1;
					Tutorial.FingerPhaseSlide(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(10)[0] - new UnityEngine.Vector3(0, 0.012f, 0),
						HintCloudClass.GetInterfaceHintPosition(10)[1] + new UnityEngine.Vector3(0.012f, 0, 0)
					});
					_currentInterfaceHintShow = 10;
					_mustFlipFinger = true;
					_mustFlipFingerV = true;
				}
				else if (currentTutorial == step++)
				{
					_mustCloseBoxON = (_canCloseBoxON = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(9)[0] + new UnityEngine.Vector3(0.035f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(9)[1] - new UnityEngine.Vector3(0, 0.017f, 0)
					});
					_currentInterfaceHintShow = 9;
				}
				else if (currentTutorial == step++)
				{
					_mustExplode = (_canExplode = true);
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(7)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(7)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
					CameraClass.MoveToStartPosition();
					_currentInterfaceHintShow = 7;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 4:
			{
				Tutorial.DisableCapability();
				int currentTutorial;
				// Level 4 is two click-through hints, then free play.
				if ((currentTutorial = _currentTutorial) == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 1;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 5:
			{
				// Levels 5 and 6 share a shape: two click-through hints under a full lock, a step
				// that advances on any beam selection with everything else allowed, then one
				// interface hint to click through.
				Tutorial.ResetCapability();
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					Tutorial.DisableCapability();
					_mustWaitForClick = true;
					_currentHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 1;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					// -1 is the wildcard, so whichever beam the player picks first advances the
					// step.
					_mustSelectBeamIndex = -1;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					// Text index stays -1, so the tail copies 2 into it and the cloud shows
					// interface text 2. Level 6 does the same with 3.
					_currentInterfaceHintShow = 2;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 6:
			{
				Tutorial.ResetCapability();
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					Tutorial.DisableCapability();
					_mustWaitForClick = true;
					_currentHintShow = 0;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 1;
				}
				else if (currentTutorial == step++)
				{
					_mustSelectBeam = (_canSelectBeam = true);
					_mustSelectBeamIndex = -1;
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 3;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 7:
			{
				// Level 7 walks through the help buttons: open help, then press buttons 2, 3 and 0
				// in turn, each followed by a click-through explanation.
				Tutorial.ResetCapability();
				int currentTutorial;
				if ((currentTutorial = _currentTutorial) == step++)
				{
					Tutorial.DisableCapability();
					_mustHelp = (_canHelp = true);
					// Any help button opens the first step.
					_helpNumber = -1;
					_currentInterfaceHintShow = 4;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(4)[0] + new UnityEngine.Vector3(0.025f, 0, 0),
						HintCloudClass.GetInterfaceHintPosition(4)[1] - new UnityEngine.Vector3(0, 0.027f, 0)
					});
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 11;
					_currentInterfaceHintText = 14;
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustHelp = (_canHelp = true);
					// Cloud 12 shows text 4 while button 2 is required. The following step keeps
					// cloud 12 and swaps in text 15.
					_helpNumber = 2;
					_currentInterfaceHintShow = 12;
					_currentInterfaceHintText = 4;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(12)[0] - new UnityEngine.Vector3(0, 0.017f, 0),
						HintCloudClass.GetInterfaceHintPosition(12)[1] - new UnityEngine.Vector3(-0.01f, 0.027f, 0)
					});
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 12;
					_currentInterfaceHintText = 15;
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustHelp = (_canHelp = true);
					_helpNumber = 3;
					_currentInterfaceHintShow = 13;
					_currentInterfaceHintText = 4;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(13)[0] - new UnityEngine.Vector3(0, 0.017f, 0),
						HintCloudClass.GetInterfaceHintPosition(13)[1] - new UnityEngine.Vector3(-0.01f, 0.027f, 0)
					});
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustWaitForClick = true;
					_currentInterfaceHintShow = 13;
					_currentInterfaceHintText = 16;
				}
				else if (currentTutorial == step++)
				{
					Tutorial.DisableCapability();
					_mustHelp = (_canHelp = true);
					_helpNumber = 0;
					_currentInterfaceHintShow = 14;
					_currentInterfaceHintText = 17;
					Tutorial.FingerPhaseTap2D(new UnityEngine.Vector3[]
					{
						HintCloudClass.GetInterfaceHintPosition(14)[0] - new UnityEngine.Vector3(0, 0.017f, 0),
						HintCloudClass.GetInterfaceHintPosition(14)[1] - new UnityEngine.Vector3(-0.01f, 0.027f, 0)
					});
				}
				else if (currentTutorial == step++)
				{
					_mustWaitForClick = true;
					_currentHintShow = 0;
					CameraClass.MoveTo(LevelGame.GetHintPoint(0), new UnityEngine.Vector3(-45f, 40f, 3.5f));
				}
				else if (currentTutorial == step++)
				{
					// The last scripted step already restores free play while its hint is still
					// up.
					Tutorial.ResetCapability();
					CameraClass.SetTarget(null);
					CameraClass.SetTarget(null);
					_mustWaitForClick = true;
					_currentHintShow = 1;
				}
				else
				{
					Tutorial.ResetCapability();
				}
				break;
			}
			case 8:
			{
				// Level 8 has a single scripted step and reads _currentTutorial directly.
				Tutorial.ResetCapability();
				if (_currentTutorial == step++)
				{
					// Without the aerobomb the step is skipped. Step 1 has no branch, so the level
					// goes straight to free play.
					if (!PlayerProgressDemolition.IsAerobombAvailable())
					{
						Tutorial.NextTutorial();
					}
					else
					{
						Tutorial.DisableCapability();
						_mustWaitForClick = true;
						_currentInterfaceHintShow = 15;
						_currentInterfaceHintText = 18;
					}
				}
				break;
			}
		}
		// Steps that show an interface cloud without choosing text get the text with the same
		// index. For example, level 0 step 3 shows cloud 0 and gets text 0. A step therefore
		// cannot choose text 0 for a cloud other than 0.
		if (_currentInterfaceHintText <= 0)
		{
			_currentInterfaceHintText = _currentInterfaceHintShow;
		}
		SetAllHintActive();
		// The second finger appears only for the cancel (8) and confirm (9) clouds, and LateUpdate
		// animates it only in those two cases.
		_this.finger[1].gameObject.SetActiveRecursively(_currentInterfaceHintShow == 8 || _currentInterfaceHintShow == 9);
	}

	public static void HideUnhide(bool value)
	{
		if (!_this)
		{
			return;
		}
		// Recorded before the early return, so SetOrientation re-applies whichever state was last
		// requested.
		_isVisible = value;
		if (value)
		{
			_this.finger[0].gameObject.SetActiveRecursively(_wasFingerActive);
			Tutorial.SetAllHintActive();
			return;
		}
		// Saves the finger's current state before hiding it, so the true branch can restore it.
		_wasFingerActive = _this.finger[0].gameObject.active;
		_this.finger[0].gameObject.SetActiveRecursively(false);
		foreach (object current in HintCloudClass.allHintClouds)
		{
			HintCloudClass hintCloudClass;
			// Entries that are not already HintCloudClass are converted through the Boo runtime.
			// The Unity bool check then skips entries that are null or destroyed.
			if (!(current is HintCloudClass))
			{
				hintCloudClass = (HintCloudClass)Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(HintCloudClass));
			}
			else
			{
				hintCloudClass = (HintCloudClass)current;
			}
			if (hintCloudClass)
			{
				hintCloudClass.gameObject.SetActiveRecursively(false);
			}
		}
		foreach (object current in HintCloudClass.allInterfaceHintClouds)
		{
			HintCloudClass hintCloudClass;
			if (!(current is HintCloudClass))
			{
				hintCloudClass = (HintCloudClass)Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(HintCloudClass));
			}
			else
			{
				hintCloudClass = (HintCloudClass)current;
			}
			if (hintCloudClass)
			{
				hintCloudClass.gameObject.SetActiveRecursively(false);
			}
		}
	}

	private static void SetAllHintActive()
	{
		if (!_this)
		{
			return;
		}
		bool isHorisontal = RotateScreen4.isHorisontal;
		int i = 0;
		// World clouds are matched by their position in the list, while interface clouds below are
		// matched by their index field.
		while (i < HintCloudClass.allHintClouds.length)
		{
			(HintCloudClass.allHintClouds[i] as HintCloudClass).gameObject.SetActiveRecursively(i == _currentHintShow && !CONST.DISABLE_TUTORIAL);
			i++;
		}
		foreach (object current in HintCloudClass.allInterfaceHintClouds)
		{
			HintCloudClass hintCloudClass;
			if (!(current is HintCloudClass))
			{
				hintCloudClass = (HintCloudClass)Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(HintCloudClass));
			}
			else
			{
				hintCloudClass = (HintCloudClass)current;
			}
			// With CONST.DISABLE_TUTORIAL every cloud is hidden, whatever indices the script set.
			bool shown = hintCloudClass.index == _currentInterfaceHintShow && !CONST.DISABLE_TUTORIAL;
			// Text is set only on the cloud being shown and only when a text index exists. Spaces
			// become underscores, the same form GetHintText returns.
			if (shown && _currentInterfaceHintText >= 0)
			{
				hintCloudClass.Setup(_interfaceText[_currentInterfaceHintText].Replace(" ", "_"));
			}
			hintCloudClass.gameObject.SetActiveRecursively(shown);
		}
		// Mirrors the finger horizontally in horizontal layout when an interface cloud is up or no
		// world hint is, and in any layout for clouds 7 and 9 or when a step sets _mustFlipFinger.
		if ((isHorisontal && (_currentInterfaceHintShow >= 0 || _currentHintShow < 0)) || (_currentInterfaceHintShow == 9 || _currentInterfaceHintShow == 7 || _mustFlipFinger))
		{
			UnityEngine.Rect pixelInset = _this.finger[0].pixelInset;
			// Taking Abs before setting the sign makes the result depend only on the condition, so
			// repeated calls never toggle the mirror back and forth.
			pixelInset.x = UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.x);
			_this.finger[0].pixelInset = pixelInset;
			pixelInset = _this.finger[0].pixelInset;
			pixelInset.width = -UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.width);
			_this.finger[0].pixelInset = pixelInset;
		}
		else
		{
			UnityEngine.Rect pixelInset = _this.finger[0].pixelInset;
			pixelInset.x = -UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.x);
			_this.finger[0].pixelInset = pixelInset;
			pixelInset = _this.finger[0].pixelInset;
			pixelInset.width = UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.width);
			_this.finger[0].pixelInset = pixelInset;
		}
		// Vertical mirroring follows the same rule with y and height. Only the relay step in level
		// 3 uses it.
		if (_mustFlipFingerV)
		{
			UnityEngine.Rect pixelInset = _this.finger[0].pixelInset;
			pixelInset.y = UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.y);
			_this.finger[0].pixelInset = pixelInset;
			pixelInset = _this.finger[0].pixelInset;
			pixelInset.height = -UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.height);
			_this.finger[0].pixelInset = pixelInset;
			return;
		}
		// Otherwise y is made negative and height positive, which undoes any earlier vertical
		// flip.
		UnityEngine.Rect inset = _this.finger[0].pixelInset;
		inset.y = -UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.y);
		_this.finger[0].pixelInset = inset;
		inset = _this.finger[0].pixelInset;
		inset.height = UnityEngine.Mathf.Abs(_this.finger[0].pixelInset.height);
		_this.finger[0].pixelInset = inset;
	}

	public override void Main()
	{
	}
}
