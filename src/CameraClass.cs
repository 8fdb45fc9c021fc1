/*
 * Turns touch gestures into an orbiting camera: each UpdateCam call runs a touch state machine
 * that rotates, pinch-zooms, clicks or drags a bomb, then eases the focus point and orbit toward
 * their goals and places the camera. The single instance is kept in a static field, so the static
 * API (SetTarget, MoveTo, Reset, Shake) acts on it and does nothing while no instance exists.
 * MoveTo fixes a scripted orbit that holds until the player touches or zooms, and it makes the
 * next SetTarget call be skipped. Shake state is static and decays inside SetPosition.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

[System.Serializable]
public class CameraClass : MonoBehaviour {
	
	
	/// <summary>
	/// Static fields outlive the instance, so OnDestroy clears them for the next scene's camera.
	/// </summary>
	protected static CameraClass _camera = null;
	private static LevelGame _level = null;
	
	/// <summary>
	/// Lowest allowed pitch in degrees, recomputed each update from focus height and distance.
	/// </summary>
	private float yMinLimit = -60;
	/// <summary>
	/// x is yaw and y is pitch in degrees, fed to Quaternion.Euler(y, x, 0); distance is the orbit
	/// radius.
	/// </summary>
	[HideInInspector]
	public float x = 0;
	[HideInInspector]
	public float y = 0;
	[HideInInspector]
	public float distance = 0;
	/// <summary>
	/// Zero means no target: the focus then eases toward a point above the origin instead.
	/// </summary>
	[HideInInspector]
	public Vector3 _target = Vector3.zero;
	[HideInInspector]
	public Vector3 _currentTarget = Vector3.zero;
	/// <summary>
	/// Scripted orbit goal packed as (yaw, pitch, distance); zero means no scripted move.
	/// </summary>
	private Vector3 _position = Vector3.zero;
	private Vector3 _startPosition = Vector3.zero;
	
	/// <summary>
	/// Seconds of shake left; the offset shrinks as it counts down.
	/// </summary>
	private static float _shakeTime = 0.0f;
	
	private float _firstClickTime = -100;
	
	private TOUCH_STATE touchState;
	private Vector2 startMousePosition;
	
	private int firstFinger = -1;
	private int secondFinger = -1;
	
	/// <summary>
	/// Cleared by MoveTo so that exactly one following SetTarget call is swallowed and the scripted
	/// target survives.
	/// </summary>
	private static bool _canSetTarget = true;

	private BombClass _pickedBomb = null;
	
	public void Awake() {
		_camera = this;
		_level = (LevelGame)FindObjectOfType(typeof(LevelGame));
	}

	public void OnDestroy() {
		_camera = null;
		_level = null;
		_canSetTarget = true;
		_shakeTime = 0;
	}
	
	public void Start() {
		ResetFingers();
	}
	
	/// <summary>
	/// When the menu blocks the camera the gesture drops to DEFAULT, which holds until every finger
	/// is lifted.
	/// </summary>
	public static void UpdateCam() {
		if (!_camera) return;
		if (!_camera.camera.enabled) return;
		if (GameMenu.CanCameraUpdate())
			_camera.UpdateCameraPosition();
		else 
			_camera.touchState = TOUCH_STATE.DEFAULT;
	}
	
	/// <summary>
	/// A swallowed call only re-arms the flag and leaves the target as it is.
	/// </summary>
	public static void SetTarget(Transform target) {
		if (!_canSetTarget)
			_canSetTarget = true;
		else
		if (target && _camera)
			_camera._target = target.position;
		else if (_camera)
			_camera._target = Vector3.zero;
	}
	
	public static void MoveTo(Vector3 target, Vector3 position) {
		if(CONST.DISABLE_TUTORIAL || !_camera) return;
		// Wraps yaw into [-180, 180), e.g. 350 becomes -10.
		_camera.x = Mathf.Repeat(_camera.x + 180.0f, 360.0f) - 180.0f;
		// Shifts the goal yaw by 360 so the easing takes the short way: from x = 170 to -170, the
		// goal becomes 190 and the camera crosses 180, not 0.
		if (_camera.x - position.x > 180) position.x += 360;
		if (_camera.x - position.x < -180) position.x -= 360;
		_camera._target = target;
		_camera._position = position;
		_canSetTarget = false;
	}
	
	public static void MoveToStartPosition() {
		if(_camera) MoveTo(Vector3.zero, _camera._startPosition);
	}
	
	public static void Reset(CameraStartPosition cameraStartPosition) {
		if (!_camera) return;
		// With the initial yMinLimit of -60 and CAMERA_Y_MAX of 60, the default pitch is the
		// midpoint, 0.
		if (cameraStartPosition == null) 
			cameraStartPosition = new CameraStartPosition(0, (CONST.CAMERA_Y_MAX + _camera.yMinLimit)/2, 5, 0);
		_camera._startPosition = new Vector3(cameraStartPosition.x, cameraStartPosition.y, cameraStartPosition.distance);
		_camera.x = cameraStartPosition.x;
		_camera.y = cameraStartPosition.y;
		_camera.distance = cameraStartPosition.distance;
		_camera._currentTarget = new Vector3(0, cameraStartPosition.height, 0);
		// A scripted move from before the reset does not carry on.
		_camera._position = Vector3.zero;
		_camera.camera.enabled = true;
	}
	
	public static void Reset() {
		Reset(null);
	}
	
	public static void SetStartPosition(CameraStartPosition cameraStartPosition) {
		Reset(cameraStartPosition);
		if (_camera) _camera.SetPosition();
	}
	
	public static void Deactivate() {
		if (_camera) _camera.camera.enabled = false;
	}
	
	protected virtual float GetMaxHeight() {
		return HeightPlaneClass.GetValue();
	}
	
	protected virtual void SetPosition() {
		Quaternion rotation = Quaternion.Euler(y, x, 0);
		transform.rotation = rotation;
		// Orbit placement: the camera sits distance units behind the focus along its own forward
		// axis.
		transform.position = transform.rotation * new Vector3(0, 0, -distance) + _currentTarget;
		
		if (_shakeTime > 0) {
			_shakeTime -= Time.deltaTime;
			// Random offset along the camera's up and right axes, scaled by half the remaining
			// time, so it fades to nothing.
			transform.position += (Random.value * transform.up + Random.value * transform.right) * _shakeTime * 0.5f;
		}
	}
	
	public static void Shake() {
		// Max keeps a longer shake already running instead of cutting it short.
		_shakeTime = Mathf.Max(0.3f, _shakeTime);
	}
	
	public static void BigShake() {
		_shakeTime = Mathf.Max(1.0f, _shakeTime);
	}
	
	protected virtual void UpdatePosition() {
		// Pitch below which the camera would drop under CAMERA_MIN_HEIGHT: at focus height 1.3 and
		// distance 2, asin(1.0 / 2) gives 30, so the limit is -30 degrees.
		yMinLimit = -Mathf.Asin(Mathf.Max(_currentTarget.y - CONST.CAMERA_MIN_HEIGHT, 0.0f) / distance) * 180.0f / Mathf.PI;
		yMinLimit = Mathf.Max(yMinLimit, -CONST.CAMERA_Y_MAX);
		
		// Yaw is only pulled back by one turn when it passes ±360.
		if (x < -360) x += 360;
		if (x > 360) x -= 360;
		
		if (y < yMinLimit) y = yMinLimit;
		else
		if (y > CONST.CAMERA_Y_MAX) y = CONST.CAMERA_Y_MAX;
		// Frame-rate independent easing: with base 0.2, a fifth of the gap remains after one
		// second whatever the frame rate; at deltaTime 0.5, k is about 0.45.
		float k = Mathf.Pow(CONST.CAMERA_SWITCH_TARGET_SPEED, Time.deltaTime);
		if (_target != Vector3.zero)
			_currentTarget = k * _currentTarget + (1-k) * _target;
		else
			_currentTarget = k * _currentTarget + (1-k) * new Vector3(0, Mathf.Max(GetMaxHeight()/2, 0.5f), 0);
		// The scripted orbit pulls yaw, pitch and distance only while a MoveTo goal is set.
		if (_position != Vector3.zero) {
			y = k * y + (1-k) * _position.y;
			x = k * x + (1-k) * _position.x;
			distance = k * distance + (1-k) * _position.z;
		}
		
		SetPosition();
	}
	
	protected virtual void Click(Ray ray) {
		if (_level && _level.IsCurentBeamUnder(ray, true)) {
			_level.MoveRemoveBomb(ray, true);
			_level.NeedRemoveBomb();
		}
		if (!GameMenu.IsWaiting()) _level.WaitForDoubleClick();
			
		// The caller's ResetFingers then sets WAIT_FOR_FIRST_FINGER.
		touchState = TOUCH_STATE.DEFAULT;
	}
	
	private void RotateCamera(Vector2 deltaPosition) {
		// Four full turns per screen width: a drag of a quarter of the width turns the camera 360
		// degrees.
		deltaPosition *= 4.0f;
		deltaPosition *= 360.0f / Screen.width;
		if (touchState == TOUCH_STATE.WAIT_FOR_ROTATE_CAMERA) {
			x += deltaPosition.x;
			y -= deltaPosition.y;
		}
	}
	
	private void ZoomCamera(float deltaPosition) {
		// Any real zoom cancels a scripted move; a positive delta shortens the distance, clamped
		// to [1.8, 8].
		if (deltaPosition != 0)
			_position = Vector3.zero;
		distance = Mathf.Clamp(distance - deltaPosition, 
		                       CONST.CAMERA_DISTANCE_MIN, 
		                       CONST.CAMERA_DISTANCE_MAX);
	}
	
	private void ResetFingers() {
		touchState = TOUCH_STATE.WAIT_FOR_FIRST_FINGER;
		firstFinger = -1;
		secondFinger = -1;
	}
	
	protected virtual void UpdateCameraPosition() {
		if (!GameMenu.CanCameraUpdate()) touchState = TOUCH_STATE.DEFAULT;
		UpdateCameraPositionMobile();
		// During an aero bomb the camera backs off at 2 units per second up to the maximum
		// distance.
		if (LevelGame.IsAeroBomb())
			ZoomCamera(-Time.deltaTime * 2.0f);
		UpdatePosition();
	}
	
	
	private void UpdateCameraPositionMobile() {
		bool canMoveRemote = true;
		int touchCount = Input.touchCount;
		
		// The state blocks below run in order within one frame, so a state set in one block is
		// handled by the next block in the same frame.
		if (touchCount == 0)
			ResetFingers();
		
		if (touchState == TOUCH_STATE.WAIT_FOR_FIRST_FINGER) {
			// The loop does not break, so if several fingers begin in the same frame, the last one
			// becomes the first finger.
			foreach(Touch touch in Input.touches)
				if (touch.phase == TouchPhase.Began) {
					_position = Vector3.zero;
					firstFinger = touch.fingerId;
					startMousePosition = touch.position;
					// A touch that starts on the current beam grabs a bomb instead of the camera.
					if (Camera.main &&
					    _level.IsCurentBeamUnder(Camera.main.ScreenPointToRay(startMousePosition), 
					                             false)) {
						// False only in the frame the grab starts; later frames pass true.
						canMoveRemote = false;
						touchState = TOUCH_STATE.WAIT_FOR_MOVE_REMOVE_BOMB;
					} else 
						touchState = TOUCH_STATE.WAIT_FOR_SECOND_FINGER;
				}
		}
		
		// The bomb follows the first finger until it lifts or is cancelled, and then its removal
		// is requested.
		if (touchState == TOUCH_STATE.WAIT_FOR_MOVE_REMOVE_BOMB) {
			foreach(Touch touch in Input.touches)
				if (touch.fingerId == firstFinger)
					if (touch.phase == TouchPhase.Ended || 
					    touch.phase == TouchPhase.Canceled) {
						_level.NeedRemoveBomb();
						ResetFingers();
					}  else {
						if (Camera.main)
							_level.MoveRemoveBomb(Camera.main.ScreenPointToRay(touch.position), 
							                      canMoveRemote);
					}
		}
		
		// Another finger starts a pinch; a lift with no move is a click; a move past 0.015 of the
		// screen width (about 15 px at 1024) starts rotation.
		if (touchState == TOUCH_STATE.WAIT_FOR_SECOND_FINGER) {
			foreach(Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Canceled) continue;
				if (touchCount >= 2 && touch.fingerId != firstFinger) {
					secondFinger = touch.fingerId;
					touchState = TOUCH_STATE.WAIT_FOR_ZOOM_CAMERA;
				} else
				if (touchCount == 1 && touch.fingerId == firstFinger)
					if (touch.phase == TouchPhase.Ended) { //release finger
						Click(Camera.main.ScreenPointToRay(touch.position));
						ResetFingers();
					} else if ((touch.position - startMousePosition).magnitude > CONST.CAMERA_ROTATION_DISTANCE_K * Screen.width)
					        touchState = TOUCH_STATE.WAIT_FOR_ROTATE_CAMERA;
			}
		}
		
		// A new finger during rotation becomes the second finger and turns the gesture into a
		// pinch; if the first finger is missing, nothing changes this frame.
		if (touchState == TOUCH_STATE.WAIT_FOR_ROTATE_CAMERA) {
			Touch first = new Touch();
			bool firstFound = false;
			Touch second = new Touch();
			bool secondFound = false;
			foreach(Touch touch in Input.touches)
				if (touch.fingerId == firstFinger) {
					first = touch;
					firstFound = true;
				} else
				if (touch.phase == TouchPhase.Began) {
					second = touch;
					secondFound = true;
				}
			if (firstFound)
				if (secondFound) {
					secondFinger = second.fingerId;
					touchState = TOUCH_STATE.WAIT_FOR_ZOOM_CAMERA;
				} else
					RotateCamera(first.deltaPosition);
		}
		
		// Only moved, stationary or just-ended touches count as pinch fingers.
		if (touchState == TOUCH_STATE.WAIT_FOR_ZOOM_CAMERA) {
			Touch first = new Touch();
			bool firstFound = false;
			Touch second = new Touch();
			bool secondFound = false;
			// False when the second finger is in a Began or Canceled phase, which freezes the
			// state for this frame.
			bool secondFinded = true;
			foreach(Touch touch in Input.touches)
				if (touch.phase == TouchPhase.Moved ||
				    touch.phase == TouchPhase.Stationary ||
				    touch.phase == TouchPhase.Ended) {
					if (touch.fingerId == firstFinger) {
						first = touch;
						firstFound = true;
					}
					if (touch.fingerId == secondFinger) {
						second = touch;
						secondFound = true;
					}
				} else
					if (touch.fingerId == secondFinger)
						secondFinded = false;
			
			if (firstFound && secondFound) {
				Vector3 direction = first.position - second.position;
				direction = direction.normalized;
				Vector3 deltaPos = first.deltaPosition - second.deltaPosition;
				// Signed change in the fingers' separation: positive when they spread, which zooms
				// in by 0.06 units per pixel, e.g. 50 px of spread gives 3 units.
				float deltaMovement = Vector3.Dot(direction, Vector3.Project(deltaPos, direction));
				deltaMovement *= 4.0f;
				if (!LevelGame.IsAeroBomb())
					ZoomCamera(deltaMovement * 0.015f);
			} else
			if (secondFinded) {
				// The remaining finger carries on as the single rotating finger; with neither
				// found, the gesture waits in DEFAULT.
				if (firstFound || secondFound) {
					if (firstFound) {
						firstFinger = first.fingerId;
						secondFinger = -1;
					} else {
						firstFinger = second.fingerId;
						secondFinger = -1;
					}
					touchState = TOUCH_STATE.WAIT_FOR_ROTATE_CAMERA;
				} else
					touchState = TOUCH_STATE.DEFAULT;
			}
		}
	}

	/// <summary>
	/// Menu clicks pass only when no camera gesture is in progress.
	/// </summary>
	public static bool CanClickMenuItem() {
		return _camera.touchState == TOUCH_STATE.WAIT_FOR_FIRST_FINGER	||
			   _camera.touchState == TOUCH_STATE.DEFAULT;
	}
}
