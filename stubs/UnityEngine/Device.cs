// Stand-in for the game engine (UnityEngine, 3.x era): the device. Touches, keys and the on-screen
// keyboard are set by the host program each frame; preferences live in a plain text file; files are
// read through WWW. Not the engine: a plain replacement written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static void EndFrame() => keysDown.Clear();
		internal static void Reset() { touchList = new Touch[0]; keysDown.Clear(); }

		public static int touchCount => touchList.Length;
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Any touch counts as every button held and the argument is ignored; Unity reports the
		/// given mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) => touchList.Length > 0;
		public static Vector3 mousePosition => touchList.Length > 0 ? (Vector3)touchList[0].position : Vector3.zero;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
	}

	public class iPhoneKeyboard
	{
		internal static iPhoneKeyboard current;
		public static bool hideInput, autorotateToPortrait, autorotateToPortraitUpsideDown;
		public string text;
		public bool done;
		public bool active = true;
		public static iPhoneKeyboard Open(string text) => current = new iPhoneKeyboard { text = text };
	}

	public static class iPhoneUtils
	{
		/// <summary>
		/// Only logs; Unity vibrates the device.
		/// </summary>
		public static void Vibrate() => Debug.Log("(vibrate)");
	}

	public static class Application
	{
		internal static bool quit;
		public static string dataPath = ".";
		public static bool isPlaying => true;
		public static void LoadLevel(string name) => Engine.pendingLoads.Add((name, null));
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.pendingLoads.Add((name, op));
			return op;
		}
		/// <summary>
		/// Only sets a flag and logs; Unity closes the application.
		/// </summary>
		public static void Quit() { quit = true; Debug.Log("(quit)"); }
		/// <summary>
		/// Only logs; Unity opens the address in the browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}

	public class WWW : YieldInstruction
	{
		public string error { get; }
		public Texture2D texture { get; }
		/// <summary>
		/// Always true, since the constructor reads the file at once; Unity's WWW loads in the
		/// background.
		/// </summary>
		public bool isDone => true;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try
			{
				var head = new byte[24];
				using (var f = File.OpenRead(path)) f.ReadExactly(head);
				// A PNG's width and height stand big-endian at bytes 16 and 20.
				int Read(int at) => head[at] << 24 | head[at + 1] << 16 | head[at + 2] << 8 | head[at + 3];
				// Only the size from the header is read and no pixels, unlike Unity, which decodes
				// the whole image.
				texture = new Texture2D(Read(16), Read(20)) { name = Path.GetFileNameWithoutExtension(path) };
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				error = "Couldn't open file " + path;
			}
		}
	}

	/// <summary>Preferences in a plain text file: PLAYER_PREFS_FILE, else PlayerPrefs.txt here.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => System.Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE") ?? "PlayerPrefs.txt";
		internal static void Unload() => values = null;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n");
		static string Unescape(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				b.Append(s[i] == '\\' && i + 1 < s.Length ? (s[++i] == 'n' ? '\n' : s[i]) : s[i]);
			return b.ToString();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Escape(p.Value)));
		}
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
