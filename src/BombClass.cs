/*
 * Keeps a static, ordered registry of bombs attached to beams, with a count per bomb type, and
 * runs a timed chain of explosions. Bombs join the registry when built from a beam's bomb settings
 * or when they start. StartExplosion gives each bomb a staggered delay from its registry order and
 * prepares its effect and sound. Each bomb's Update then counts down and calls Explode, which
 * detaches the bomb, may cut or bend its beam, and pushes bodies in range. RemoveAllBombs resets
 * everything, and RestoreAllBomb puts bombs back on their beams for another run.
 */
using UnityEngine;

[System.Serializable]
public class BombClass : MonoBehaviour
{
	/// <summary>
	/// Bomb thickness. It is added to the beam width and the sum is halved to get the sideways
	/// offset from the beam centre.
	/// </summary>
	public static float WIDTH = 0.08f;
	
	/// <summary>
	/// Registry order is explosion order. StartExplosion times bombs by index here, and GetOrder
	/// reports the 1-based position.
	/// </summary>
	public static UnityScript.Lang.Array allBombs = new UnityScript.Lang.Array();
	/// <summary>
	/// Indexed by type value minus one, so slots 0 to 3 hold the counts for type values 1 to 4.
	/// </summary>
	private static int[] _bombCount = new int[4];

	public BOMB_TYPE type = BOMB_TYPE.DEFAULT;
	public float delay = 0.5f;
	public float position;
	public int rotation;
	
	private int _beamIndex;
	
	private float _delay;
	private bool _isAdded;
	private bool _startedCountdown;

	private GameObject fx;
	private Sound sound;
	
	public BoomClass boom;
	
	/// <summary>
	/// Shared by all bombs. While it is true, every active bomb's Update counts down.
	/// </summary>
	private static bool _isStartedExplosion;
	
	
	public void Start()
	{
		AddBomb(this);
	}
	
	public void Update()
	{
		if(_isStartedExplosion) {
			// Copies delay into the working timer once per run. RestoreAllBomb clears
			// _startedCountdown so the next run copies it again.
			if(!_startedCountdown)
			{
				_startedCountdown = true;
				_delay = delay;
			}
			
			_delay -= Time.deltaTime;
			
			// Explode deactivates the object, so Update stops running and each bomb explodes once
			// per run.
			if(_delay <= 0)
				Explode(); 
		}		
	}
	
	public static int GetCountByType(BOMB_TYPE type)
	{
		return _bombCount[((int)type)-1];
	}
	
	private static void AddBomb(BombClass bomb)
	{
		// CreateBomb registers a bomb at once and Start would register it again; this guard keeps
		// it from being listed or counted twice.
		if(bomb._isAdded)
			return;
		
		allBombs.Add(bomb);
		bomb._isAdded = true;
		_bombCount[((int)bomb.type)-1]++;
	}
	
	public static BombClass CreateBomb(BeamClass parentBeam)
	{
		BOMB_TYPE type = parentBeam.bombType;
		float position = parentBeam.bombPosition;
		int rotation = parentBeam.bombRotation;
		// DEFAULT marks a beam without a bomb, so nothing is created.
		if (type == BOMB_TYPE.DEFAULT) return null;

		BombClass bomb = LevelGame.GetBombPrefabs(type);
		bomb.name = "bomb_" + allBombs.Count.ToString("00");
		// Provisional delay of 1 plus 0.1 per bomb already registered, so the third bomb (Count 2)
		// gets 1.2. StartExplosion overwrites it.
		bomb.delay = 1f + allBombs.Count*0.1f;
		bomb._beamIndex = parentBeam.index;
		bomb.SetTransform(parentBeam);
		if (bomb)     AddBomb(bomb); 
		return bomb;
	}
	
	public int GetOrder()
	{
		// Linear search returning a 1-based position, or 0 when the bomb is not registered.
		for(int i=0;i<allBombs.Count;i++)
		{
			if(allBombs[i]==this)
				return i+1;
		}
		return 0;
	}
	
