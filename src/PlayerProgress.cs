/*
 * Keeps the game's leaderboards, achievements and blobs in static arrays and gives index-based
 * access to them. One instance survives scene loads. When checkForInstance is set, Awake destroys
 * any later copy; otherwise it calls the virtual Init, which a subclass uses to call the static
 * Init with its prefix and arrays. The static Init must run before the other static methods,
 * because every Load and Save reads the prefix through GetKeyPefix and the arrays it sets.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class PlayerProgress : MonoBehaviour {
	protected static PlayerProgress _this;
	
	public bool checkForInstance = true;

	protected static string PLAYER_PREFS_PREFIX;
	protected static string USER_ID_KEY = "uid";

	protected static string _current_user_id = string.Empty;
	
	protected static Leaderboard[] _leaderboards = new Leaderboard[0];
	protected static Achievement[] _achievements = new Achievement[0];
	protected static Blob[] _blobs = new Blob[0];
	
	private static bool _mustDownload = false;
	private static bool _mustUpload = false;
	private static bool _isProcessing = false;
	private static int _current = 0;
	private static PLAYER_PROGRESS_STATE _state = PLAYER_PROGRESS_STATE.OFFLINE;
	
	public virtual void Awake() {
		// If checkForInstance is false, a second instance is not destroyed and runs Init again.
		if (!_this) {
			_this = this;
		} else if (checkForInstance) {
			Object.Destroy(gameObject);
			return;
		}
		Object.DontDestroyOnLoad(gameObject);
		Init();
	}

	public virtual void Init() {
	}
	
	public static string GetKeyPefix() {
		// With prefix "am_d3d_" and no stored user id, this returns "am_d3d__".
		return PLAYER_PREFS_PREFIX + _current_user_id + "_";
	}

	public static void Init(string prefix, Leaderboard[] leaderboards, Achievement[] achievements, Blob[] blobs) {
		PLAYER_PREFS_PREFIX = prefix;
		// The user id is read from the prefix plus "uid"; if that key is absent, the id is empty.
		_current_user_id = PlayerPrefs.GetString(PLAYER_PREFS_PREFIX + USER_ID_KEY, string.Empty);
		_leaderboards = leaderboards;
		_achievements = achievements;
		_blobs = blobs;
		Load ();
	}
	
	private static void Load() {
		int i;
		for (i = 0; i < Extensions.get_length (_achievements); i++) {
			_achievements[i].Load();
		}
		int j;
		for (j = 0; j < Extensions.get_length (_leaderboards); j++) {
			_leaderboards[j].Load();
		}
		int k;
		for (k = 0; k < Extensions.get_length (_blobs); k++) {
			_blobs[k].Load();
		}
	}
	
	public static void NewHighScore(int leaderboard,long value) {
		// Only a strictly higher value is kept. It is then marked as not yet submitted and saved
		// at once.
		if (value > _leaderboards[leaderboard].score) {
			_leaderboards[leaderboard].score = value;
			_leaderboards[leaderboard].isSubmit = false;
			_leaderboards[leaderboard].Save ();
		}
	}
	
	public static int GetScore(int id) {
		// The long score is cast to int here, so GetTotalScore sums int values.
		return (int)_leaderboards[id].score;
	}
	
	public static int GetTotalScore() {
		int res = 0;
		int i;
		for (i = 0; i < Extensions.get_length (_leaderboards); i++) {
			res += GetScore(i);
		}
		return res;
	}
	
	public static bool UnlockAchievement(int achievement) {
		bool res;
		// Returns true only for the first unlock; later calls change nothing and return false.
		if (!_achievements[achievement].isUnlock) {
			_achievements[achievement].isUnlock = true;
			_achievements[achievement].isSubmit = false;
			_achievements[achievement].Save ();
			res = true;
		} else {
			res = false;
		}
		return res;
	}
	
	public static bool IsUnlockAchievement(int achievement) {
		// An index past the end gives false instead of an exception. The title and description
		// getters below return an empty string in the same way.
		return ((achievement <= Extensions.get_length (_achievements) - 1) ? _achievements[achievement].isUnlock : false);
	}
	
	public static string GetAchievementTitle(int achievement) {
		return ((achievement <= Extensions.get_length (_achievements) - 1) ? _achievements[achievement].title : string.Empty);
	}
	
	public static string GetAchievementDescription(int achievement) {
		return ((achievement <= Extensions.get_length (_achievements) - 1) ? _achievements[achievement].description : string.Empty);
	}

	public static void SetBlobValue(int id1, int id2, string value) {
		// id1 picks the blob and id2 the slot; the blob's merge rule decides what is stored.
		_blobs[id1].SetValue(id2, value);
	}
	
	public static void SetBlobValueInt(int id1, int id2, int value) {
		SetBlobValue(id1, id2, value.ToString ());
	}

	public static void SetBlobValueFloat(int id1, int id2, float value) {
		SetBlobValue(id1, id2, value.ToString ());
	}
	
	public static string GetBlobValue(int id1, int id2) {
		return _blobs[id1].GetValue(id2);
	}
	
	public static int GetBlobValueInt(int id1, int id2) {
		return UnityBuiltins.parseInt (GetBlobValue (id1, id2));
	}
	
	public static float GetBlobValueFloat(int id1, int id2) {
		return UnityBuiltins.parseFloat (GetBlobValue (id1, id2));
	}
	
	public virtual void Main() {
	}
}
