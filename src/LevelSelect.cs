/*
 * Runs the location and level selection screen. Locations sit on the "select_location" animation,
 * whose time equals the location index, so moving between locations means scrubbing that time and
 * then snapping it to a whole number. Update runs a touch state machine (WAIT_FOR_DOWN,
 * WAIT_FOR_UP, SLIDE) that turns a short touch into Click and a long drag into Slide and Sliding.
 * Click dispatches on the name prefix of the object it hits (LOCATION_n, LEVEL_n, BACK) to
 * SelectLevel, LoadGame or a slide. The chosen location, level and like flag persist in
 * PlayerPrefs behind lazily loaded statics, and the static methods reach the scene instance
 * through _this.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class LevelSelect : MonoBehaviour
{
    /// <summary>
    /// Awake replaces this with LOCATION_COUNT - 1. Slide, Sliding and Click keep the location
    /// index within 0 to _maxLoc.
    /// </summary>
    int _maxLoc = PlayerProgressDemolition.LOCATION_COUNT + 1;
    public TextMesh locationText;
    public GameObject locations;
    public GameObject levels;
    public GameObject[] hideBonus;
    public GameObject[] locationLock;
    public GameObject fbLike;
    Animation locAnim;
    public GameObject loding;//Загрузка...
    public GameObject[] hideWhenLoding;
    public GameObject _web;
    public GameObject _ok;
    public GameObject _buy;
    static LevelSelect _this;
    int _fingerID;
    Vector2 _startTouchPosition;
    LS_TOUCH_STATE _state;
    /// <summary>
    /// -1 marks a value not read yet. GetLocation and GetLevel load the stored value on first use
    /// and cache it.
    /// </summary>
    static int _location = -1;
    static string _locKey = "am_d3d_location";
    static int _level = -1;
    static string _levKey = "am_d3d_level";
    static string _likeKey = "am_d3d_like";
    public static void SetLocation(int value)
    {
        _location = value;
        PlayerPrefs.SetInt(_locKey, _location);
    }
    public static int GetLocation()
    {
        if (_location < 0) _location = PlayerPrefs.GetInt(_locKey, 0);
        return _location;
    }
    public static void SetLevel(int value)
    {
        _level = value;
        PlayerPrefs.SetInt(_levKey, _level);
    }
    public static int GetLevel()
    {
        if (_level < 0) _level = PlayerPrefs.GetInt(_levKey, 0);
        return _level;
    }

    static bool _like;
    public static void SetLike(bool value)
    {
        _like = value;
        PlayerPrefs.SetInt(_likeKey, _like ? 1 : 0);
    }
    /// <summary>
    /// Reads the stored flag on every call. The in-memory value only serves as the default when
    /// nothing is stored yet.
    /// </summary>
    public static bool GetLike()
    {
        _like = (PlayerPrefs.GetInt(_likeKey, _like ? 1 : 0) != 0);
        return _like;
    }

    public void Awake()
    {
        _maxLoc = PlayerProgressDemolition.LOCATION_COUNT - 1;
        
        // Location children are named LOCATION_n, and those with n above _maxLoc are removed. For
        // example, LOCATION_9 goes when _maxLoc is 6. They are gathered first and destroyed once
        // the walk over the children is done.
        Array _toDel = new Array();

        foreach (Transform loc in locations.transform)
        {
            string[] names = loc.name.Split('_');
            if (names[0] == "LOCATION")
                if (UnityBuiltins.parseInt(names[1]) > _maxLoc)
                    _toDel.Add(loc);
        }
        foreach (Transform tr in _toDel)
            Destroy(tr.gameObject);

        _this = this;
        locAnim = locations.animation;
        // Clears any half-finished touch. The whole screen then stays hidden until SelectLocation
        // or SelectLevel shows it.
        Reset();
        gameObject.SetActiveRecursively(false);
        _location = GetLocation();
        if (CONST.IS_DEMO)
        {
            // The demo enlarges every lock icon, gives it WebMat, and stores the like flag so it
            // counts as given.
            foreach (GameObject obj in locationLock)
            {
                obj.transform.localScale = new Vector3(6, 6, 6);
                obj.renderer.material = WebMat;
            }
            SetLike(true);
        }
        // Once the like flag is set, the like button goes to layer 31, the same step Click takes
        // right after setting the flag.
        if (GetLike())
            fbLike.layer = 31;

        // The web panel starts hidden; while it is shown, Click treats it as modal.
        _web.SetActiveRecursively(false);

        // Halves the position and size of the three panel textures. For example, an inset 200 px
        // wide at x 40 becomes 100 px wide at x 20.
        if (Screen.height < 400) // 400 / 320 = 1.25 ( низкое разрешение )
        {
            Rect _webInset = _web.guiTexture.pixelInset;
            _webInset.x = _webInset.x * 0.5f;
            _webInset.y = _webInset.y * 0.5f;
            _webInset.width = _webInset.width * 0.5f;
            _webInset.height = _webInset.height * 0.5f;
            _web.guiTexture.pixelInset = _webInset;
            Rect _okInset = _ok.guiTexture.pixelInset;
            _okInset.x = _okInset.x * 0.5f;
            _okInset.y = _okInset.y * 0.5f;
            _okInset.width = _okInset.width * 0.5f;
            _okInset.height = _okInset.height * 0.5f;
            _ok.guiTexture.pixelInset = _okInset;
            Rect _buyInset = _buy.guiTexture.pixelInset;
            _buyInset.x = _buyInset.x * 0.5f;
            _buyInset.y = _buyInset.y * 0.5f;
            _buyInset.width = _buyInset.width * 0.5f;
            _buyInset.height = _buyInset.height * 0.5f;
            _buy.guiTexture.pixelInset = _buyInset;
        }
    }
    public void Start()
    {
        // This overload only changes the text in Russian; otherwise the scene's own loading text
        // stays.
        Localization.SetTextMesh((TextMesh)loding.GetComponent(typeof(TextMesh)), "ЗАГРУЗКА..."); // Загрузка...

    }
    public static void SelectLocation()
    {
        _this.gameObject.SetActiveRecursively(true);
        _this.loding.active = false;
        _this.levels.SetActiveRecursively(false);
        // Freezing the animation at time equal to the location index shows that location centred.
        // Speed 0 keeps it there until a touch scrubs it.
        _this.locAnim["select_location"].time = GetLocation();
        _this.locAnim["select_location"].speed = 0;
        _this.locAnim.Play("select_location");
        _this.locationText.text = "LOCATIONS";
        // The demo shows the first LOCATION_COUNT - 2 locks. Otherwise those and the lock at index
        // LOCATION_COUNT - 2 are hidden, so locationLock needs at least LOCATION_COUNT - 1
        // entries.
        if (CONST.IS_DEMO)
        {
            for (int i = 0; i < PlayerProgressDemolition.LOCATION_COUNT - 2; i++)
                _this.locationLock[i].active = true;
        }
        else
        {
            for (int i = 0; i < PlayerProgressDemolition.LOCATION_COUNT - 2; i++)
                _this.locationLock[i].active = false;

            _this.locationLock[PlayerProgressDemolition.LOCATION_COUNT - 2].active = false;
            
        }
        // Fills each location's "levels" and "stars" text with two-digit counts, so 7 passed
        // levels show as "07".
        foreach (Transform tr in _this.locations.transform)
        {
            string[] names = tr.name.Split('_');
            if (names[0] == "LOCATION")
            {
                int _curlocation = UnityBuiltins.parseInt(names[1]);
                foreach (Transform child in tr)
                {
                    TextMesh tm = null;
                    string _name = child.name;
                    switch (_name)
                    {
                        case "levels":
                            tm = (TextMesh)child.GetComponent(typeof(TextMesh));
                            tm.text = PlayerProgressDemolition.GetPassCount(_curlocation).ToString("00");
                            break;
                        case "stars":
                            tm = (TextMesh)child.GetComponent(typeof(TextMesh));
                            tm.text = PlayerProgressDemolition.GetLocationStarCount(_curlocation).ToString("00");
                            break;
                    }
                }
            }
        }
        _this._web.SetActiveRecursively(false);
    }
    public static void ShowWeb()
    {
        _this._web.SetActiveRecursively(true);
    }

    public static void Back()
    {
        _this.gameObject.SetActiveRecursively(false);
        MainMenu.FromLaptop();
    }

    public void Reset()
    {
        _fingerID = -1;
        _state = LS_TOUCH_STATE.WAIT_FOR_DOWN;
    }
    /// <summary>
    /// A drag toward positive x sets rightSide to 1 and one toward negative x sets it to -1. The
    /// pixel delta becomes animation time scaled by -1.15 / Screen.height. On a 480 px tall screen,
    /// a 240 px drag to the right moves time back by 0.575, toward a lower location index, clamped
    /// to 0.._maxLoc.
    /// </summary>
    public void Slide(float delta)
    {
        if (delta > 0)
            rightSide = 1;
        else if (delta < 0)
            rightSide = -1;
        delta *= -1.15f / Screen.height;
        locAnim["select_location"].time = Mathf.Clamp(locAnim["select_location"].time + delta, 0, _maxLoc);
    }

    int rightSide;

    /// <summary>
    /// Picks the whole location to snap to after a drag. Time 2.3 floors to 2 after a rightward
    /// drag and ceils to 3 after a leftward one. With no recorded direction it rounds to the
    /// nearest index.
    /// </summary>
    public IEnumerator Sliding()
    {
        float _newtime;
        if (rightSide > 0)
            _newtime = Mathf.Clamp(Mathf.Floor(locAnim["select_location"].time), 0, _maxLoc);
        else if (rightSide < 0)
            _newtime = Mathf.Clamp(Mathf.Ceil(locAnim["select_location"].time), 0, _maxLoc);
        else
            _newtime = Mathf.Clamp(Mathf.Round(locAnim["select_location"].time), 0, _maxLoc);
        return Sliding((int)_newtime);
    }

    /// <summary>
    /// Plays the animation at the speed that covers the gap in 0.2 s; going from 2.3 to 3 gives
    /// speed 3.5. It then pins the time exactly and stores the location, since playback over the
    /// wait need not end exactly on the index.
    /// </summary>
    public IEnumerator Sliding(int newTime)
    {
        float slideTime = 0.2f;
        locAnim["select_location"].speed = (newTime - locAnim["select_location"].time) / slideTime;
        yield return new WaitForSeconds(slideTime);
        locAnim["select_location"].speed = 0;
        locAnim["select_location"].time = newTime;
        LevelSelect.SetLocation(newTime);
    }
    public Material WebMat;

    private void Click(Vector2 pos)
    {
        // While the web panel is up, taps only test its ok and buy buttons and never reach the
        // scene. Buy opens a store page and then closes the panel.
        if (_web.active)
        {
            if (_ok.guiTexture.HitTest(pos))
            {
                _web.SetActiveRecursively(false);
                 
            }
            if (_buy.guiTexture.HitTest(pos))
            {
                Application.OpenURL("https://market.android.com/details?id=com.example.demolitiongame");
                _web.SetActiveRecursively(false);
            }
            return;
        }

        // A miss leaves the name empty. Splitting it gives a single empty part, which matches no
        // case below.
        RaycastHit hit = new RaycastHit();

        string _parsedName = string.Empty;
        if (Physics.Raycast(camera.ScreenPointToRay(pos), out hit, 100))
            _parsedName = hit.transform.name;

        string[] names = _parsedName.Split('_');
        string _name = names[0];
        switch (_name)
        {
            case "LOCATION":
                // Tapping the centred location acts on it; tapping another location within range
                // slides it to the centre instead.
                if (UnityBuiltins.parseInt(names[1]) == _location)
                {
                        // The demo opens levels only for location 0 and shows the web panel for
                        // every other location.
                        if (CONST.IS_DEMO)
                        {
                            if (_location == 0)
                            {
                                SelectLevel();
                            }
                            else
                            {
                                _web.SetActiveRecursively(true);
                            }
                            return;
                        }
                        // Unless all levels are unlocked, the first tap on the last location
                        // stores the like flag, opens the like link and returns. Later taps go on
                        // to its levels.
                        if (!CONST.UNLOCK_ALL_LEVELS)
                            if (_location == PlayerProgressDemolition.LOCATION_COUNT - 1 && !GetLike())
                            {
                                SetLike(true);
                                fbLike.layer = 31;
                                AlwaysFullScreen.OpenURL(CONST.likeLinkFaceBook);
                                return;
                            }

                        // Indices LOCATION_COUNT and LOCATION_COUNT + 1 call the rate and gift
                        // actions instead of opening levels.
                        if (_location == PlayerProgressDemolition.LOCATION_COUNT)
                        {
                            PlayerProgressDemolition.RateApp();
                            return;
                        }
                        if (_location == PlayerProgressDemolition.LOCATION_COUNT + 1)
                        {
                            PlayerProgressDemolition.GiftApp();
                            return;
                        }

                        SelectLevel();
                }
                else if (UnityBuiltins.parseInt(names[1]) <= _maxLoc)
                    StartCoroutine(Sliding(UnityBuiltins.parseInt(names[1])));
                break;
            case "LEVEL":
                // GameObject.Find returns only active objects, so lockobj is null exactly when
                // SelectLevel left this button's lock child inactive.
                GameObject lockobj = GameObject.Find(_parsedName + "/button_locked");
                if (CONST.UNLOCK_ALL_LEVELS || lockobj == null)
                {
                    // Levels are numbered 20 per location, with the bonus location shifted down by
                    // five. For location 2, button LEVEL_7 gives level 47.
                    SetLevel(GetLocation() * 20 + UnityBuiltins.parseInt(names[1]) - (GetLocation() == PlayerProgressDemolition.LOCATION_COUNT - 1 ? 5 : 0));
                    LoadGame();
                }
                else if(CONST.IS_DEMO)
                {
                    // In the demo, locked buttons 15 and higher show the web panel; lower locked
                    // buttons ignore the tap.
                    if(UnityBuiltins.parseInt(names[1])>=15)
                        _web.SetActiveRecursively(true);
                }
                break;
            case "BACK":
                // Back steps from levels to locations and from locations out to the main menu; the
                // Escape key in Update does the same.
                if (levels.active)
                    SelectLocation();
                else if (locations.active)
                    Back();
                break;
        }
    }

    /// <summary>
    /// Keeps the screen object active but hides the objects in hideWhenLoding before the game scene
    /// load starts.
    /// </summary>
    public static void LoadGame()
    {
        _this.gameObject.SetActiveRecursively(true);
        foreach (GameObject obj in _this.hideWhenLoding)
            obj.SetActiveRecursively(false);
        Application.LoadLevel("02_game");
        _this._web.SetActiveRecursively(false);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (levels.active)
                SelectLocation();
            else if (locations.active)
                Back();
        }
        // With no finger down, the state machine returns to WAIT_FOR_DOWN and forgets the tracked
        // finger.
        int _count = Input.touchCount;

        if (_count<=0)
            Reset();
         else
         {
            if (_state == LS_TOUCH_STATE.WAIT_FOR_DOWN)// ждем прихода пальца
            {
                for (int i = 0; i < _count; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        // Speed 0 stops any snap motion in progress, so the new touch starts from
                        // the current frame.
                        locAnim["select_location"].speed = 0;
                        locAnim.Play("select_location");
                        _fingerID = touch.fingerId;
                        _startTouchPosition = touch.position;
                        _state = LS_TOUCH_STATE.WAIT_FOR_UP;       
                    }
                }
            }

            // The state checks are not chained with else, so a touch that began this frame is
            // already tested for movement or release in the same frame.
            if (_state == LS_TOUCH_STATE.WAIT_FOR_UP)
            {
                for (int i = 0; i < _count; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == _fingerID)
                    {
                        if (touch.phase == TouchPhase.Moved)
                        {
                            // A move beyond CAMERA_ROTATION_DISTANCE_K times the screen width
                            // turns the touch into a slide, but only on the locations view. A
                            // release before that counts as a tap, and the state stays WAIT_FOR_UP
                            // until every finger lifts.
                            if ((touch.position - _startTouchPosition).magnitude > CONST.CAMERA_ROTATION_DISTANCE_K * Screen.width
                                && locations.active)
                                _state = LS_TOUCH_STATE.SLIDE;
                        }
                        else if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
                            Click(touch.position);
                    }
                }
            }
            if (_state == LS_TOUCH_STATE.SLIDE)
            {
                for (int i = 0; i < _count; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == _fingerID)
                    {
                        if (touch.phase == TouchPhase.Moved)
                        {
                            // Each move slides by the horizontal distance since the previous move,
                            // then the start point follows the finger.
                            Slide(touch.position.x - _startTouchPosition.x);
                            _startTouchPosition = touch.position;
                        }
                        else if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
                        {

                            // Releasing the finger snaps to a whole location through the
                            // coroutine.
                            StartCoroutine(Sliding());
                        }
                    }
                }
            }
        }
    }
}

public partial class LevelSelect
{
    /// <summary>
    /// Shows the level buttons of the current location. A button's "button_locked" child is active
    /// exactly while its level is not open, so Click finds it only then.
    /// </summary>
    public static void SelectLevel()
    {
        _this.gameObject.SetActiveRecursively(true);
        _this.locations.SetActiveRecursively(false);
        _this.loding.active = false;
        _this._web.SetActiveRecursively(false);
        int location = GetLocation();
        // On the bonus location every object in hideBonus is hidden; elsewhere they are shown.
        bool isBonus = location == PlayerProgressDemolition.LOCATION_COUNT - 1;
        foreach (GameObject obj in _this.hideBonus)
            obj.SetActiveRecursively(!isBonus);
        foreach (Transform tr in _this.levels.transform)
        {
            string[] names = tr.name.Split('_');
            if (names[0] != "LEVEL")
                continue;
            // The same level number that Click computes for this button.
            int level = location * 20 + UnityBuiltins.parseInt(names[1]) - (isBonus ? 5 : 0);
            foreach (Transform child in tr)
                if (child.name == "button_locked")
                    child.gameObject.SetActiveRecursively(tr.gameObject.active && !PlayerProgressDemolition.IsLevelOpen(level));
        }
    }
}
