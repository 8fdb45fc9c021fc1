/*
 * Counts coloured trigger zones and reacts when something enters one. A red zone ends the level
 * and turns the objects involved red. A green or gold zone is destroyed at once when it has
 * particles, and otherwise fades out over one second. Totals and hits are kept in a static
 * AcivatedStruct, which Reset must create before any zone's Start runs. Zones that share an
 * animObject trigger together.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AcivatedStruct
{
	/// <summary>
	/// The Count fields hold how many zones of each colour exist, and the Activated fields how many
	/// have been entered.
	/// </summary>
	public int greenCount;
	public int goldCount;
	public int redCount;
	public int greenActivatedCount;
	public int goldActivatedCount;
	public int redActivatedCount;
	public AcivatedStruct()
	{
		greenCount = 0;
		goldCount = 0;
		redCount = 0;
		greenActivatedCount = 0;
		goldActivatedCount = 0;
		redActivatedCount = 0;
	}
	public override string ToString()
	{
		var str = "AcivatedStruct:";
		str+=" red = " + redCount;
		str+=", green = " + greenActivatedCount + "/" + greenCount;
		str+=", gold = " + goldActivatedCount + "/" + goldCount + ".";
		return str;
	}
}

[System.Serializable]
public class ZoneClass : MonoBehaviour {
	private static LevelGame _level;
	
	public static AcivatedStruct activatedCount;
	public static void Reset()
	{
		activatedCount = new AcivatedStruct();
	}
	
	[HideInInspector]
	public ZONE_TYPE type = ZONE_TYPE.DEFAULT;
	[HideInInspector]
	public ParticleEmitter fx;
	[HideInInspector]
	public Sound sound;
	[HideInInspector]
	public AnimObjectEditorClass animObject;
	[HideInInspector]
	public Renderer circleRenderer;
	
	public void Awake ()	{
		// The level reference is static, so the last zone to wake sets it for all of them.
		_level = FindObjectOfType(typeof(LevelGame)) as LevelGame;
	}
	public void Start ()	{
		switch(type)
		{
		case ZONE_TYPE.RED:
			activatedCount.redCount++;
			break;
		case ZONE_TYPE.GREEN:
			activatedCount.greenCount++;
			break;
		case ZONE_TYPE.GOLD:
			activatedCount.goldCount++;
			break;
		}
		if(fx)
		{
			// The explosion sound is made now and held inactive until the zone fires; Explode
			// returns null when sound is off.
			sound = Sound.Explode(transform.position , BOMB_TYPE.DEFAULT);
			if(sound)
			{
				sound.gameObject.active = false;
				sound.transform.parent = transform.parent;
			}
		}
	}
	public void OnTriggerEnter(Collider other)
	{
		// Nothing happens while the level reports an aero bomb, so the zone stays armed for a
		// later entry.
		if(LevelGame.IsAeroBomb())
			return;

		switch(type)
		{
		case ZONE_TYPE.DEFAULT:
			return;
		case ZONE_TYPE.RED:
			activatedCount.redActivatedCount++;
			break;
		case ZONE_TYPE.GREEN:
			activatedCount.greenActivatedCount++;
			break;
		case ZONE_TYPE.GOLD:
			activatedCount.goldActivatedCount++;
			break;
		}
		if(fx)
		{
			fx.enabled = true;
			CameraClass.Shake();
			if(sound) sound.gameObject.active = true;
		}
		if(animObject && animObject.anim)
		{
			animObject.anim.Play();
			if(animObject.fx)
			{
				animObject.fx.enabled = true;
				CameraClass.Shake();
			}
		}
		if(type == ZONE_TYPE.RED)
		{
			Debug.Log("fail!!!!!!");
			// A red entry ends the level, points the camera at the object that entered, and tints
			// it, or else its parent.
			_level.EndLevel(true);
			CameraClass.SetTarget(other.transform);
			
			if(other.renderer)
				other.renderer.material.color = Color.red;
			else if(other.transform.parent && other.transform.parent.renderer)
				other.transform.parent.renderer.material.color = Color.red;
			SetZoneObjectsRedColor();
		}
		else
		{
			if(fx)
			{
				foreach(GameObject obj in objectsToDestroy)
				{
					Destroy(obj);
				}
				// Destroy is deferred, so the rest of this method still runs.
				Destroy(gameObject);
			}
			else
				_fadeOutTime=1.0f;
		}
		// Setting DEFAULT makes the zone inert for later entries, and keeps the loop below from
		// calling back into this zone.
		type = ZONE_TYPE.DEFAULT;

		if(animObject)
		{
			// Each linked zone still armed is triggered with the same collider; every one it
			// reaches sets itself to DEFAULT, so the chain ends.
			ZoneClass[] zones = FindObjectsOfType(typeof(ZoneClass)) as ZoneClass[];
			for(int i=0; i<zones.Length; i++)
			{
				if(zones[i].animObject == animObject && zones[i].type != ZONE_TYPE.DEFAULT)
					zones[i].OnTriggerEnter(other);
			}
		}
	}
	private void SetZoneObjectsRedColor()
	{
		foreach(GameObject obj in objectsToDestroy)
		{
			Material[] materials = obj.renderer.materials;
			for(int j=0; j<materials.Length; j++)
				materials[j].color = Color.red;
			obj.renderer.materials = materials;
		}
	}
	public void Update () {
		// The fade runs from 1 to 0: with 0.4 s left, the objects' alpha is 0.4 and the circle's
		// is 0.2.
		if(_fadeOutTime>0)
		{
			_fadeOutTime-=Time.deltaTime;
			if(_fadeOutTime <= 0)
			{
				foreach(GameObject obj in objectsToDestroy)
				{
					Destroy(obj);
				}
				Destroy(gameObject);
			}
			else
			{
				foreach(GameObject obj in objectsToDestroy)
				{
					Material[] materials = obj.renderer.materials;
					for(int j=0; j<materials.Length; j++)
					{
						// A transparent shader is needed for the alpha value to show.
						materials[j].shader=Shader.Find("Transparent/Diffuse");
						var color = materials[j].color;
						color.a = _fadeOutTime;
						materials[j].color = color;
					}
					obj.renderer.materials = materials;
				}
				var mtl  = circleRenderer.material;
				var col = mtl.color;
				col.a = _fadeOutTime*0.5f;
				mtl.color = col;
			}
		}
	}
	public static AcivatedStruct GetActivatedCount() {
		return activatedCount;
	}
	[HideInInspector]
	public Array objectsToDestroy;

	private float _fadeOutTime;
}
