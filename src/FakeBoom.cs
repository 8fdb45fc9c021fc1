/*
 * Plays a one-shot blast once canBoom is set: it runs the animation, enables the particle emitter
 * and destroys each object in toDestroy.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FakeBoom : MonoBehaviour {
	public bool canBoom;
	public ParticleEmitter fx;
	public GameObject[] toDestroy;
	public void Update () {
		if(canBoom)
		{
			// Clearing the flag first means the blast fires once per set.
			canBoom = false;
			animation.Play();
			fx.enabled = true;
			foreach(GameObject obj in toDestroy)
				Destroy(obj);
		}
	}
}
