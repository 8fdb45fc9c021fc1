/*
 * Show places the plane and starts a two-second timer that Update spends, fading the tint and
 * deactivating the object when it reaches zero.
 */
using UnityEngine;

[System.Serializable]
public class HeightPlaneShow : MonoBehaviour {

	public Color color;

	private float _time = 0;

	public HEIGHT_PLANE_TYPE type;

	virtual public void Awake () {
		if (!CONST.DRAW_HEIGHT_PLANE) {
			renderer.enabled = false;
		}
	}

	virtual public void Update () {
		if (_time <= 0) {
			gameObject.active = false;
			return;
		}
		_time -= Time.deltaTime;
		if (!Tutorial.CanHideHeightPlane(type)) { 
			_time = Mathf.Max(_time, 1f);
		}

		// The factor is min(2·sin(πt/2), 1): 0 at t = 2, full between t = 5/3 and 1/3, then fading
		// to 0; holding t at 1 keeps it full.
		var val = color * Mathf.Min((Mathf.Sin(0.5f * _time * Mathf.PI) * 2f), 1f);
		renderer.material.SetColor("_TintColor", val);
	}

	virtual public void Show (float height) {
		gameObject.active = true;
		renderer.material.SetColor("_TintColor", Color.black);
		transform.position = new Vector3(0, height, 0);
		_time = 2f;
	}
}
