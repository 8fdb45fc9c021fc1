/*
 * Keeps a static registry of bomb-position markers placed on beams. Create checks the rotation,
 * instantiates the prefab for the type, places it the same way BombClass.SetTransform places
 * bombs, and registers it. Start also registers, and _isAdded stops duplicates. Remove and
 * RemoveAll take markers out of the registry and destroy them.
 */
using UnityEngine;

[System.Serializable]
public class BombPositionClass : MonoBehaviour
{
	public static float WIDTH = 0.08f;
	
	public static UnityScript.Lang.Array allBombPositions = new UnityScript.Lang.Array();

	private bool _isAdded;
	
	
	public void Start()
	{
		Add(this);
	}
	
	private static void Add(BombPositionClass bombPosition)
	{
		if(bombPosition._isAdded)
			return;
		
		allBombPositions.Add(bombPosition);
		bombPosition._isAdded = true;
	}
	
	public static BombPositionClass Create(float position, int rotation, BOMB_TYPE type, BeamClass parentBeam)
	{
		// Rotations outside 1..4 return null and create nothing.
		if(rotation < 1 || rotation > 4)
			return null;

		BombPositionClass bomb =  LevelGame.GetBombPositionPrefabs(type);
		bomb.name = "bomb_position_" + allBombPositions.Count.ToString("00");
		bomb.transform.parent = parentBeam.transform;
		bomb.transform.localPosition = new Vector3(0, position, 0);
		// Half of (beam width + WIDTH) along the rotation's direction, as for bombs.
		bomb.transform.localPosition = bomb.transform.localPosition + CONST.bombRotationPosition[rotation]*(parentBeam.width + WIDTH)*0.5f;
		Vector3 angles = new Vector3(0, CONST.bombRotation[rotation], 0);
		Quaternion localRotation = bomb.transform.localRotation;
		localRotation.eulerAngles = angles;
		bomb.transform.localRotation = localRotation;
		
		if(bomb)     Add(bomb); 
		return bomb;
	}
	
	public void Remove()
	{
		for(int i=0;i<allBombPositions.Count;i++)
		{
			if(allBombPositions[i]==this)
			{
				allBombPositions.RemoveAt(i);
				break;
			}
		}
		
			
		
		Destroy(gameObject);
	}
	
	public static void RemoveAll()
	{
		// Entries already destroyed are skipped before the list is cleared.
		foreach (BombPositionClass bomb in allBombPositions)
		{
			if(bomb)
			{
				Destroy(bomb.gameObject);	
			}
		}
		
		allBombPositions.Clear();
		
	}
	
	
}
