/*
 * Spawns triangle pieces from the level's prefab and keeps every started triangle in a static
 * list. The list lets all of their rigidbodies be frozen, unfrozen or checked for rest at once.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof (Collider))]
[RequireComponent (typeof (Rigidbody))]
public class TriangleClass : MonoBehaviour {
	private bool isAdded = false;
	
    /// <summary>
    /// The list holds each triangle once; it is static, so it outlives scenes until entries are
    /// removed.
    /// </summary>
    public static Array allTriangles = new Array();
	
    public void Start () {
	// Registration waits for Start, so a triangle just returned by Create is not yet in the list
	// during that frame.
	AddTriangle();
    }
	
    private void AddTriangle()
    {
        // isAdded keeps a second call from adding the same triangle twice.
        if(isAdded)
            return;
        allTriangles.Add(this);
        isAdded=true;
    }
    public void Remove()
    {
        // Only the first matching entry is removed before the object is destroyed.
        for (int i = 0; i < allTriangles.length; i++) {
            if(allTriangles[i] == (object)this)
            {
                allTriangles.RemoveAt(i);
                break;
            }
        }
        Destroy(gameObject);
    }
    public static TriangleClass Create (TriangleParameter @params , Transform parent) {
	var level = FindObjectOfType(typeof(LevelGame)) as LevelGame;
	var instance = Instantiate(level.trianglePrefab) as TriangleClass;
	instance.transform.parent = parent;
	instance.transform.position = @params.position;
	Quaternion rotation = instance.transform.rotation;
	rotation.eulerAngles = @params.rotation;
	instance.transform.rotation = rotation;
	// Width sets a uniform scale, and mass grows with its cube: a width of 2 gives 4 times
	// beamDensity[4].
	instance.transform.localScale = new Vector3(@params.width , @params.width , @params.width);
        instance.rigidbody.mass = CONST.beamDensity[4] * @params.width * @params.width * @params.width * 0.5f;
	return instance;
    }
    private static void SetRigidbodyState(Rigidbody rb , bool canUpdate) {
        if(!canUpdate && !rb.isKinematic)
            rb.isKinematic = true;
        if(canUpdate && rb.isKinematic)
        {
            rb.isKinematic = false;
            rb.Sleep();
        }
    }
    private static void SetRigidbodyStateAll(bool value)
    {
        foreach(TriangleClass triangle in allTriangles)
        {
            SetRigidbodyState(triangle.rigidbody , value);
        }
    }
    public static void FreezeAll()
    {
        SetRigidbodyStateAll(false);
    }
    public static void UnfreezeAll()
    {
        SetRigidbodyStateAll(true);
    }
    /// <summary>
    /// Returns true for an empty list, and false as soon as any body is awake.
    /// </summary>
    public static bool IsAllSleeping()
    {
        foreach(TriangleClass triangle in allTriangles)
        {
            if(!triangle.rigidbody.IsSleeping())
                return false;
        }
        return true;
    }
}
