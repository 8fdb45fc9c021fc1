/*
 * Moves the object once, at Start, to a world height of 0.01 and keeps its X and Z.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ToZero : MonoBehaviour {
	public void Start () {
		Vector3 position = transform.position;
		position.y = 0.01f;
		transform.position = position;
	}
}
