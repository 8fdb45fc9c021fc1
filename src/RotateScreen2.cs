/*
 * Keeps the screen locked to landscape-left: it turns off portrait autorotation and then, in every
 * physics step, forces the screen orientation back to LandscapeLeft. Awake also picks a field of
 * view from the camera's aspect ratio. The last applied orientation is kept in a static field that
 * RotateScreen4 reads.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RotateScreen2 : MonoBehaviour {

	public static DeviceOrientation oldDeviceOrientation = DeviceOrientation.LandscapeLeft;
	public void Awake () {
		iPhoneKeyboard.hideInput = true;
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		// The ratio is folded to at most 1 so that landscape and portrait compare alike: 16:9
		// gives 0.5625 and a 60° FOV, while 4:3 gives 0.75 and a 72° FOV.
		var r = camera.aspect;
		if(r > 1)
			r = 1/r;
		camera.fieldOfView = r <= 0.7f ? 60 : 72;
		
        // Both branches pass LandscapeLeft.
        if (RotateScreen4.oldDeviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            SetOrientation(RotateScreen4.oldDeviceOrientation);
        }
        else
        {
            SetOrientation(DeviceOrientation.LandscapeLeft);
        }
	}
	private void SetOrientation(DeviceOrientation orientation)
	{
        switch (orientation)
        {
            case DeviceOrientation.LandscapeLeft:
                if (Screen.orientation != ScreenOrientation.LandscapeLeft)
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                oldDeviceOrientation = orientation;
                break;
            
            // Any other device orientation still ends on LandscapeLeft; the stored orientation
            // only changes here when the screen was not already landscape-left.
            default:
                if (Screen.orientation != ScreenOrientation.LandscapeLeft)
                {
                    oldDeviceOrientation = DeviceOrientation.LandscapeLeft;
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                }
                break;
        }
	}
	public void FixedUpdate() {
		// This polls the device every physics step rather than waiting for an event.
		SetOrientation(Input.deviceOrientation);
	}
}
