/*
 * A Blob whose slots hold integers as text, starting at "0". Its merge keeps the larger number, so
 * a stored count never goes down.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BlobInt : Blob {
	public BlobInt (string key,int length) : base(key,length) {
	}
	
	public override void Reset() {
		values = new string[length];
		
		for ( int i = 0; i < Extensions.get_length (values); i++)
		{
				values [i] = "0";		
		}
	}
	
	public override string SelectMax(string value1, string value2) {
		// An empty incoming string keeps value2. Otherwise both are parsed: "4" against "7" gives
		// "7".
		if (Extensions.get_length (value1) > 0)
			return Mathf.Max (UnityBuiltins.parseInt (value2), UnityBuiltins.parseInt (value1)).ToString();
		else
			return value2;
	}
}
