/*
 * Adapts the generic progress store to this game. At start-up it registers 110 leaderboards, 35
 * achievements and two blobs; it reports scores and achievements through the facade held in
 * openFeint, and it runs the in-app purchase of the super bomb. Level progress lives in a star
 * string in blob 1, and the second part of the class derives pass counts, star totals, open
 * levels, skips and achievement unlocks from it. LevelComplete is the main entry point: it records
 * stars, keeps the high score, submits it and re-checks the achievements. Start must run before
 * any call that reaches openFeint.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public partial class PlayerProgressDemolition : PlayerProgress {
	/// <summary>
	/// Assigned in Start. OpenDashboard, LevelComplete and UnlockAchievement all use it, so Start
	/// must have run first.
	/// </summary>
	private static OpenFeintFacade openFeint;
	
	/// <summary>
	/// Five 20-level locations plus the last, bonus location. Much of the level arithmetic below is
	/// written in terms of this count.
	/// </summary>
	public static int LOCATION_COUNT = 6;
	
	private static string appName = "Demolition 3D";
	private static string key = "YOUR_OPENFEINT_PRODUCT_KEY";
	private static string secret = "YOUR_OPENFEINT_PRODUCT_SECRET";
	private static string id = "YOUR_OPENFEINT_APP_ID";
	
	/// <summary>
	/// CanSkipLevel refuses a skip once this many levels, up to and including the failed one, are
	/// not passed.
	/// </summary>
	public static int MAX_SKIP_COUNT = 3;
	public static int HALF_MAX_SCORE = 100000;
	public static int MAX_SCORE = 1000000;

	public static string DEFAULT_NAME = "Anonymous";

	/// <summary>
	/// A cached copy of the stored player name.
	/// </summary>
	private static string _playerName;
	private static string _playerNameKey = "am_d3d_player_name";
	
	public static void OpenDashboard() {
		openFeint.OpenDashboard();
	}

	public virtual void Start() {
		openFeint = new OpenFeintFacade();
		// The facade is initialized only when it reports neither a logged-in user nor an earlier
		// initialization.
		if (!openFeint.isUserLoggedIn() && !openFeint.isInitialized())
		{
			Debug.Log ("---- INIT OpenFeint ----");
			openFeint.Init(appName, key, secret, id, 1);
		}
	}
	
	public static string GetPlayerName() {
		// Reads PlayerPrefs while the cache is null or empty, and falls back to DEFAULT_NAME when
		// the key is absent.
		if (String.IsNullOrEmpty(_playerName)) {
			_playerName = PlayerPrefs.GetString(_playerNameKey, DEFAULT_NAME);
		}
		return _playerName;
	}
	
	public static void SetPlayerName(string value) {
		_playerName = value;
		// Writes through to PlayerPrefs at once, so the name survives a restart.
		PlayerPrefs.SetString(_playerNameKey, _playerName);
	}

	public override void Init() {
		// Starts purchase setup first; InitCallback later records whether buying is possible.
		Debug.Log (DM3D_Purchase.Init(new AM_Purchase.DeferredResultDelegate(InitCallback)));
		// The static Init loads all stored progress before it returns. Array positions are the
		// indexes the rest of this class relies on: achievements by fixed numbers (7 + location,
		// 13 + location, 20 + i, 34) and by ACHIEVEMENT. Blob 0 holds the skip marker and the
		// first-try count, and blob 1 is the single-slot star string.
		PlayerProgress.Init(
			"am_d3d_",
			new Leaderboard[] {
				new Leaderboard( "Level 1", 691146),
				new Leaderboard( "Level 2", 691156),
				new Leaderboard( "Level 3", 691166),
				new Leaderboard( "Level 4", 691626),
				new Leaderboard( "Level 5", 691636),
				new Leaderboard( "Level 6", 691646),
				new Leaderboard( "Level 7", 691656),
				new Leaderboard( "Level 8", 691666),
				new Leaderboard( "Level 9", 691676),
				new Leaderboard( "Level 10", 691686),
				new Leaderboard( "Level 11", 691696),
				new Leaderboard( "Level 12", 691706),
				new Leaderboard( "Level 13", 691716),
				new Leaderboard( "Level 14", 691726),
				new Leaderboard( "Level 15", 691736),
				new Leaderboard( "Level 16", 691746),
				new Leaderboard( "Level 17", 691756),
				new Leaderboard( "Level 18", 691766),
				new Leaderboard( "Level 19", 691776),
				new Leaderboard( "Level 20", 691786),
				new Leaderboard( "Level 21", 691796),
				new Leaderboard( "Level 22", 691806),
				new Leaderboard( "Level 23", 691816),
				new Leaderboard( "Level 24", 691826),
				new Leaderboard( "Level 25", 691836),
				new Leaderboard( "Level 26", 691846),
				new Leaderboard( "Level 27", 691856),
				new Leaderboard( "Level 28", 691866),
				new Leaderboard( "Level 29", 691876),
				new Leaderboard( "Level 30", 691886),
				new Leaderboard( "Level 31", 691896),
				new Leaderboard( "Level 32", 691906),
				new Leaderboard( "Level 33", 691916),
				new Leaderboard( "Level 34", 691926),
				new Leaderboard( "Level 35", 691936),
				new Leaderboard( "Level 36", 691946),
				new Leaderboard( "Level 37", 691956),
				new Leaderboard( "Level 38", 691976),
				new Leaderboard( "Level 39", 691986),
				new Leaderboard( "Level 40", 691996),
				new Leaderboard( "Level 41", 692006),
				new Leaderboard( "Level 42", 692016),
				new Leaderboard( "Level 43", 692026),
				new Leaderboard( "Level 44", 692036),
				new Leaderboard( "Level 45", 692046),
				new Leaderboard( "Level 46", 692056),
				new Leaderboard( "Level 47", 692066),
				new Leaderboard( "Level 48", 692076),
				new Leaderboard( "Level 49", 692086),
				new Leaderboard( "Level 50", 692096),
				new Leaderboard( "Level 51", 692106),
				new Leaderboard( "Level 52", 692116),
				new Leaderboard( "Level 53", 692126),
				new Leaderboard( "Level 54", 692136),
				new Leaderboard( "Level 55", 692146),
				new Leaderboard( "Level 56", 692156),
				new Leaderboard( "Level 57", 692166),
				new Leaderboard( "Level 58", 692176),
				new Leaderboard( "Level 59", 692186),
				new Leaderboard( "Level 60", 692196),
				new Leaderboard( "Level 71", 897577),
				new Leaderboard( "Level 72", 897587),
				new Leaderboard( "Level 73", 897597),
				new Leaderboard( "Level 74", 897607),
				new Leaderboard( "Level 75", 897617),
				new Leaderboard( "Level 76", 897627),
				new Leaderboard( "Level 77", 897637),
				new Leaderboard( "Level 78", 897647),
				new Leaderboard( "Level 79", 897657),
				new Leaderboard( "Level 80", 897667),
				new Leaderboard( "Level 81", 897677),
				new Leaderboard( "Level 82", 897687),
				new Leaderboard( "Level 83", 897697),
				new Leaderboard( "Level 84", 897707),
				new Leaderboard( "Level 85", 897717),
				new Leaderboard( "Level 86", 897727),
				new Leaderboard( "Level 87", 897737),
				new Leaderboard( "Level 88", 897747),
				new Leaderboard( "Level 89", 897757),
				new Leaderboard( "Level 90", 897767),
				new Leaderboard( "Level 91", 928497),
				new Leaderboard( "Level 92", 928507),
				new Leaderboard( "Level 93", 928517),
				new Leaderboard( "Level 94", 928537),
				new Leaderboard( "Level 95", 928547),
				new Leaderboard( "Level 96", 928557),
				new Leaderboard( "Level 97", 928567),
				new Leaderboard( "Level 98", 928577),
				new Leaderboard( "Level 99", 928587),
				new Leaderboard( "Level 100", 928597),
				new Leaderboard( "Level 101", 928607),
				new Leaderboard( "Level 102", 928617),
				new Leaderboard( "Level 103", 928627),
				new Leaderboard( "Level 104", 928637),
				new Leaderboard( "Level 105", 928647),
				new Leaderboard( "Level 106", 928657),
				new Leaderboard( "Level 107", 928667),
				new Leaderboard( "Level 108", 928677),
				new Leaderboard( "Level 109", 928687),
				new Leaderboard( "Level 110", 928697),
				new Leaderboard( "Level 61", 692206),
				new Leaderboard( "Level 62", 692216),
				new Leaderboard( "Level 63", 692226),
				new Leaderboard( "Level 64", 692236),
				new Leaderboard( "Level 65", 692246),
				new Leaderboard( "Level 66", 692256),
				new Leaderboard( "Level 67", 692266),
				new Leaderboard( "Level 68", 692276),
				new Leaderboard( "Level 69", 692286),
				new Leaderboard( "Level 70", 692296),
			},
			new Achievement[] {
				new Achievement( "Novice", "Achieve all stars on 3 levels.", 895862),
				new Achievement( "Amateur", "Achieve all stars on 7 levels.", 895872),
				new Achievement( "Medal Winner", "Achieve all stars on 15 levels.", 895882),
				new Achievement( "Honourable", "Achieve all stars on 25 levels.", 895892),
				new Achievement( "Master", "Achieve all stars on 40 levels.", 895902),
				new Achievement( "Glorious", "Achieve all stars on 55 levels.", 895922),
				new Achievement( "I'm the Legend", "Achieve all stars on 70 levels.", 895942),
				new Achievement( "London Gold", "Pass all levels of London for gold.", 895962),
				new Achievement( "Paris Gold", "Pass all levels of Paris for gold.", 895972),
				new Achievement( "New York Gold", "Pass all levels of New York for gold.", 896012),
				new Achievement( "Cairo Gold", "Pass all levels of Cairo for gold.", 1216152),
				new Achievement( "Shanghai Gold", "Pass all levels of Shanghai for gold.", 1269962),
				new Achievement( "Bonus Gold", "Pass all bonus levels for gold.", 896042),
				new Achievement( "Goodbye London", "Pass all levels of London.", 896072),
				new Achievement( "Goodbye Paris", "Pass all levels of Paris.", 896232),
				new Achievement( "Goodbye New York", "Pass all levels of New York.", 896262),
				new Achievement( "Goodbye Cairo", "Pass all levels of Cairo.", 1216142),
				new Achievement( "Goodbye Shanghai", "Pass all levels of Shanghai.", 1269992),
				new Achievement( "Want more", "Pass all bonus levels.", 896282),
				new Achievement( "Congratulations", "Pass absolutely all.", 896292),
				new Achievement( "Starter", "Pass the 1st level.", 896302),
				new Achievement( "Rookie", "Pass 5 levels.", 896312),
				new Achievement( "Student", "Pass 10 levels.", 896322),
				new Achievement( "Advanced", "Pass 20 levels.", 896332),
				new Achievement( "That's It", "Pass 30 levels.", 896342),
				new Achievement( "The Best", "Pass 50 levels.", 896352),
				new Achievement( "Thrifty", "Pass the level using only 1 bomb.", 896362),
				new Achievement( "Wasteful", "Pass the leve using 8 bombs.", 896372),
				new Achievement( "Lucky", "Pass the level from the first try.", 896382),
				new Achievement( "Sharpshooter", "Pass 3 levels from the first try.", 896392),
				new Achievement( "Prof", "Pass 5 levels from the first try.", 896402),
				new Achievement( "Who's the Daddy?", "Pass 10 levels from the first try.", 896412),
				new Achievement( "Twitter", "Posted the score to Twitter.", 896422),
				new Achievement( "Facebook", "Posted the score to Facebook", 896432),
				new Achievement( "Super Bomb", "Buy Super Bomb", 1269972)
			},
			new Blob[] {
				new BlobInt( "CampProg" , 2),
				new BlobString( "Ach" , 1)
			});
		// Russian titles, matched by index to the achievements above. UnlockAchievement picks from
		// this list when the language is Russian, so both lists must keep the same order and the
		// same length of 35.
		_achievementsRU = new string[] {
			"Новичек",
			"Любитель",
			"Медалист",
			"Почесный взрыватель",
			"Мастер",
			"Великий взрыватель",
			"Я легенда",
			"Золото Лондона",
			"Золото Парижа",
			"Золото Нью Йорка",
			"Золото Каира",
			"Золото Шанхая",
			"Золото за бонусы",
			"Прощай Лондон",
			"Прощай Париж",
			"Прощай Нью Йорк",
			"Прощай Каир",
			"Прощай Шанхай",
			"Хочу еще",
			"Поздравляем!",
			"Первый пошел",
			"Салага",
			"Студент",
			"Продвинутый",
			"То, что надо",
			"Лучший",
			"Экономный",
			"Транжира",
			"Везунчик",
			"Меткий",
			"Спец",
			"Кто тут папочка?",
			"Твиттер",
			"Фейсбук",
			"Супер бомба"
		};
	}
	
	private static string[] _achievementsRU;

	/// <summary>
	/// Sets the displayed name, then re-derives achievements from the stored progress.
	/// </summary>
	protected virtual void UserLogin(string OFName) {
		MainMenu.SetPlayerName(OFName);
		UnlockAllAchievementFromProgress();
	}
	
	/// <summary>
	/// Sums locations 0 to LOCATION_COUNT - 2 and leaves out the bonus location; with 6 locations,
	/// that covers at most 100 levels.
	/// </summary>
	public static int GetPassCount () {
		int passCount = 0;
		int i;
		for (i = 0; i < LOCATION_COUNT - 1; i++) {
			passCount += GetPassCount(i);
		}
		return passCount;
	}
	
	/// <summary>
	/// Hides the base static method and forwards to it unchanged.
	/// </summary>
	public static void NewHighScore(int leaderboard, long value) {
		PlayerProgress.NewHighScore(leaderboard, value);
	}
	
	/// <summary>
	/// Re-checks achievements from the stored progress, then refreshes the menu cups.
	/// </summary>
	protected virtual void ProgressLoaded() {
		UnlockAllAchievementFromProgress();
		MainMenu.showCup = false;
		MainMenu.SetCups ();
	}
	
	/// <summary>
	/// Maps a zero-based level number to its position in the star string. Levels 0 to 59 keep their
	/// number, levels 60 to 99 move up by 10, and levels from 100 on move down by (LOCATION_COUNT -
	/// 4) * 20 = 40. For example, level 65 gives 75 and level 100 gives 60, so the bonus levels
	/// take positions 60 to 69.
	/// </summary>
	public static int LevelNumberToLeaderboardNumber(int levelNumber) {
		int res = levelNumber;
		if (levelNumber >= 60 && levelNumber < (LOCATION_COUNT - 1) * 20) {
			res += 10;
		} else if (levelNumber >= (LOCATION_COUNT - 1) * 20) {
			res -= (LOCATION_COUNT - 4) * 20;
		}
		return res;
	}
	
	public static void LevelComplete(int number, int points, int starCount) {
		Debug.Log ("LevelComplete");
		int l = LevelNumberToLeaderboardNumber(number);
		int passCounter = GetPassCount();
		string s = string.Empty;
		// Builds a string of (LOCATION_COUNT - 1) * 20 + 10 = 110 characters, blank except for the
		// star digit at position l. BlobString merges it one character at a time, so the blanks
		// keep existing entries and a digit only replaces a lower one. For example, a stored '2'
		// stays '2' after a 1-star pass, and a 0-star pass still marks the level as passed.
		for (int i = 0; i < (LOCATION_COUNT - 1) * 20 + 10; i++) {
			s += (i != l ? " " : starCount.ToString ("0"));
		}
		PlayerProgress.SetBlobValue (1, 0, s);
		// Unlike the star string, the leaderboard is indexed by number itself, both here and in
		// the submission.
		PlayerProgressDemolition.NewHighScore(number, points);
		openFeint.SubmitScore(PlayerProgress._leaderboards[number].ofID.ToString(), points);
		// Every completion re-derives all progress-based achievements and unlocks any that are
		// newly earned.
		UnlockAllAchievementFromProgress();
	}

	public static void RateApp() {
	}

	public static void GiftApp() {
	}
	
	public static void TwitterAchievement() {
		PlayerProgressDemolition.UnlockAchievement((int)ACHIEVEMENT.TWITTER);
	}

	public static void FacebookAchievement() {
		PlayerProgressDemolition.UnlockAchievement((int)ACHIEVEMENT.FACEBOOK);
	}
	
	public static void OneBombPass() {
		UnlockAchievement((int)ACHIEVEMENT.THRIFTY);
	}
	
	public static void EightBombsPass() {
		UnlockAchievement((int)ACHIEVEMENT.WASTEFUL);
	}
	
	public static void OneTry() {
		// Slot 1 of blob 0 counts first-try passes. After the increment it is at least 1, so Lucky
		// unlocks on every call, and the others unlock at 3, 5 and 10.
		int passCount = PlayerProgress.GetBlobValueInt(0, 1);
		passCount++;
		if (passCount >= 1) {
			UnlockAchievement((int)ACHIEVEMENT.LUCKY);
		}
		if (passCount >= 3) {
			UnlockAchievement((int)ACHIEVEMENT.SHARPSHOOTER);
		}
		if (passCount >= 5) {
			UnlockAchievement((int)ACHIEVEMENT.PROF);
		}
		if (passCount >= 10) {
			UnlockAchievement((int)ACHIEVEMENT.DADDY);
		}
		// BlobInt keeps the larger of the old and new values, so the count only grows.
		PlayerProgress.SetBlobValueInt(0, 1, passCount);
	}

	public static bool UnlockAchievement(int achievement) {
		bool unlock = PlayerProgress.UnlockAchievement(achievement);
		if (unlock) {
						// The banner shows only on a first unlock, with the title taken from
						// _achievementsRU when Localization reports Russian.
						AchievementShow.Show (0, (!Localization.IsRussian ()) ? PlayerProgress._achievements [achievement].title : _achievementsRU [achievement]);
		}
		// The facade is told on every call, even for an achievement that is already unlocked; the
		// long id is cast to int.
		openFeint.UnlockAchievement((int) PlayerProgress._achievements[achievement].ofID);
		return unlock;
	}

	/// <summary>
	/// Receives the result of purchase setup, started either from Init or from the retry in
	/// UseAerobomb. UseAerobomb buys only while this result is true.
	/// </summary>
	private static void InitCallback(bool result) {
		Debug.Log ("InitCallback " + result);
		_canPurchase = result;
	}

	private static bool _canPurchase = false;

	public static bool IsAerobombAvailable() {
		// Reports the flag kept by AM_Purchase, which is a separate value from the _canPurchase
		// that UseAerobomb checks.
		return AM_Purchase.canPurchase;
	}

	private static void BuyCallback(bool result) {
		Debug.Log ("BuyCallback " + result);
		// Shows the success or failure text in the language that Localization picks.
		AchievementShow.Show (0, (!result) ? ((!Localization.IsRussian()) ? "InApp Purchase failed" : "Ошибка покупки") : ((!Localization.IsRussian()) ? "InApp Purchase done" : "Покупка прошла успешно"));
		if (result) {
			// Index 34 is Super Bomb, the last entry in the Init list.
			UnlockAchievement (34);
		}
		// Passes the result to the callback that UseAerobomb stored.
		_callback(result);
	}

	/// <summary>
	/// Holds only the latest request's callback; a second UseAerobomb call before BuyCallback
	/// replaces the first.
	/// </summary>
	private static Action<bool> _callback;
	
	public static void UseAerobomb(Action<bool> callback) {
		// The first call, made while this PlayerPrefs key is absent, sets the key and grants the
		// bomb without a purchase. Later calls go through the store.
		if (!PlayerPrefs.HasKey ("am_d3d__bl_CampProg")) {
			PlayerPrefs.SetInt("am_d3d__bl_CampProg", 0);
			callback (true);
			return;
		}
		// Shows a waiting message before the store is asked.
		AchievementShow.Show (0, (!Localization.IsRussian ()) ? "!Waiting..." : "!Ожидание...");
		if (_canPurchase) {
			_callback = callback;
			DM3D_Purchase.BuyItem (DM3D_ITEM.ITEM_SUPER_BOMB, new AM_Purchase.DeferredResultDelegate(PlayerProgressDemolition.BuyCallback));			
		} else {	
			AchievementShow.Show (0, (!Localization.IsRussian ()) ? "InApp Purchase failed" : "Ошибка покупки");
			DM3D_Purchase.Init(new AM_Purchase.DeferredResultDelegate(PlayerProgressDemolition.InitCallback));
			callback(false);
		}
	}
	
	public override void Main() {
	}
}

/// <summary>
/// Progress read from the blobs Init creates. Blob 1 slot 0 is the star string LevelComplete
/// writes: the character at a level's leaderboard number is ' ' while the level is not passed, else
/// its star count. Blob 0 slot 0 is the furthest level opened by a skip, slot 1 the first-try passes.
/// </summary>
public partial class PlayerProgressDemolition {
	/// <summary>
	/// Location i holds levels i*20 on; the last one, the bonus location, holds 10.
	/// </summary>
	private static int GetLevelCount(int location) {
		return location == LOCATION_COUNT - 1 ? 10 : 20;
	}

	/// <summary>
	/// The level's stars, or -1 while it is not passed.
	/// </summary>
	private static int GetStars(int level) {
		// Reads the whole star string on each call. The slot stays empty until the first
		// LevelComplete, so before that every level counts as not passed.
		string stars = PlayerProgress.GetBlobValue(1, 0);
		int l = LevelNumberToLeaderboardNumber(level);
		// A digit converts by subtracting '0', so '3' gives 3; a position past the end of the
		// string, or one holding a space, gives -1.
		return (l < stars.Length && stars[l] != ' ') ? stars[l] - '0' : -1;
	}

	/// <summary>
	/// Counts the levels of one location that have a star entry, including those with 0 stars.
	/// </summary>
	public static int GetPassCount(int location) {
		int count = 0;
		for (int i = 0; i < GetLevelCount(location); i++) {
			if (GetStars(location * 20 + i) >= 0) count++;
		}
		return count;
	}

	public static int GetLocationStarCount(int location) {
		int count = 0;
		for (int i = 0; i < GetLevelCount(location); i++) {
			// Taking the max with 0 turns the -1 of an unpassed level into 0.
			count += Mathf.Max(0, GetStars(location * 20 + i));
		}
		return count;
	}

	public static bool IsLastLevelPass() {
		// Checks level 99, the last of the fifth location, which sits at star position 109.
		return GetStars((LOCATION_COUNT - 1) * 20 - 1) >= 0;
	}

	/// <summary>
	/// A failed level may be skipped while fewer than MAX_SKIP_COUNT levels up to and including it
	/// are not passed; the skip opens the next level.
	/// </summary>
	public static bool CanSkipLevel(int level) {
		int notPassed = 0;
		// Counts from level 0, so every unpassed earlier level counts, not only recent ones. For
		// example, with levels 4 and 9 unpassed, a failed level 12 gives 3 and the skip is
		// refused.
		for (int i = 0; i <= level; i++) {
			if (GetStars(i) < 0) notPassed++;
		}
		if (notPassed >= MAX_SKIP_COUNT) return false;
		// A true answer also records the skip: blob 0 slot 0 becomes level + 1, and BlobInt's max
		// merge keeps the furthest skip.
		PlayerProgress.SetBlobValueInt(0, 0, level + 1);
		return true;
	}

	/// <summary>
	/// The first level of a location is open, and so is a level whose previous one is passed or
	/// that a skip reached.
	/// </summary>
	public static bool IsLevelOpen(int level) {
		// The modulo test runs first, so level 0 never reads level -1.
		return level % 20 == 0 || GetStars(level - 1) >= 0 || level <= PlayerProgress.GetBlobValueInt(0, 0);
	}

	/// <summary>
	/// Unlocks what the star string earns, as the achievement titles in Init say.
	/// </summary>
	public static void UnlockAllAchievementFromProgress() {
		// Thresholds in list order: achievements 0 to 6 by the total of levels with three stars,
		// and 20 to 25 by the total of levels passed.
		int[] allStarsNeeded = new int[] { 3, 7, 15, 25, 40, 55, 70 };
		int[] passNeeded = new int[] { 1, 5, 10, 20, 30, 50 };
		int allStars = 0;
		int passed = 0;
		bool allPassed = true;
		// Walks all six locations, bonus included, unlike the no-argument GetPassCount.
		for (int location = 0; location < LOCATION_COUNT; location++) {
			int locationAllStars = 0;
			for (int i = 0; i < GetLevelCount(location); i++) {
				int stars = GetStars(location * 20 + i);
				if (stars >= 0) passed++;
				// Only exactly 3 stars counts toward the all-stars totals.
				if (stars == 3) locationAllStars++;
			}
			allStars += locationAllStars;
			// 7 + location reaches the gold achievements 7 to 12, with location 5 as bonus gold.
			// Likewise, 13 + location below reaches the finish achievements 13 to 18, and any
			// unfinished location blocks ALL_PASS.
			if (locationAllStars == GetLevelCount(location)) UnlockAchievement(7 + location);
			if (GetPassCount(location) == GetLevelCount(location)) UnlockAchievement(13 + location);
			else allPassed = false;
		}
		for (int i = 0; i < allStarsNeeded.Length; i++) {
			// Each run calls UnlockAchievement for every threshold already met, so the facade
			// hears these again each time, although the banner shows only once.
			if (allStars >= allStarsNeeded[i]) UnlockAchievement(i);
		}
		if (allPassed) UnlockAchievement((int)ACHIEVEMENT.ALL_PASS);
		for (int i = 0; i < passNeeded.Length; i++) {
			if (passed >= passNeeded[i]) UnlockAchievement(20 + i);
		}
	}
}
