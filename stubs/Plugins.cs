// Stand-ins for the platform plug-ins the game calls: the social wall posts, the online leaderboard
// and sign-in service, the in-app billing and the full-screen web view. None of these services is
// here; each stand-in says what would be sent, nobody is signed in, and billing answers unpaid.
using System;
using UnityEngine;

public static class SocialIntegrationBinding
{
	// The device's language: the first two letters of LANG ("ru_RU.UTF-8" gives "ru").
	public static string GetDeviceLanguage()
	{
		string lang = System.Environment.GetEnvironmentVariable("LANG") ?? "";
		return lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "";
	}
	public static void FaceBookWallPost(string text) => Debug.Log("Facebook post: " + text);
	public static void TwitterWallPost(string text) => Debug.Log("Twitter post: " + text);
}

public class OpenFeintFacade
{
	static bool initialized;
	public bool isInitialized() => initialized;
	public bool isUserLoggedIn() => false;
	public void Init(string appName, string key, string secret, string id, int flags)
	{
		initialized = true;
		Debug.Log("OpenFeint init " + appName);
	}
	public void OpenDashboard() => Debug.Log("OpenFeint dashboard (no user signed in)");
	public void SubmitScore(string leaderboardId, long score) => Debug.Log("OpenFeint score " + score + " to " + leaderboardId);
	public void UnlockAchievement(int achievementId) => Debug.Log("OpenFeint achievement " + achievementId);
}

public static class AM_Purchase
{
	public delegate void DeferredResultDelegate(bool result);
	/// <summary>False: nothing can be bought here. Only a test's own call sets it.</summary>
	public static bool canPurchase;
}

public enum DM3D_ITEM { ITEM_SUPER_BOMB }

public static class DM3D_Purchase
{
	// Billing is not here: every answer is "unpaid".
	public static string Init(AM_Purchase.DeferredResultDelegate callback)
	{
		callback(false);
		return "billing not available";
	}
	public static void BuyItem(DM3D_ITEM item, AM_Purchase.DeferredResultDelegate callback)
	{
		Debug.Log("buy " + item + ": not available");
		callback(false);
	}
}

public static class AlwaysFullScreen
{
	public static void OpenURL(string url) => Application.OpenURL(url);
}
