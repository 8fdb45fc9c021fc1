// Stand-in for the game engine (UnityEngine, 3.x era): placeholder rendering. Nothing is drawn; renderers,
// materials, meshes, texts and cameras keep the values the scripts set and read back, with bounds and
// a perspective projection. Not the engine: a plain replacement written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// Any name gives a shader here, made on first request and then returned from the cache
			// for that name; Unity's Shader.Find returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
		public void SetColor(string property, Color c) => colors[property] = c;
		public Vector2 mainTextureOffset { get => offsets.TryGetValue("_MainTex", out var v) ? v : Vector2.zero; set => SetTextureOffset("_MainTex", value); }
		public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
		public void SetTextureScale(string property, Vector2 scale) => scales[property] = scale;
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = (Vector3[])value.Clone(); } }
		public Bounds bounds => _vertices.Length == 0 ? new Bounds() : Bounds.FromMinMax(
			_vertices.Aggregate(Vector3.Min), _vertices.Aggregate(Vector3.Max));
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh gives the shared mesh itself in this stub, whereas Unity copies the shared
		/// mesh on first access so that later edits touch only this object's copy.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] _materials = new Material[1];
		[NonSerialized] bool[] instanced = new bool[1];

		public Material sharedMaterial { get => _materials.Length > 0 ? _materials[0] : null; set { _materials = new[] { value }; instanced = new bool[1]; } }
		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get { return materials.Length > 0 ? _materials[0] : null; }
			set => sharedMaterial = value;
		}
		public Material[] materials
		{
			get
			{
				if (instanced == null || instanced.Length != _materials.Length) instanced = new bool[_materials.Length];
				for (int i = 0; i < _materials.Length; i++)
					if (!instanced[i] && _materials[i] != null)
					{
						_materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
						instanced[i] = true;
					}
				return (Material[])_materials.Clone();
			}
			set { _materials = (Material[])value.Clone(); instanced = Enumerable.Repeat(true, value.Length).ToArray(); }
		}

		public Bounds bounds
		{
			get
			{
				var text = GetComponent<TextMesh>();
				var filter = GetComponent<MeshFilter>();
				Bounds local = text ? text.LocalBounds() : filter && filter.sharedMesh ? filter.sharedMesh.bounds : new Bounds();
				return local.Transformed(transform.localToWorldMatrix);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Font : Object { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public TextAnchor anchor;
		// Each character is 0.1 wide and each line 0.15 high, placed by the anchor.
		internal Bounds LocalBounds()
		{
			var lines = (text ?? "").Split('\n');
			float w = lines.Max(l => l.Length) * 0.1f, h = lines.Length * 0.15f;
			int a = (int)anchor;
			float x = (a % 3) * -0.5f * w + 0.5f * w, y = (a / 3) * 0.5f * h - 0.5f * h;
			return new Bounds(new Vector3(x, y, 0), new Vector3(w, h, 0));
		}
	}

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = Color.gray;
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			var r = pixelInset;
			r.x += p.x * Screen.width;
			r.y += p.y * Screen.height;
			return enabled && gameObject.active && r.Contains(screenPosition);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		Material _material;
		public Material material { get => _material ?? (_material = new Material(Shader.Find("GUI/Text Shader"))); set => _material = value; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>
		/// Read-only here and always the screen's width over its height; in Unity aspect can also
		/// be set.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		public static Camera mainCamera => main;

		float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = HalfHeight, w = h * aspect;
			var dir = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight, w = h * aspect, z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			return new Vector3((v.x / (z * w) + 1) * 0.5f * Screen.width, (v.y / (z * h) + 1) * 0.5f * Screen.height, v.z);
		}
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor, ambientLight;
		public static float fogDensity, fogStartDistance, fogEndDistance, haloStrength, flareStrength;
		public static Material skybox;
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static class Screen
	{
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool showCursor = true;
	}

	public static class GUI
	{
		/// <summary>
		/// Never reports a click in this stub; Unity's GUI.Button returns true when the button is
		/// clicked.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}
