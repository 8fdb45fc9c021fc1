/*
 * Each LateUpdate hides the renderer and all children while the main camera looks within about 26
 * degrees of the direction from the object's bounds centre toward the world origin, and shows them
 * otherwise.
 */
using UnityEngine;

[System.Serializable]
public class StuffClass : MonoBehaviour {
	
	private Vector3 _pos;

	virtual public void Awake () {
		_pos = renderer.bounds.center;
		_pos = -_pos.normalized;
	}

	virtual public void LateUpdate () {
		if (!Camera.main) {
			return;
		}
		var camDir = Camera.main.transform.forward;
		if (Vector3.Dot(_pos, camDir) > 0.9f) {
			renderer.enabled = false;
			StuffClass.SetActiveChildren(gameObject, false);
		} else { 
			renderer.enabled = true;
			StuffClass.SetActiveChildren(gameObject, true);
		}
	}

	static private void SetActiveChildren (GameObject gameObject, bool value) { 
		foreach (Transform  t in gameObject.transform) {
			t.gameObject.SetActiveRecursively(value);
		}
	}
}
