/*
 * Shows a sequence of full-screen splash images that fade in and out on a timer, then loads a
 * scene additively and destroys itself and its overlay objects. Start loads three images from
 * StreamingAssets into a fresh four-slot array and keeps an inspector texture for the last slot,
 * then Start_ scales the logo and shows the first image. Update runs a countdown in _time that
 * Click also rewrites: each image gets a fade-in, a display phase and a fade-out, and a touch can
 * shorten the current phase. The remaining declarations are serializable enums.
 */
using System;

[Serializable]
public class AndroidLoader : UnityEngine.MonoBehaviour
{
    
    public float displayTime;
    
    public float fadeTime;
    
    public float minFadeTime;
    
    public string sceneName;
    
    public UnityEngine.GameObject logo;
    
    public UnityEngine.GameObject dirt;
    
    public UnityEngine.GameObject text;
    
    public UnityEngine.Texture[] _splashTextures;
    
    private float _time;
    
    private int _currentTexture;
    
    private float _aspect;
    
    private bool _canShow;
    
    private bool _clickFlag;
    
    public AndroidLoader() : 
            base()
    {
        // Update subtracts Time.deltaTime, so these are seconds: with the defaults each image
        // takes 1 s to fade in, shows for 2 s and takes 1 s to fade out.
        this.displayTime = 2f;
        this.fadeTime = 1f;
        this.minFadeTime = 0.5f;
        this._canShow = true;
    }
    
    public virtual void Awake()
    {
        this._time = this.fadeTime * 2f + this.displayTime;
        // The logo and text stay hidden until SetNextTexture reaches the last slot.
        this.logo.active = false;
        this.text.active = false;
    }
    
    public virtual System.Collections.IEnumerator Start()
    {
        // This keeps Update idle until the images have loaded and Start_ has picked the first one.
        this._canShow = false;
        // This is read before the array is replaced, so the inspector array needs at least three
        // entries.
        UnityEngine.Texture backupTexture = this._splashTextures[2];
        this._splashTextures = new UnityEngine.Texture[4];
        UnityEngine.WWW www = new UnityEngine.WWW("file://" + UnityEngine.Application.dataPath + "/StreamingAssets/00.png");
        yield return www;
        // A failed load leaves its slot null, and SetNextTexture skips null slots.
        if (www.error == null) {
            this._splashTextures[0] = www.texture;
        } else {
            UnityEngine.Debug.Log(www.error);
        }
        www = new UnityEngine.WWW("file://" + UnityEngine.Application.dataPath + "/StreamingAssets/01.png");
        yield return www;
        if (www.error == null) {
            this._splashTextures[1] = www.texture;
        } else {
            UnityEngine.Debug.Log(www.error);
        }
        www = new UnityEngine.WWW("file://" + UnityEngine.Application.dataPath + "/StreamingAssets/02.png");
        yield return www;
        if (www.error == null) {
            this._splashTextures[2] = www.texture;
        } else {
            UnityEngine.Debug.Log(www.error);
        }
        this._canShow = true;
        // The inspector texture becomes the last slot, which is shown together with the logo and
        // text.
        this._splashTextures[3] = backupTexture;
        this.Start_();
    }
    
    public virtual void Start_()
    {
        this._aspect = (1f * UnityEngine.Screen.width) / UnityEngine.Screen.height;
        this._currentTexture = -1;
        // The logo is scaled relative to a 1024-pixel-wide screen, so on a 2048-wide screen its
        // inset width and height double. Its x and y offsets are not changed.
        float factor = (1f * UnityEngine.Screen.width) / 1024;
        float tempX = this.logo.guiTexture.pixelInset.width * factor;
        UnityEngine.Rect tempRect = this.logo.guiTexture.pixelInset;
        tempRect.width = tempX;
        this.logo.guiTexture.pixelInset = tempRect;
        float tempY = this.logo.guiTexture.pixelInset.height * factor;
        UnityEngine.Rect tempRect1 = this.logo.guiTexture.pixelInset;
        tempRect1.height = tempY;
        this.logo.guiTexture.pixelInset = tempRect1;
        // SetNextTexture increments before it reads, so the index starts one before the first image.
        this.SetNextTexture();
    }
    
