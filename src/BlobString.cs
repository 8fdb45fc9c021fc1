/*
 * A Blob that merges strings one character at a time, keeping the higher character at each
 * position and padding the shorter string with spaces.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BlobString : Blob {
	public BlobString (string key,int length) : base(key,length ) {
	}
	
	public override string SelectMax(string value1, string value2) {
		int maxLength = Mathf.Max (Extensions.get_length (value1), Extensions.get_length (value2));
		
		string res = string.Empty;
		
		int i;
		// For example, "3 " and " 1" give "31". A space sorts below every digit, so a written
		// digit is never replaced by a space.
		for (i = 0; i < maxLength; i++)
		{
			char l = (i >= Extensions.get_length (value1) ? ' ' : value1 [i]);
			char r = (i >= Extensions.get_length (value2) ? ' ' : value2 [i]);
			res += (l > r) ? l : r;
		}

		return res;
	}
}
