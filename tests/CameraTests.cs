// The camera orbits, zooms, targets the tapped beam and shakes on blasts (level 8, free play).
using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void ADragOrbitsAPinchZoomsWithinItsLimitsAndATapTargetsABeam()
	{
		Game.ToLevel(8);
		var cam = Game.One<CameraClass>();
		float x = cam.x, distance = cam.distance;
		Vector3 seen = cam.transform.position;
		Game.Run("drag 100 500 200 0", "wait 0.1");
		Assert.Equal(x + 300, cam.x, 1); // 4 turns across the screen's width
		Game.Run("drag 100 500 0 -200", "wait 0.1");
		Assert.Equal(CONST.CAMERA_Y_MAX, cam.y);
		Assert.NotEqual(seen, cam.transform.position);

		Game.Run("pinch 20", "wait 0.1");
		Assert.Equal(distance - 1.2f, cam.distance, 2); // 0.06 a pixel
		Game.Run("pinch 200", "wait 0.1");
		Assert.Equal(CONST.CAMERA_DISTANCE_MIN, cam.distance);
		Game.Run("pinch -150", "wait 0.1");
		Assert.Equal(CONST.CAMERA_DISTANCE_MAX, cam.distance);
		Assert.Equal(cam.distance, (cam.transform.position - cam._currentTarget).magnitude, 2);

		Game.Run("tap beam_02", "wait 3");
		Vector3 beam = Game.Beam(2).transform.position;
		Assert.Equal(beam, cam._target);
		Assert.True((cam._currentTarget - beam).magnitude < 0.1f);
		Game.NoErrors();
	}

	[Fact]
	public void ABlastShakesTheCameraOffItsOrbitForAMoment()
	{
		Game.ToLevel(8);
		Game.Run("tap beam_01", "wait 1", "tap BUTTON_ON", "wait 1", "tap BUTTON_BOOM", "wait 0.9");
		var cam = Game.One<CameraClass>();
		float before = Off(cam), most = 0;
		for (int i = 0; i < 20; i++)
		{
			Game.Run("wait 0.02");
			most = Mathf.Max(most, Off(cam));
		}
		Game.Run("wait 1");
		Assert.Equal(0, before, 4);
		Assert.True(most > 0.01f, "shaken by " + most);
		Assert.Equal(0, Off(cam), 4);
		Game.NoErrors();
	}

	/// <summary>How far the camera sits from where its angles, distance and target put it.</summary>
	static float Off(CameraClass cam) =>
		(cam.transform.position - (Quaternion.Euler(cam.y, cam.x, 0) * new Vector3(0, 0, -cam.distance) + cam._currentTarget)).magnitude;
}
