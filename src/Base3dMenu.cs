using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the 3D menus. _layer is the menu state and the layer a click is raycast against;
/// _waiting is set while a transition runs, and clicks are ignored then.
/// </summary>
[System.Serializable]
public class Base3dMenu : MonoBehaviour
{
	protected int		_layer;
	protected bool		_waiting;
	/// <summary>
	/// The finger of the last click, so that a drag can follow it.
	/// </summary>
	protected int		_fingerID = -1;

	/// <summary>
	/// The position of a touch that began this frame, or Vector2.zero when none did.
	/// </summary>
	protected Vector2 IsClick()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				_fingerID = touch.fingerId;
				return touch.position;
			}
		}
		return Vector2.zero;
	}

	public static float PlayAnim(Animation anim, string name)		{ return PlayAnim(anim, name, 1f); }
	public static float CrossFadeAnim(Animation anim, string name)	{ return CrossFadeAnim(anim, name, 1f); }

	/// <summary>
	/// Plays the clip at the speed and returns its length, which callers wait for.
	/// </summary>
	public static float PlayAnim(Animation anim, string name, float speed)
	{
		float length = SetSpeed(anim, name, speed);
		anim.Play(name);
		return length;
	}

	public static float CrossFadeAnim(Animation anim, string name, float speed)
	{
		float length = SetSpeed(anim, name, speed);
		anim.CrossFade(name);
		return length;
	}

	/// <summary>
	/// A positive speed plays the clip from its start and a negative one backwards from its end;
	/// speed 0 holds the frame the clip is on.
	/// </summary>
	private static float SetSpeed(Animation anim, string name, float speed)
	{
		AnimationState state = anim[name];
		state.speed = speed;
		if (speed > 0)
			state.time = 0;
		else if (speed < 0)
			state.time = state.length;
		return state.length;
	}

	protected static void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	protected virtual IEnumerator ClickButton(GameObject btn)				{ yield break; }
	protected virtual IEnumerator ClickButton(string name)					{ yield break; }
	protected virtual IEnumerator ClickButton(string name, GameObject btn)	{ yield break; }
	protected virtual IEnumerator _UseAeroBombCallBack(bool result)			{ yield break; }
	public virtual IEnumerator WaitForDoubleClick(float time)				{ yield break; }
	public virtual IEnumerator ShowCongratulations()						{ yield break; }
	public virtual IEnumerator ShowCup()									{ yield break; }
	public virtual void SetMusic(bool isOn)									{ }
	public virtual void SetSound(bool isOn)									{ }
}
