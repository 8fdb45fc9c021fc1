/*
 * Places this object on the bottom face of its parent's box collider, scaled to the box's
 * footprint, then spins it slowly about its local Y axis while a main camera exists.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class LookAtRotate : MonoBehaviour {
	public void Start () {
		// With size (4, 2, 3), y becomes -1 and the horizontal diagonal (4, 0, 3) has length 5, so
		// the uniform scale is 1.5.
		Vector3 size = (transform.parent.collider as BoxCollider).size;
		float y = size.y * -0.5f;
		Vector3 localPosition = transform.localPosition;
		localPosition.y = y;
		transform.localPosition = localPosition;
		size.y = 0;
		transform.localScale = Vector3.one * size.magnitude * 0.3f;
	}
	public void LateUpdate () {
		var cam = Camera.main;
		if(cam)
		{
			// This gives one full turn every 10 seconds: at t = 2.5, rot is -0.25, Repeat gives
			// 0.75, and the angle is 270°.
			var rot = -Time.time * 0.1f;
			rot = Mathf.Repeat(rot , 1) * 360; 
			Quaternion localRotation = transform.localRotation;
			Vector3 euler = localRotation.eulerAngles;
			euler.y = rot;
			localRotation.eulerAngles = euler;
			transform.localRotation = localRotation;
		}
	}
}
