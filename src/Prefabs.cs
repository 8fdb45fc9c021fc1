/*
 * Creates effect objects from prefabs set on one scene instance, found through a static field.
 * Each factory looks the instance up in the scene again if the field is empty.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Prefabs : MonoBehaviour {
	
	private static Prefabs _prefabs = null;
	
	public BoomClass boomPrefab = null;
	public GameObject woodFirePrefab = null;
	public GameObject burnPrefab = null;

	public void Awake () {
		_prefabs = this;
	}

	public void OnDestroy() {
		_prefabs = null;
	}
	
	public static BoomClass CreateBoom(Vector3 point) {
		if (!_prefabs) _prefabs = (Prefabs)FindObjectOfType(typeof(Prefabs));
		BoomClass boom = (BoomClass)Instantiate(_prefabs.boomPrefab);
		boom.transform.position = point;
		return boom;
	}	
	public static GameObject CreateFire() {
		if (!_prefabs) _prefabs = (Prefabs)FindObjectOfType(typeof(Prefabs));
		// Unlike the other factories, this one returns null when no prefab is assigned.
		if (!_prefabs.woodFirePrefab) return null;
		return (GameObject)Instantiate(_prefabs.woodFirePrefab);
	}

	public static GameObject CreateBurn() {
		if (!_prefabs) _prefabs = (Prefabs)FindObjectOfType(typeof(Prefabs));
		return (GameObject)Instantiate(_prefabs.burnPrefab);
	}
}
