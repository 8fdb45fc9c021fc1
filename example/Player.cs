// The host's part at run time: frames, and the player's touches, keys and typing, given as commands;
// `look` lists what the screen shows. The tests drive the game through the same calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	static float lastTapTime = -10;
	static int tapCount;

	/// <summary>A new run from the first scene.</summary>
	public static void Start()
	{
		Scenes.Register();
		Host.Reset();
		tapCount = 0;
		lastTapTime = -10;
		Host.Load(Scenes.Splash);
	}

	/// <summary>Runs one command line; false once the player or the game quits.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		try
		{
			switch (w[0])
			{
				case "tap": Tap(w.Length == 3 ? new Vector2(F(1), F(2)) : ScreenPoint(w[1])); break;
				case "drag":
					if (w.Length == 5) Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)));
					else Drag(ScreenPoint(w[1]), new Vector2(F(2), F(3)));
					break;
				case "pinch": Pinch(F(1)); break;
				case "key": Key(w[1] == "escape" ? KeyCode.Escape : KeyCode.None); break;
				case "type": Type(line.Trim().Substring(4).TrimStart()); break;
				case "wait": Host.Wait(F(1)); break;
				case "look": foreach (var s in Look()) Console.WriteLine(s); break;
				case "quit": return false;
				default: Console.WriteLine("commands: tap NAME|X Y, drag NAME|X Y DX DY, pinch D, key escape, type TEXT, wait SECONDS, look, quit"); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Console.WriteLine(e.Message);
		}
		return !Host.QuitRequested;
	}

	/// <summary>The screen point of an active object, as the camera above it (else the main one) sees it.</summary>
	public static Vector2 ScreenPoint(string name)
	{
		var go = GameObject.Find(name) ?? throw new ArgumentException("nothing active is called " + name);
		if (go.guiTexture)
		{
			Rect r = go.guiTexture.pixelInset;
			return new Vector2(go.transform.position.x * Screen.width + r.x + r.width / 2, go.transform.position.y * Screen.height + r.y + r.height / 2);
		}
		Camera cam = null;
		for (var t = go.transform; t && !cam; t = t.parent) cam = t.gameObject.camera;
		cam = cam ?? Camera.main ?? throw new ArgumentException("no camera sees " + name);
		Vector3 point = go.collider ? go.collider.bounds.center : go.transform.position;
		return cam.WorldToScreenPoint(point);
	}

	static void Tap(Vector2 p)
	{
		tapCount = Time.time - lastTapTime < 0.3f ? tapCount + 1 : 1;
		Touch(TouchPhase.Began, p, Vector2.zero);
		Touch(TouchPhase.Ended, p, Vector2.zero);
		Host.SetTouches();
		lastTapTime = Time.time;
	}

	static void Drag(Vector2 from, Vector2 by, int steps = 10)
	{
		tapCount = 1;
		Touch(TouchPhase.Began, from, Vector2.zero);
		for (int i = 1; i <= steps; i++) Touch(TouchPhase.Moved, from + by * ((float)i / steps), by / steps);
		Touch(TouchPhase.Ended, from + by, Vector2.zero);
		Host.SetTouches();
	}

	/// <summary>Two fingers about the screen's centre, moving apart by d pixels (together when negative).</summary>
	static void Pinch(float d, int steps = 10)
	{
		var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
		var step = new Vector2(d / 2 / steps, 0);
		for (int i = 0; i <= steps + 1; i++)
		{
			var phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
			var delta = phase == TouchPhase.Moved ? step : Vector2.zero;
			var offset = new Vector2(100, 0) + step * Math.Min(i, steps);
			Host.SetTouches(
				new Touch { fingerId = 0, phase = phase, position = c + offset, deltaPosition = delta, tapCount = 1 },
				new Touch { fingerId = 1, phase = phase, position = c - offset, deltaPosition = delta * -1, tapCount = 1 });
			Host.Frame();
		}
		Host.SetTouches();
	}

	static void Key(KeyCode key)
	{
		Host.PressKey(key);
		Host.Frame();
	}

	/// <summary>The open keyboard's text, then done.</summary>
	static void Type(string text)
	{
		var keyboard = Host.Keyboard;
		if (keyboard == null || keyboard.done) { Console.WriteLine("no keyboard is open"); return; }
		keyboard.text = text;
		Host.Frame();
		keyboard.done = true;
		Host.Frame();
	}

	/// <summary>The active objects that show something: name, and text where they have one. Layer 31 is the
	/// menus' hidden layer.</summary>
	public static IEnumerable<string> Look()
	{
		foreach (var go in Host.Objects.Where(g => g.active && g.layer != 31))
		{
			var text = go.GetComponent<TextMesh>()?.text ?? go.guiText?.text;
			bool shows = (go.renderer && go.renderer.enabled) || (go.guiTexture && go.guiTexture.enabled) || go.guiText;
			if (shows) yield return text == null ? go.name : go.name + ": " + text.Replace("\n", " ");
		}
	}

	static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
	{
		Host.SetTouches(new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = delta, tapCount = tapCount });
		Host.Frame();
	}
}
