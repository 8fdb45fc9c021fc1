/*
 * Keeps a fixed number of string slots in PlayerPrefs, one key per slot. Each incoming value is
 * merged with the held one through SelectMax, which subclasses override to keep the larger value.
 * Load merges the stored strings into the in-memory ones and writes the result back. SetValue
 * merges and saves a single slot. A second key set, prefixed "OF_" and without the player prefix,
 * mirrors the slots through SaveForOF and LoadFromOF.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class Blob {
	public static string BLOB_PREFIX = "bl_";
	
	protected string key;
	protected int length;
	protected string[] values;

	public Blob () {
		key = string.Empty;
		length = 0;
		Builtins.print (ToString ());
	}
	
	public Blob (string key, int length) {
		this.key = key;
		this.length = length;
		Reset();
	}

	public virtual string GetKey() {
		return key;
	}

	private string GetKey(int index) {
		// For key "CampProg", index 3 formats as "003", so the key becomes the player prefix plus
		// "bl_CampProg_003".
		return PlayerProgress.GetKeyPefix() + BLOB_PREFIX + key + "_" + index.ToString("000");
	}
	
	protected virtual string GetForOFKey(int index) {
		return "OF_" + BLOB_PREFIX + key + "_" + index.ToString("000");
	}
	
	public virtual string[] GetForOFPlayerPrefs() {
		string[] res = new string[length];
		
		int i;
		for (i = 0; i < Extensions.get_length (values); i++)
		{
			res [i] = GetForOFKey (i);
		}
		
		return res;
	}

	public virtual void Reset() {
		// Every slot starts empty. Callers index values without checks, so slot ids run from 0 to
		// length - 1.
		values = new string[length];
		
		for ( int i = 0; i < Extensions.get_length (values); i++)
		{
				values [i] = string.Empty;		
		}
	}

	public virtual void Load() {
		int i;
		for (i = 0; i < Extensions.get_length (values); i++) {
			// The stored string defaults to the current slot, so a missing key leaves the slot
			// unchanged.
			values[i] = SelectMax(PlayerPrefs.GetString(GetKey(i), values[i]), values[i]);
		}
		Save();
	}

	public virtual void Save() {
		int i;
		for (i = 0; i < Extensions.get_length (values); i++)
			Save (i);
	}

	public virtual void Save(int id) {
		PlayerPrefs.SetString(GetKey (id), values[id]);
	}
	
	public virtual void SaveForOF () {
		int i;
		for (i=0;i<Extensions.get_length (values);i++) {
			PlayerPrefs.SetString (GetForOFKey (i), values [i]);
		}
	}

	public virtual void LoadFromOF () {
		int i;
		for (i=0;i<Extensions.get_length (values);i++) {
			values [i] = SelectMax (PlayerPrefs.GetString (GetForOFKey (i), values [i]), values [i]);
		}
		Save ();
	}
	
	/// <summary>
	/// In the base rule the incoming value wins, so a plain Blob simply overwrites.
	/// </summary>
	public virtual string SelectMax (string value1, string value2) {
		return value1;
	}
	
	public override string ToString() {
		string res = string.Empty;
		res += "Blob(";
		res += "key = \"" + key + "\"";
		res += ", values = [";
		int i;
		for(i=0;i<length;i++) {
			if (i > 0) {
				res += ", ";
			}
			res += values[i];
		}
		res += "])";
		return res;
	}

	public virtual void SetValue(int id,string value) {
		values[id] = SelectMax(value, values[id]);
		Save (id);
	}

	public virtual string GetValue(int id) {
		return values[id];
	}
	
	public virtual void Main() {
	}
}