    public virtual void Update()
    {
        if (!this._canShow) {
            return ;
        }
        // A pending touch is applied only before the last image. The flag stays set until Click or
        // SetNextTexture clears it.
        if (this._clickFlag && this._currentTexture < this._splashTextures.Length - 1) {
            this.Click();
        }
        this._time = this._time - UnityEngine.Time.deltaTime;
        this.InputUpdate(UnityEngine.Time.deltaTime);
        // When the countdown ends, the timer is reset to a full cycle and the next image starts.
        if (this._time <= 0) {
            this._time = this.fadeTime * 2f + this.displayTime;
            this.SetNextTexture();
        }
        // In the fade-in phase, alpha rises from 0 to 0.5. With the defaults, _time 3.5 gives 0.5
        // * (4 - 3.5) / 1 = 0.25.
        if (this._time > this.fadeTime + this.displayTime) {
            this.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f * (this.fadeTime * 2f + this.displayTime - this._time) / this.fadeTime);
            if (this._currentTexture == this._splashTextures.Length - 1) {
                this.logo.guiTexture.color = this.guiTexture.color;
                // The text fades in to full opacity in a fixed yellow.
                this.text.guiText.material.color = new UnityEngine.Color(1f, 0.9647059f, 0f, (this.fadeTime * 2f + this.displayTime - this._time) / this.fadeTime);
            }
        } else if (this._time > this.fadeTime) {
            // On the last image, loading starts on the first frame of the display phase. Disabling
            // the component stops further Update calls, so the fade-out never runs.
            if (this._currentTexture == this._splashTextures.Length - 1) {
                this.StartCoroutine_Auto(this.LoadApplication());
                this.enabled = false;
            }
            this.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f);
        } else {
            // In the fade-out phase, alpha falls from 0.5 to 0 as _time reaches 0.
            this.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f * this._time / this.fadeTime);
        }
    }
    
    private void SetNextTexture()
    {
        this._currentTexture = this._currentTexture + 1;
        if (this._currentTexture == this._splashTextures.Length - 1) {
            this.logo.active = true;
            this.text.active = true;
        }
        // This is reached when the last slot is null and the recursion runs past the end of the
        // array.
        if (this._currentTexture >= this._splashTextures.Length) {
            this.StartCoroutine_Auto(this.LoadApplication());
        } else {
            UnityEngine.Texture texture = this._splashTextures[this._currentTexture];
            // A null or destroyed texture tests false. The recursion then moves on to the next
            // slot.
            if (!texture) {
                this.SetNextTexture();
                return ;
            }
            this.guiTexture.texture = texture;
            float textureAspect = (1f * texture.width) / texture.height;
            // The sign flips the comparison. Earlier images fit inside the screen, while the last
            // one covers it and is cropped. For a 16:9 screen and a 4:3 image, earlier slots match
            // the screen height and the last slot matches the screen width.
            int factor = ((this._currentTexture == this._splashTextures.Length - 1) ? 1 : -1);
            float x = 0;
            float y = 0;
            if (!(textureAspect * factor >= this._aspect * factor)) {
                x = UnityEngine.Screen.width;
                y = (1f * UnityEngine.Screen.width) / texture.width * texture.height;
            } else {
                y = UnityEngine.Screen.height;
                x = (1f * UnityEngine.Screen.height) / texture.height * texture.width;
            }
            // The inset is centred on the texture's position.
            this.guiTexture.pixelInset = new UnityEngine.Rect(-x * 0.5f, -y * 0.5f, x, y);
            // The image starts fully transparent, and Update fades it in.
            this.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0);
        }
        // This drops any touch that was pending for the previous image.
        this._clickFlag = false;
    }
    
    private System.Collections.IEnumerator LoadApplication()
    {
        for (int i = 0; i < this._splashTextures.Length; i++) {
            this._splashTextures[i] = null;
        }
        this._splashTextures = null;
        // The loader objects are destroyed only once the additive load has finished.
        yield return UnityEngine.Application.LoadLevelAdditiveAsync(this.sceneName);
        UnityEngine.Object.Destroy(this.gameObject);
        UnityEngine.Object.Destroy(this.dirt);
        UnityEngine.Object.Destroy(this.logo);
        UnityEngine.Object.Destroy(this.text);
    }
    
    private void Click()
    {
        // Touches are ignored during the first minFadeTime seconds of the fade-in. The flag stays
        // set, so the touch is retried on the next frame.
        if (this._time > this.fadeTime * 2f + this.displayTime - this.minFadeTime) {
            return ;
        }
        if (this._time > this.fadeTime + this.displayTime) {
            // This mirrors the remaining fade-in into the fade-out at the same alpha. With the
            // defaults, _time 3.2 (alpha 0.4) becomes 0.8 (alpha 0.4).
            this._time = this.fadeTime * 2f + this.displayTime - this._time;
            this._clickFlag = false;
        } else if (this._time > this.fadeTime) {
            // A touch during the display phase jumps straight to the start of the fade-out. During
            // the fade-out, a touch changes nothing.
            this._time = this.fadeTime;
            this._clickFlag = false;
        }
    }
    
    private void InputUpdate(float deltaTime)
    {
        // Any touch that begins this frame sets the flag, which Update passes to Click.
        int touchCount = UnityEngine.Input.touchCount;
        for (int i = 0; i < touchCount; i++) {
            if (UnityEngine.Input.GetTouch(i).phase == UnityEngine.TouchPhase.Began) {
                this._clickFlag = true;
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
[Serializable]
public enum HEIGHT_PLANE_TYPE
{
    DEFAULT,
    GREEN,
    GOLD,
}
[Serializable]
public enum FINGER_PHASE
{
    DEFAULT,
    TAP_2D,
    TAP_3D,
    SLIDE,
}
[Serializable]
public enum FILE_MODE
{
    DEFAULT,
    PARAMETERS,
    BEAMS,
    ZONES,
    TRIANGLES,
    PILES,
    JOINTS,
    HINTS,
    CAMERA,
    DECOR,
    ANIM,
}
[Serializable]
public enum TRIANGLE_SIDE
{
    LEFT,
    RIGHT,
    UP,
    DOWN,
}
[Serializable]
public enum TRIANGLE_POSITION
{
    LOW,
    MIDDLE,
    HIGH,
}
[Serializable]
public enum ACHIEVEMENT
{
    NOVICE,
    AMAUTEUR,
    WINNER,
    HONOURABLE,
    MASTER,
    GLORIOUS,
    LEGEND,
    L_GOLD,
    P_GOLD,
    NY_GOLD,
    C_GOLD,
    SH_GOLD,
    B_GOLD,
    L_PASS,
    P_PASS,
    NY_PASS,
    C_PASS,
    SH_PASS,
    B_PASS,
    ALL_PASS,
    STARTER,
    ROOKIE,
    STUDENT,
    ADVANCED,
    THATsIT,
    BEST,
    THRIFTY,
    WASTEFUL,
    LUCKY,
    SHARPSHOOTER,
    PROF,
    DADDY,
    TWITTER,
    FACEBOOK,
    SUPER_BOMB,
}
[Serializable]
public enum ZONE_TYPE
{
    DEFAULT,
    RED,
    GREEN,
    GOLD,
}
[Serializable]
public enum BEAM_TYPE
{
    DEFAULT,
    WOOD,
    CONCRETE,
    STEEL,
    UNBREAKABLE,
    TRIANGLE,
}
[Serializable]
public enum TOUCH_STATE
{
    DEFAULT,
    WAIT_FOR_FIRST_FINGER,
    WAIT_FOR_SECOND_FINGER,
    WAIT_FOR_ROTATE_CAMERA,
    WAIT_FOR_ZOOM_CAMERA,
    WAIT_FOR_MOVE_REMOVE_BOMB,
}
[Serializable]
public enum BOMB_TYPE
{
    DEFAULT,
    NORMAL,
    DOUBLE,
    SPECIAL,
    VACUUM,
}
[Serializable]
public enum LS_TOUCH_STATE
{
    DEFAULT,
    WAIT_FOR_DOWN,
    WAIT_FOR_UP,
    SLIDE,
}
[Serializable]
public enum MENU_MODE
{
    DEFAULT,
    SETUP,
    VIEW,
    PAUSE,
    CLOSE_PAUSE,
    RESTORE,
    EXPLODE,
    END,
    END_LOOSE,
    CLOSE_END,
    CLOSE_END_LOOSE,
}
[Serializable]
public enum LOCALIZATION
{
    DEFAULT,
    ENGLISH,
    RUSSIAN,
}
[Serializable]
public enum PLAYER_PROGRESS_STATE
{
    OFFLINE,
    /// <summary>
    /// The members after this one continue from 2, so they take the values 3 to 6, and no member
    /// has the value 1.
    /// </summary>
    WAIT = 2,
    DOWNLOAD_BLOB,
    SUBMIT_HIGHT_SCORE,
    UNLOCK_ACHIEVEMENT,
    UPLOAD_BLOB,
}
[Serializable]
public enum BUTTON_LAYER
{
    DEFAULT,
    /// <summary>
    /// BOMB, PAUSE and END take 9, 10 and 11. CUPS restarts at 9, so CUPS, LAPTOP and ABOUT share
    /// those values.
    /// </summary>
    VIEW = 8,
    BOMB,
    PAUSE,
    END,
    CUPS = 9,
    LAPTOP,
    ABOUT,
}
