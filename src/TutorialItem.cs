/*
 * Plain data for one tutorial step: a caption, text and a video reference, plus flags for which
 * camera and bomb controls the step allows, all off until set.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class TutorialItem {
	public string caption;
	public string text;
	public string video;
	
	public bool canRotateCameraHorizontal = false;
	public bool canRotateCameraVertical = false;
	public bool canZoomCamera = false;
	public bool canSelectBeam = false;
	public bool canSetBomb = false;
	public bool canRemoveBomb = false;
	public bool canSetBombOrder = false;
	
	public TutorialItem (string caption, string text, string video) {
		this.caption = caption;
		this.text = text;
		this.video = video;
	}
}
