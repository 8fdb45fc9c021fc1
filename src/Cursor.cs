/*
 * Draws a GUI texture as a mouse pointer, using textures[1] while the left button is held and
 * textures[0] otherwise, and moves it with the mouse each frame. Awake queues destruction of its
 * own object, and the system cursor is hidden after every level load.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Cursor : MonoBehaviour {
	private GUITexture _gui;
	private bool _state = false;
	public Texture[] textures;
	
	public void Awake() {
		Destroy(gameObject);
	}
	public void Update () {
		bool st = Input.GetMouseButton(0);
		// The texture is only reassigned when the button state changes, not every frame.
		if(st != _state)
		{
			_state = st;
			_gui.texture = textures[_state ? 1 : 0];
		}
		Rect inset = _gui.pixelInset;
		inset.x = Input.mousePosition.x - 7;
		_gui.pixelInset = inset;
		inset = _gui.pixelInset;
		inset.y = Input.mousePosition.y - 60;
		_gui.pixelInset = inset;
	}
	public void OnLevelWasLoaded(int level){
		Screen.showCursor = false;
	}
}
