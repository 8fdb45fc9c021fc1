/*
 * Draws a 16-pixel marker at each active touch. The Y value is flipped because touch positions
 * count up from the bottom of the screen, while GUI rects count down from the top.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TestTouches : MonoBehaviour {
	public Texture touchTexture;

	public void OnGUI()
	{
		var numTouches = Input.touchCount;
		for(int i=0; i<numTouches; i++)
		{
			var touch = Input.GetTouch(i);
			var pos = touch.position;
			var r = new Rect(pos.x - 7 , Screen.height - (pos.y + 8) , 16 , 16);
			GUI.DrawTexture(r , touchTexture);
		}
	}
}
