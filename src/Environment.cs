/*
 * Stores a snapshot of the global fog, ambient, halo, flare and skybox render settings in
 * serialized fields. Save copies the current RenderSettings in, and Load writes them back.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Environment : MonoBehaviour {
	
	public bool fog;
	public FogMode fogMode;
	public Color fogColor;
	public float fogDensity;
	public float fogStartDistance;
	public float fogEndDistance;
	public Color ambientLight;
	public float haloStrength;
	public float flareStrength;
	public Material skybox;
	
	public void Save() {
		fog = RenderSettings.fog;
		fogMode = RenderSettings.fogMode;
		fogColor = RenderSettings.fogColor;
		fogDensity = RenderSettings.fogDensity;
		fogStartDistance = RenderSettings.fogStartDistance;
		fogEndDistance = RenderSettings.fogEndDistance;
		ambientLight = RenderSettings.ambientLight;
		haloStrength = RenderSettings.haloStrength;
		flareStrength = RenderSettings.flareStrength;
		skybox = RenderSettings.skybox;
	}
	
	public void Load() {
		RenderSettings.fog = fog;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
		RenderSettings.skybox = skybox;
	}
	
	/// <summary>
	/// Applies the stored settings as soon as the object wakes.
	/// </summary>
	public void Awake() {
		Load();
	}
}
