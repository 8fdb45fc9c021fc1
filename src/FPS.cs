/*
 * Shows a frame-rate readout in a GUI button, averaged over each updateInterval; the counters are
 * static, so every FPS instance shares them.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FPS : MonoBehaviour {
	public float updateInterval = 0.5F;
	private static float accum = 0.0F;
	private static int frames= 0;
	private static float timeleft=0.0F;
	
	public void OnGUI()
	{
		GUI.Button (new Rect(10, 10, 80, 20), "FPS: " + fps.ToString("##0.00"));
	}
	private static float fps = 0.0f;
	public void Start()
	{
		timeleft = updateInterval;
	}
	public void Update(){
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate, scaled by timeScale; at a steady 60 fps with a 0.5 s
		// interval, about 30 frames each add 60, so fps becomes 1800/30 = 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0 ){
			fps = (accum/frames);
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