	/// <summary>
	/// Moves this bomb to newOrder by shifting the entries in between by one slot. For example,
	/// moving from 4 to 2 shifts the bombs at 2 and 3 to 3 and 4. It expects the bomb to be
	/// registered and newOrder to lie within 1..Count.
	/// </summary>
	public void SetOrder(int newOrder)
	{
		int currentOrder = GetOrder();
		if(currentOrder == newOrder)
			return;
		
		
		object tempBomb = allBombs[currentOrder-1];
		
		if(currentOrder > newOrder)
		{
			for(int i=currentOrder-1;i>newOrder-1;i--)
				allBombs[i] = allBombs[i-1];
		}
		else
		{
			for(int i=currentOrder-1;i<newOrder-1;i++)
				allBombs[i] = allBombs[i+1];
		}
		
		allBombs[newOrder-1] = tempBomb;
		
		
	}

	
	public void SetTransform(BeamClass parentBeam)
	{
		SetTransform(parentBeam, true);
	}
	
	/// <summary>
	/// Places the bomb along the beam's local Y at position, shifts it sideways by the CONST
	/// direction for the rotation times half of (beam width + WIDTH), and yaws it by the matching
	/// angle. A beam 0.1 wide gives an offset of 0.09.
	/// </summary>
	public void SetTransform(BeamClass parentBeam, bool force)
	{
		position = parentBeam.bombPosition;
		rotation = parentBeam.bombRotation;
		transform.parent = parentBeam.transform;
		transform.localPosition = new Vector3(0, position, 0);
		transform.localPosition = transform.localPosition + CONST.bombRotationPosition[rotation]*(parentBeam.width + WIDTH)*0.5f;
		Vector3 angles = new Vector3(0, CONST.bombRotation[rotation], 0);
		Quaternion localRotation = transform.localRotation;
		localRotation.eulerAngles = angles;
		transform.localRotation = localRotation;
	}
	
	public void RemoveBomb()
	{
		for(int i=0;i<allBombs.Count;i++)
		{
			if(allBombs[i]==this)
			{
				allBombs.RemoveAt(i);
				break;
			}
		}
		
		// Keeps the per-type count in step with the registry.
		_bombCount[((int)this.type)-1]--;
			
		
		Destroy(gameObject);
	}
	
	public static void RemoveAllBombs()
	{
		// Entries whose objects are already destroyed are skipped. The list, the flag and all four
		// counts are then reset.
		foreach (BombClass bomb in allBombs)
		{
			if(bomb)
			{
				Destroy(bomb.gameObject);	
			}
		}
		
		allBombs.Clear();
		_isStartedExplosion = false;
		_bombCount[0] = _bombCount[1] = _bombCount[2] = _bombCount[3] = 0;
	}

	public static void StartExplosion()
	{
		_isStartedExplosion = true;
		
		// The delay grows by bombDelayStep per registry index, so reordering with SetOrder changes
		// the timing.
		for(int i=0;i<allBombs.Count;i++)
		{
			(allBombs[i] as BombClass).delay = CONST.minBombDelay + CONST.bombDelayStep*i;
			if (CONST.ENABLE_EXPLODE_FX)
			{
				// Replaces any earlier effect with a fresh one at the bomb. Its emitter stays off
				// until Explode turns it on.
				UnityEngine.Object.Destroy ((allBombs[i] as BombClass).fx);
				(allBombs[i] as BombClass).fx = LevelGame.GetBombFxPrefabs((allBombs[i] as BombClass).type);
				(allBombs[i] as BombClass).fx.particleEmitter.enabled = false;
				(allBombs[i] as BombClass).fx.transform.position = (allBombs[i] as BombClass).transform.position;
			}
			(allBombs[i] as BombClass).sound = Sound.Explode((allBombs[i] as BombClass).transform.position, (allBombs[i] as BombClass).type);
			// The sound object is created now but kept inactive until Explode activates it.
			if((allBombs[i] as BombClass).sound) (allBombs[i] as BombClass).sound.gameObject.active = false;				
		}
		
	}
	public static void StopExplosion()
	{
		_isStartedExplosion = false;
	}
	
	public static bool CanCutBeam(BOMB_TYPE bombType, BEAM_TYPE beamType)
	{
		// A beam can be cut when its type value is at most the breakForce of the bomb type. This
		// table is indexed by the raw bomb type value.
		return (int)(beamType) <= CONST.BOMB_PARAMETERS[(int)bombType].breakForce;
	}
	
	
	private static bool CanBendBeam(BOMB_TYPE bombType, BEAM_TYPE beamType)
	{
		// True only for a DOUBLE bomb on a STEEL beam.
		bool result = bombType == BOMB_TYPE.DOUBLE;
		if(bombType == BOMB_TYPE.DOUBLE)
		{
			result = beamType == BEAM_TYPE.STEEL;
		}
		return result;
	}
	
	private void ApplyExplosion(Rigidbody rigidbody)
	{
		ApplyExplosion(rigidbody, false);
	}
	
