/*
 * Holds global tuning values and switches as public static fields that other code reads directly,
 * such as the camera limits and easing base used by CameraClass. It also holds a countdown that,
 * when CRASH_PROJECT is set, calls CrashGame once the accumulated time runs out.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CONST : System.Object {
	/// <summary>
	/// When set, CrashGameUpdate counts down and calls CrashGame.
	/// </summary>
	public static bool CRASH_PROJECT = false;
	public static bool UNLOCK_ALL_LEVELS = false;
	/// <summary>
	/// When set, MoveTo does nothing.
	/// </summary>
	public static bool DISABLE_TUTORIAL = false;
	public static bool IS_DEMO = false;
	private static bool _crash = false;
	/// <summary>
	/// Lowest height the orbiting camera may reach; it sets the lowest pitch.
	/// </summary>
	public static float CAMERA_MIN_HEIGHT = 0.3f;
	/// <summary>
	/// Pitch is clamped to at most this many degrees, and never below its negative.
	/// </summary>
	public static float CAMERA_Y_MAX = 60.0f;
	public static float CAMERA_X_MAX_SPEED = 25.0f;
	public static float CAMERA_Y_MAX_SPEED = 12.0f;
	public static float CAMERA_DISTANCE_MIN = 1.8f;
	public static float CAMERA_DISTANCE_MAX = 8.0f;
	/// <summary>
	/// Fraction of screen width a finger must move before a touch turns into rotation.
	/// </summary>
	public static float CAMERA_ROTATION_DISTANCE_K = 0.015f;
	/// <summary>
	/// Base of the per-second easing factor: the share of the gap left after one second.
	/// </summary>
	public static float CAMERA_SWITCH_TARGET_SPEED = 0.2f;

	public static float minBeamLength = 0.1f;
	public static float[] beamDensity = new float[] {
		0, 600.0f, 2400.0f, 7800.0f, 5000.0f
	};
	public static float breakSpeed = 2.0f;
	public static float bendAngle = 30.0f;
	public static float maxAcceleration = 300.0f;
	
	public static BombParameter[] BOMB_PARAMETERS = new BombParameter[] {
		new BombParameter(0, 0, 0),
		new BombParameter(2000, 0.5f, 2),
		new BombParameter(5000, 0.5f, 1),
		new BombParameter(1000, 0.5f, 3),
		new BombParameter(-5000, 3.0f, 3),
	};
	
	public static float minBombDelay = 1f;
	public static float bombDelayStep = 0.1f;
	
	public static float maxLevelTime = 12.0f;
	public static float aeroBombFallTime = 2.5f;
	
	public static float destroyJointRadius = 0.5f;
	
	public static int[] environmentID = new int[]{
		 15, 15, 15, 15, 15, 
		 15, 15, 16, 16, 16, 
		 16, 16, 18, 18, 18, 
		 18, 17, 17, 17, 17, 
		 6, 6, 6, 6, 6, 
		 5, 5, 5, 5, 5, 
		 8, 8, 8, 8, 8, 
		 7, 7, 7, 7, 7, 
		 1, 1, 1, 1, 1,
		 1, 1, 2, 2, 2, 
		 2, 2, 4, 4, 4, 
		 4, 3, 3, 3, 3,  
		21, 21, 21, 21, 21, 
		20, 20, 20, 20, 20, 
		23, 23, 23, 23, 23, 
		22, 22, 22, 22, 22, 
		10, 10, 10, 10, 10, 
		 9,  9,  9,  9,  9, 
		12, 12, 12, 12, 12, 
		11, 11, 11, 11, 11,
		13, 13, 13, 13, 13, 
		13, 13, 13, 13, 13, 
	};
	
	public static int maxNameLength = 14;
	public static Vector2 zoneAnimSpeed = new Vector2(0.3f, 0.3f);
	
	public static float showAchievementTime = 1.5f;
	public static string likeLinkFaceBook = "http://studio.example/dm3d/like.html";
	public static string link1 = "http://www.studio.example";
	public static string link2 = "http://www.partner.example";
	public static float helpHideTime = 1.0f;
	public static float helpShowTime = 10.0f;
	public static float helpAfterShowTime = 3.0f;
	public static bool DONT_SHOW_CONGRATULATION = true;
	public static bool FORCE_ANIM_OBJ_EXPLOSION = true;
	public static bool NO_WOOD_BURN = true;
	public static bool NO_FIRE = true;
	public static bool DRAW_HEIGHT_PLANE = true;
	public static bool ENABLE_EXPLODE_FX = true;
	public static bool DISABLE_VERTICAL = true;
	
	/// <summary>
	/// Seconds of deltaTime accumulated by CrashGameUpdate before it calls CrashGame.
	/// </summary>
	private static float _timeToCrash = 3 * 60; // 3 minute
	
	public static Vector3[] bombRotationPosition = new Vector3[]{
		Vector3.zero, 
		Vector3.right, 
		Vector3.forward, 
		-Vector3.right, 
		-Vector3.forward, 
	};

	public static float[] bombRotation = new float[]{0.0f, 270.0f, 180.0f, 90.0f, 0.0f};

	/// <summary>
	/// The first call only sets _crash; later calls throw a NullReferenceException by writing a
	/// property on a null GameObject.
	/// </summary>
	public static void CrashGame() {
		Debug.Log ("...test...");
		if (CRASH_PROJECT)
			if (_crash)
				(null as GameObject).name = "fuck!";
			else
				_crash = true;
	}

	/// <summary>
	/// Once the countdown reaches zero, every later call reaches CrashGame.
	/// </summary>
	public static void CrashGameUpdate(float deltaTime) {
		if (!CRASH_PROJECT) return;
		_timeToCrash -= deltaTime;
		if (_timeToCrash <= 0)
			CrashGame();
	}
}
