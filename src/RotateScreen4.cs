/*
 * Lets the screen follow the device between landscape-left and portrait, unless
 * CONST.DISABLE_VERTICAL is set. The static isHorisontal flag records which layout is active, for
 * other code to read. Awake starts from the orientation RotateScreen2 last stored, and FixedUpdate
 * polls the device after that.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RotateScreen4 : MonoBehaviour {

	public static DeviceOrientation oldDeviceOrientation = DeviceOrientation.LandscapeLeft;
	public static bool isHorisontal = true;
	public void Awake () {
		if(!CONST.DISABLE_VERTICAL)
		{
		    iPhoneKeyboard.autorotateToPortrait = true;
		    iPhoneKeyboard.autorotateToPortraitUpsideDown = true;
		}
		SetOrientation(RotateScreen2.oldDeviceOrientation);
	}
	
	private void SetOrientation(DeviceOrientation orientation)
	{
		// Device orientations other than LandscapeLeft and Portrait, such as LandscapeRight or
		// FaceUp, fall through with no change.
		switch(orientation)
		{
		case DeviceOrientation.LandscapeLeft:
			isHorisontal = true;
			if(Screen.orientation != ScreenOrientation.LandscapeLeft)
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			oldDeviceOrientation = orientation;
			break;
		case DeviceOrientation.Portrait:
			if(!CONST.DISABLE_VERTICAL)
			{
				isHorisontal = false;
				if(Screen.orientation != ScreenOrientation.Portrait)
					Screen.orientation = ScreenOrientation.Portrait;
				oldDeviceOrientation = orientation;
			}
			else
			{
				isHorisontal = true;
				if(Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight)
				{
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					oldDeviceOrientation = DeviceOrientation.LandscapeLeft;
				}
			}
			break;
		}
	}
	public void FixedUpdate() {
		SetOrientation(Input.deviceOrientation);
	}
}
