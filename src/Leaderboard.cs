/*
 * Holds one leaderboard's name, online id, best score and a pending-submit flag. These are kept in
 * PlayerPrefs under the player prefix, "lb_" and the id, with "_p" and "_s" suffixes.
 * PlayerProgress loads each one at start-up and saves it after a new high score.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Boo.Lang.Runtime;

[Serializable]
public class Leaderboard {
	public static string LEADERBOARD_PREFIX = "lb_";
	
	public string name;
	public long ofID;
	public long score;
	public bool isSubmit;
	
	public Leaderboard (string name, long ofID) {
		this.name = name;
		this.ofID = ofID;
		this.Reset();
	}
	
	private string GetKey() {
		return PlayerProgress.GetKeyPefix() + LEADERBOARD_PREFIX + ofID.ToString();
	}

	public virtual void Reset() {
		score = 0;
		isSubmit = true;
	}

	public virtual void Load() {
		string key = GetKey();
		// The defaults are the current values, so a missing key keeps what Reset set. The score is
		// stored as an int.
		score = PlayerPrefs.GetInt(key + "_p", (int)score);
		isSubmit = PlayerPrefs.GetInt(key + "_s", (isSubmit ? 1:0)) != 0;
	}

	public virtual void Save() {
		string key = GetKey();
		PlayerPrefs.SetInt(key + "_p", (int)score);
		PlayerPrefs.SetInt(key + "_s", (isSubmit ? 1:0));
	}
	
	public override string ToString() {
		string res = string.Empty;
		res += "Leaderboard(";
		res += "name = \"" + name + "\"";
		res += ", ofID = " + ofID;
		res += ", score = " + score;
		res += ", isSubmit = " + isSubmit;
		res += ")";
		return res;
	}
	
	public virtual void Main() {
	}
}
