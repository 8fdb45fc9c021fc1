/*
 * Plays a staged explosion effect after DO starts its clock, audio and light.
 */
using UnityEngine;

[System.Serializable]
public class BoomClass : MonoBehaviour
{
	public GameObject fire;
	public GameObject smoke;
	public float startTime;
	private bool canDO = false;
	
	
	public void DO()
	{
		startTime = Time.fixedTime;
		canDO = true;
		audio.Play();
		light.enabled = true;
	}

	public void Update() 
	{
		if(!canDO) return;
		
		float time = Time.fixedTime -startTime;
		
		
		// Fire emits for the first 0.1 s and smoke from 0.15 s to 0.2 s.
		fire.particleEmitter.emit = true;
		if(time > 0.1f)
			fire.particleEmitter.emit = false;

		if(time > 0.15f)
			smoke.particleEmitter.emit = true;
		if(time > 0.20f)
			smoke.particleEmitter.emit = false;

		if(time > 5f)
			Destroy(gameObject);
		
		// Light ramps from 0 to 1 over 0.1 s and back to 0 by 0.3 s. After that the light is
		// removed, and the whole object is destroyed after 5 s.
		if(time < 0.1f)
			light.intensity = time/0.1f;
		else if(time < 0.3f)
			light.intensity = (0.3f - time)/0.2f;
		else
			Destroy(light);
		
		
	}
}
