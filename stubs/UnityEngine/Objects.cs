// Stand-in for the game engine (UnityEngine, 3.x era): objects, game objects, components, behaviours
// and transforms. Not the engine: a plain replacement written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			return !la || !lb ? la == lb : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Equals is reference identity here, so a destroyed object's Equals(null) gives false,
		/// while Unity's Object.Equals treats a destroyed object as equal to null, as == does.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		public static void Destroy(Object obj) { if (Alive(obj)) Engine.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) => Engine.Find(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.Find(type).ToArray();
			var result = (Object[])System.Array.CreateInstance(type, found.Length);
			found.CopyTo(result, 0);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool inScene, keep, selfActive = true;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			this.inScene = inScene;
			if (inScene) Engine.objects.Add(this);
		}

		// The object's own flag, as in the 3.x engine: a child keeps its own.
		public bool active { get => selfActive; set => Engine.SetActive(this, value); }
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
			active = state;
		}

		public Component AddComponent(Type type) => Engine.AddComponent(this, type);
		public Component AddComponent(string className) => AddComponent(Engine.TypeByName(className));
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public Light light => GetComponent<Light>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public GUIText guiText => GetComponent<GUIText>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

		public void SendMessage(string methodName)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName);
		}

		public static GameObject Find(string name)
		{
			// "a/b" matches the end of an active object's path.
			return Engine.objects.FirstOrDefault(g => Alive(g) && g.selfActive &&
				(g.name == name || (name.Contains("/") && ("/" + g.transform.Path()).EndsWith("/" + name))));
		}
		/// <summary>
		/// A tag that no object carries gives an empty array in this stub, unlike Unity, which
		/// throws when the tag is not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.objects.Where(g => Alive(g) && g.selfActive && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;
		public Animation animation => go.animation;
		public AudioSource audio => go.audio;
		public Camera camera => go.camera;
		public Light light => go.light;
		public GUITexture guiTexture => go.guiTexture;
		public GUIText guiText => go.guiText;
		public ParticleEmitter particleEmitter => go.particleEmitter;
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && go.selfActive && go.inScene) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		/// <summary>
		/// These empty virtual methods have no counterpart on Unity's MonoBehaviour, which declares
		/// none of them and calls Awake, Start, Update and the rest by name on each script.
		/// </summary>
		public virtual void Awake() { }
		public virtual void Start() { }
		public virtual void Update() { }
		public virtual void LateUpdate() { }
		public virtual void OnDestroy() { }
		public virtual void Main() { }

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Transform parent
		{
			get => _parent;
			set
			{
				// The world pose is kept.
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = _parent ? _parent.lossyScale : Vector3.one;
				ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public Transform root => _parent ? _parent.root : this;
		internal string Path() => _parent ? _parent.Path() + "/" + name : name;

		public Vector3 position
		{
			get => _parent ? _parent.TransformPoint(lp) : lp;
			set => lp = _parent ? _parent.InverseTransformPoint(value) : value;
		}
		public Quaternion rotation
		{
			get => _parent ? _parent.rotation * lr : lr;
			set => lr = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent ? Vector3.Scale(_parent.lossyScale, ls) : ls;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(lp, lr, ls);
				return _parent ? _parent.localToWorldMatrix * m : m;
			}
		}
		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint(p);
		public Vector3 InverseTransformPoint(Vector3 p) => localToWorldMatrix.inverse.MultiplyPoint(p);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
