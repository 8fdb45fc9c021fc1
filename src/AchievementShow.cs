using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The pop-up for unlocked achievements and purchase messages. Like Localization, the first
/// instance is kept across scenes and later copies destroy themselves. Each text waits its turn and
/// shows for CONST.showAchievementTime seconds.
/// </summary>
[System.Serializable]
public class AchievementShow : MonoBehaviour
{
	public TextMesh text;
	static AchievementShow _this;
	Queue<string> _texts = new Queue<string>();
	bool _showing;

	public void Awake()
	{
		if (_this)
		{
			Destroy(gameObject);
			return;
		}
		_this = this;
		DontDestroyOnLoad(gameObject);
		text.gameObject.active = false;
	}

	/// <summary>
	/// Every caller passes type 0, the one kind of pop-up.
	/// </summary>
	public static void Show(int type, string message)
	{
		if (!_this)
			return;
		_this._texts.Enqueue(message);
		if (!_this._showing)
			_this.StartCoroutine(_this.ShowAll());
	}

	IEnumerator ShowAll()
	{
		_showing = true;
		while (_texts.Count > 0)
		{
			text.text = _texts.Dequeue();
			text.gameObject.active = true;
			yield return new WaitForSeconds(CONST.showAchievementTime);
		}
		text.gameObject.active = false;
		_showing = false;
	}
}