	/// <summary>
	/// Measures from the bomb to the nearest point on the body's bounds, and wakes the body whether
	/// or not it is in range. Within explosionRadius, the force falls linearly from pushForce at
	/// distance 0 to 0 at the radius, clamped to ±maxAcceleration×mass. With radius 2, pushForce 10
	/// and distance 0.5, the force is 10×1.5/2 = 7.5. Pieces of a cut are pushed along the bomb's
	/// forward axis; everything else is pushed directly away from the bomb.
	/// </summary>
	private void ApplyExplosion(Rigidbody rigidbody, bool isPartOfCut)
	{
		if(!rigidbody) return;
		
		Vector3 position = transform.position;
		Vector3 rigidbodyPosition = rigidbody.ClosestPointOnBounds(position);
		
		float diff = (rigidbodyPosition - position).magnitude;
		
		rigidbody.WakeUp();
		
		if(diff <= CONST.BOMB_PARAMETERS[(int)(this.type)].explosionRadius)
		{			
			float force = Mathf.Clamp(CONST.BOMB_PARAMETERS[(int)(this.type)].pushForce*(CONST.BOMB_PARAMETERS[(int)(this.type)].explosionRadius - diff)/CONST.BOMB_PARAMETERS[(int)(this.type)].explosionRadius, -CONST.maxAcceleration*rigidbody.mass, CONST.maxAcceleration*rigidbody.mass);
			Vector3 newForce;
			if(isPartOfCut) newForce = transform.forward*force;
			else newForce = (rigidbodyPosition - position).normalized *force;
			
			
			rigidbody.AddForceAtPosition(newForce, rigidbodyPosition);
		}

	}
	
	
	public void Explode()
	{
		BeamClass parentBeam = null;
		if(transform.parent) parentBeam = (BeamClass)transform.parent.gameObject.GetComponent(typeof(BeamClass));
		
		gameObject.SetActiveRecursively(false);
		transform.parent = null;
		
		if (fx)
		{
			fx.particleEmitter.enabled = true;
			CameraClass.Shake();
			iPhoneUtils.Vibrate();
		}
		
		if(sound)
			sound.gameObject.active = true;
		
		bool isBeamCutted = false;
		BeamClass[] cuttedBeams = null;
		// cuttedBeams is only read in the loop below when isBeamCutted is true.
		if(parentBeam && CanCutBeam(this.type, parentBeam.type))
		{
			cuttedBeams = parentBeam.Cut(parentBeam.bombPosition, true);
			isBeamCutted = true;
		}

		BeamClass bendedBeam = null;
		if(parentBeam && CanBendBeam(this.type, parentBeam.type))
		{
			bendedBeam = parentBeam.Bend(position, rotation);
		}
		
		
		
		foreach(BeamClass beam in BeamClass.allBeams)
		{
			bool isCutted= isBeamCutted && ((beam == cuttedBeams[0]) || (beam == cuttedBeams[1]));
				
				
			ApplyExplosion(beam.rigidbody, isCutted);
			
			// Children of the bent beam get no push.
			if(beam != bendedBeam)
			{
				foreach(Transform child in beam.transform)
				{
					ApplyExplosion(child.rigidbody);
				}				
			}
		}

				
		foreach(TriangleClass triangle in TriangleClass.allTriangles)
		{
			ApplyExplosion(triangle.rigidbody);
		}
				
		
	}
	
	/// <summary>
	/// Uses _beamIndex as an index into BeamClass.allBeams, so that list must keep the order it had
	/// when the bombs were created. Delays keep the values set by StartExplosion.
	/// </summary>
	public static void RestoreAllBomb()
	{
		foreach (BombClass bomb in allBombs)
		{
			BeamClass beam = BeamClass.allBeams[bomb._beamIndex] as BeamClass;
			
			beam.bombPosition = bomb.position;
			beam.bombRotation = bomb.rotation;
			beam.bombType = bomb.type;
			bomb.SetTransform(beam, false);
			bomb.gameObject.SetActiveRecursively(true);
			bomb.enabled = true;
			bomb._startedCountdown = false;
			beam.bomb = bomb;
		}	
		
		_isStartedExplosion = false;
	}
	
	public static bool IsUnexplodedBombs()
	{
		foreach (BombClass bomb in allBombs)
		{
			// An active object means the bomb has not exploded, since Explode deactivates it.
			if(bomb.gameObject.active)
				return true;
		}
		return false;
	}
	
}
