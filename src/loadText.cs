/*
 * Shows "Loading" followed by a dot count that builds up over a 5-second cycle, counted from the
 * moment the object was enabled.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class loadText : MonoBehaviour {
	private float _t;
	public void OnEnable(){
		_t = Time.fixedTime;
	}
	public void Update () {
		string x = "Loading ";
		// At 3.5 s the limit is 2.5, so there are 3 dots; below 1 s there are none, and at most
		// there are 4.
		for(int i = 0 ; i<((Time.fixedTime - _t) % 5) - 1 ; i ++)
			x += ".";
		guiText.text = x;
	}
}
