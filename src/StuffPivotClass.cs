/*
 * Fades an object's hierarchy to 25% alpha with a transparent shader while the main camera looks
 * along its inward direction, restoring it otherwise. Start stores each material's shader in
 * hierarchy order; every switch walks that same order, so _shaderIndex is reset first.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class StuffPivotClass : MonoBehaviour {
	
	private Vector3 _pos;
	private bool _was = true;
	private Array _shaderStack;  
	private bool _new;
	private int _shaderIndex;

	virtual public void Awake () {
		if (renderer) {
			_pos = -renderer.bounds.center;
		} else {
			_pos = -transform.position;
		}
		if (_pos.magnitude <= 4) { 
			Object.Destroy(this);
		}
		// After negation and this flip, _pos points toward the origin horizontally but away from
		// it vertically.
		_pos.y = -_pos.y;
		_pos = _pos.normalized;
	}

	virtual public void Start () {
		_shaderIndex = 0;
		_new = true;
		if (_new) _shaderStack = new Array();
		SetTransparent(transform, false);
		
		_new = false;
	}

	virtual public void LateUpdate () {
		if (!Camera.main) {
			return;
		}
		var camDir = Camera.main.transform.forward;
		_shaderIndex = 0;
		SetTransparent(transform, Vector3.Dot(_pos, camDir) > 0.9f);
	}

	private void SetTransparent (Transform t, bool value) { 
		SetTransparent(t, value, false);
	}

	private void SetTransparent (Transform t, bool value, bool force) { 
		// Only the top call checks for change; child calls pass force so the whole hierarchy
		// updates once _was is set.
		if (_was == value && !force) {
			return;
		}
		_was = value;

		if (t.renderer) {
			var mats = t.renderer.materials;
			foreach (Material  m  in mats) {
				if (_new) _shaderStack.Add(m.shader);
				if (value) {
					m.shader = Shader.Find("Transparent/Diffuse");
					var val = 0.25f;
					var col = m.color;
					col.a = val;
					m.color = col;
				} else {
					m.shader = (Shader )_shaderStack[_shaderIndex];
					var val = 1f;
					var col = m.color;
					col.a = val;
					m.color = col;
				}
				_shaderIndex++;
			}
			t.renderer.materials = mats;
		}

		foreach (Transform  child in t) {
			SetTransparent(child, value, true);
		}
	}
}
