/*
 * Times a fire effect: fire emission stops endTime seconds after Start, smoke a second later, and
 * the object is destroyed five seconds after that; outside destruction mode both emitters and this
 * component are switched off.
 */
using UnityEngine;

[System.Serializable]
public class FireClass : MonoBehaviour { 
	
	public GameObject fire;
	
	public GameObject smoke;
	public float startTime;
	public float endTime;
	virtual public void Start () { 
		startTime = Time.fixedTime; 
		// endTime ends up between 3 and 7 seconds.
		endTime = (Random.value * 4) + 3;
	}

	virtual public void  Update () {
		
		if (!LevelGame.IsDestruction()) { 
			var fireEmitter = ((ParticleEmitter )fire.GetComponent(typeof(ParticleEmitter)));
			var smokeEmitter = ((ParticleEmitter )smoke.GetComponent(typeof(ParticleEmitter)));
			enabled = fireEmitter.enabled = smokeEmitter.enabled = false;
		} 
		
		var delta = Time.fixedTime - startTime;
		if (delta > endTime + 5) { 
			Object.Destroy(gameObject);
		} 
		if (delta > endTime) { 
			fire.particleEmitter.emit = false;
		}

		if (delta > endTime + 1) { 
			smoke.particleEmitter.emit = false;
		}
	}
}
