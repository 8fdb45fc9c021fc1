// Stand-in for the game engine (UnityEngine, 3.x era): the scene, the behaviours' messages, coroutines,
// the frame loop and scene loading, and the few calls the host program (example/) drives it with.
// Not the engine: a plain replacement written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static int loading, frame;
		internal static string loadedScene = "";

		internal static IEnumerable<GameObject> Live => objects.Where(g => Object.Alive(g)).ToArray();
		internal static IEnumerable<T> Components<T>() where T : Component =>
			Live.Where(g => g.selfActive).SelectMany(g => g.components.OfType<T>()).Where(c => Object.Alive(c)).ToArray();
		internal static IEnumerable<Component> Find(Type type) =>
			Live.Where(g => g.selfActive).SelectMany(g => g.components).Where(c => Object.Alive(c) && type.IsInstanceOfType(c));

		internal static Type TypeByName(string name) => AppDomain.CurrentDomain.GetAssemblies()
			.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
			.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

		// Messages go to the most derived declaration of that name, hiding ones included.
		static MethodInfo Message(Type type, string name, int args)
		{
			if (messages.TryGetValue((type, name + args), out var m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
				if (m != null) break;
			}
			return messages[(type, name + args)] = m;
		}

		internal static void Send(MonoBehaviour b, string name, params object[] args)
		{
			var m = Message(b.GetType(), name, args.Length);
			if (m == null) return;
			object result;
			try { result = m.Invoke(b, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return; }
			if (result is IEnumerator routine) StartCoroutine(b, routine);
		}

		static bool Runs(MonoBehaviour b) => Object.Alive(b) && b.go.selfActive && b.go.inScene;

		internal static Component AddComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour b && go.inScene) Awaken(b);
			return c;
		}

		static void Awaken(MonoBehaviour b)
		{
			if (loading > 0) { toAwake.Add(b); return; }
			if (b.awoken || !Runs(b)) return;
			b.awoken = true;
			Send(b, "Awake");
			if (Runs(b) && b.enabled) Send(b, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.selfActive == value) return;
			go.selfActive = value;
			if (!go.inScene || go.destroyed) return;
			if (value)
				foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!b.awoken) Awaken(b);
					else if (b.enabled) Send(b, "OnEnable");
				}
			else
			{
				coroutines.RemoveAll(c => c.owner.go == go);
				foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToArray()) Send(b, "OnDisable");
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.transform._parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { c.destroyed = true; return; }
				if (c is MonoBehaviour b)
				{
					coroutines.RemoveAll(r => r.owner == b);
					if (b.awoken && b.go.inScene) Send(b, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (!Runs(owner))
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// As the engine does, a script's exception is logged and the frame goes on.
		internal static readonly List<Exception> errors = new List<Exception>();
		static void Fail(Exception e)
		{
			errors.Add(e);
			Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Fail(e); more = false; }
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time + 1e-4f >= c.resumeAt;
				case Coroutine child: return !endOfFrame && child.done;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				default: return !endOfFrame && c.frame < frame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
				if (coroutines.Contains(c) && Runs(c.owner) && Ready(c, endOfFrame)) Step(c);
		}

		internal static IEnumerable<MonoBehaviour> Running() =>
			Live.Where(g => g.selfActive).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => Object.Alive(b) && b.awoken && b.enabled).ToArray();

		static void Broadcast(string message, bool onlyStarted = true)
		{
			foreach (var b in Running())
				if (Runs(b) && b.enabled && (b.started || !onlyStarted)) Send(b, message);
		}

		internal static void Frame()
		{
			frame++;
			Time.time += Time.deltaTime;
			Time.fixedTime += Time.fixedDeltaTime;
			foreach (var b in Running())
				if (!b.started && Runs(b) && b.enabled) { b.started = true; Send(b, "Start"); }
			// Exactly one FixedUpdate and one physics step run per frame, since both time steps
			// are 0.02; Unity runs as many fixed steps as the elapsed time calls for, which can be
			// none or several.
			Broadcast("FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
			Broadcast("Update");
			RunCoroutines(false);
			foreach (var a in Components<Animation>()) a.Advance(Time.deltaTime);
			foreach (var a in Components<AudioSource>()) a.Advance(Time.deltaTime);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunCoroutines(true);
			EndOfFrame();
			Input.EndFrame();
		}

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			var loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (var (name, op) in loads)
			{
				Load(name, op != null);
				if (op != null) op.isDone = true;
				EndOfFrame();
			}
		}

		internal static void Load(string name, bool additive)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.Log("Level '" + name + "' (-1) couldn't be loaded because it is not a registered scene");
				return;
			}
			if (!additive)
			{
				foreach (var g in Live.Where(g => g.transform._parent == null && !g.keep)) DestroyNow(g);
				loadedScene = name;
			}
			loading++;
			try { build(); }
			finally { loading--; }
			AwakePending();
			if (!additive)
				foreach (var b in Running()) Send(b, "OnLevelWasLoaded", scenes.Keys.ToList().IndexOf(name));
		}

		static void AwakePending()
		{
			if (loading > 0) return;
			var list = toAwake.ToArray();
			toAwake.Clear();
			foreach (var b in list) Awaken(b);
		}

		// Clones the original's whole hierarchy; references inside it point at the clones.
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (var pair in map) if (pair.Value is MonoBehaviour b) toAwake.Add(b);
			AwakePending();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name + (parent == null ? "(Clone)" : ""), true) { layer = source.layer, tag = source.tag };
			go.selfActive = source.selfActive;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
			go.transform.lp = parent == null ? source.transform.position : source.transform.lp;
			go.transform.lr = parent == null ? source.transform.rotation : source.transform.lr;
			go.transform.ls = source.transform.ls;
			foreach (var c in source.components.Where(c => !(c is Transform) && Object.Alive(c)))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Assembly == typeof(Engine).Assembly;
					// Private fields of the game's scripts are never copied, even where Unity
					// would copy one marked SerializeField, and public fields are copied whatever
					// their type.
					if (f.IsNotSerialized || f.IsInitOnly || (!engine && !f.IsPublic)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var clone) ? clone : o;
			if (value is System.Array a)
			{
				var copy = (System.Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			// Other values, lists included, are handed over as they are, so a List field is one
			// instance shared by original and clone, whereas Unity gives the clone its own copy.
			return value;
		}

		internal static void Reset()
		{
			foreach (var g in Live.Where(g => g.transform._parent == null)) DestroyNow(g);
			objects.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			coroutines.Clear();
			toAwake.Clear();
			loadedScene = "";
			Time.time = Time.fixedTime = 0;
			Random.generator = new System.Random(1);
			Input.Reset();
			PlayerPrefs.Unload();
			Physics.Reset();
			errors.Clear();
			Application.quit = false;
		}
	}

	/// <summary>The calls the host program drives the stand-in engine with.</summary>
	public static class Host
	{
		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
		/// <summary>A new run: every object goes, saved preferences are read again on first use.</summary>
		public static void Reset() => Engine.Reset();
		/// <summary>Loads a scene at once, as the first scene of a run.</summary>
		public static void Load(string name) => Engine.Load(name, false);
		public static void Frame() => Engine.Frame();
		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime) Frame();
		}
		public static string LoadedScene => Engine.loadedScene;
		/// <summary>Takes an object out of the scene: a prefab runs nothing and no Find sees it.</summary>
		public static T Prefab<T>(T obj) where T : Object
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			foreach (Transform t in go.transform.children.ToArray()) Prefab(t.gameObject);
			go.inScene = false;
			Engine.objects.Remove(go);
			return obj;
		}
		public static IEnumerable<GameObject> Objects => Engine.Live;
		/// <summary>The device leaves the game (true) or comes back to it (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (var b in Engine.Running()) Engine.Send(b, "OnApplicationPause", paused);
		}
		public static void SetTouches(params Touch[] touches) => Input.touchList = touches;
		public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
		public static iPhoneKeyboard Keyboard => iPhoneKeyboard.current;
		public static bool QuitRequested => Application.quit;
		/// <summary>The exceptions the scripts threw since the last Reset.</summary>
		public static IReadOnlyList<Exception> Errors => Engine.errors;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds, so each Frame call stands for that much game time whatever the
		/// real time; Unity measures the real length of each frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		/// <summary>
		/// Cannot be set here; Unity lets scripts change the fixed time step.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		/// <summary>
		/// Always 1 and read-only here; Unity lets scripts set it to slow, speed up or pause game
		/// time.
		/// </summary>
		public static float timeScale => 1f;
	}
}
