/*
 * Holds one achievement's title, description, online id and two flags, and keeps the flags in
 * PlayerPrefs under a key made of the shared player prefix, "a_" and the id. PlayerProgress
 * creates these, calls Load at start-up and calls Save after each unlock.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Boo.Lang.Runtime;

[Serializable]
public class Achievement {
	public static string ACHIEVEMENT_PREFIX = "a_";
		
	public string title;
	public string description;
	public long ofID;
	public bool isUnlock;
	public bool isSubmit;
	
	public Achievement (string title,string description, long ofID) {
		this.title = title;
		this.description = description;
		this.ofID = ofID;
		
		Reset();
	}
	
	/// <summary>
	/// With prefix "am_d3d_", an empty user id and id 896302, this gives "am_d3d__a_896302"; Load
	/// and Save add "_u" or "_s" to it.
	/// </summary>
	private string GetKey() {
		return PlayerProgress.GetKeyPefix() + ACHIEVEMENT_PREFIX + ofID.ToString();
	}
	
	public virtual void Reset() {
		isUnlock = false;
		isSubmit = true;
	}

	public virtual void Load() {
		string key = GetKey();
		isUnlock = PlayerPrefs.GetInt(key + "_u", 0) != 0;
		// A missing key reads as 0, so an achievement that was never saved loads with isSubmit
		// false, even though Reset set it to true.
		isSubmit = PlayerPrefs.GetInt(key + "_s", 0) != 0;
	}

	public virtual void Save() {
		string key = GetKey();
		PlayerPrefs.SetInt(key + "_u", isUnlock ? 1 : 0);
		PlayerPrefs.SetInt(key + "_s", isSubmit ? 1 : 0);
	}
	
	public override string ToString() {
		string res = string.Empty;
		res += "Achievement(";
		res += "title = \"" + title + "\"";
		res += ", description = \"" + description + "\"";
		res += ", ofID = " + ofID;
		res += ", isUnlock = " + isUnlock;
		res += ", isSubmit = " + isSubmit;
		res += ")";
		return res;
	}
	
	public virtual void Main() {
	}
}
