/*
 * Puts every rigidbody in this object's hierarchy to sleep on Awake, walking the children
 * depth-first so that nested bodies also start at rest.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TestPhysics : MonoBehaviour {

	private void SleepRecursively(Transform tr)
	{
		Rigidbody r = tr.rigidbody;
		if(r)
			r.Sleep();
		foreach(Transform t in tr)
		{
			SleepRecursively(t);
		}
	}
	public void Awake()
	{
		SleepRecursively(transform);
	}
}
