using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ToZero : MonoBehaviour {
	public void Start () {
		var p = 0.01f;
		Vector3 position = transform.position;
		// Puts the object just above the ground, at y = 0.01.
		position.y = p;
		transform.position = position;
	}
}
