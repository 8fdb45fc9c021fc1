// Stand-in for the game engine (UnityEngine, 3.x era): plain physics. Bodies fall under gravity, move
// by their velocity, stop on the ground (y = 0) and fall asleep once still; triggers are told once when
// a body first overlaps them; rays are tested against box colliders. No collisions between bodies.
// Not the engine: a plain replacement written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);
		public Bounds bounds => LocalBox.Transformed(transform.localToWorldMatrix);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox => new Bounds(center, size);
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		bool _kinematic;
		[NonSerialized] internal bool sleeping;
		[NonSerialized] internal int stillSteps;
		[NonSerialized] internal Vector3 force;

		public bool isKinematic
		{
			get => _kinematic;
			set { if (_kinematic && !value) sleeping = false; _kinematic = value; }
		}
		public void Sleep() { sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; stillSteps = 0; }
		public bool IsSleeping() => _kinematic || sleeping;
		public void AddForce(Vector3 f) { force += f; WakeUp(); }
		/// <summary>
		/// The position is ignored and only the linear force is added, while Unity also applies the
		/// torque that a force off the centre of mass produces.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position) => AddForce(f);
		/// <summary>
		/// The transform moves at once here, while Unity moves the body during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;

		// The colliders that move with this body: its own and its children's that have no body.
		internal IEnumerable<Collider> Colliders()
		{
			var stack = new Stack<Transform>();
			stack.Push(transform);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				foreach (var c in t.gameObject.components.OfType<Collider>()) if (c.enabled && !c.isTrigger) yield return c;
				foreach (Transform child in t.children) if (!child.gameObject.rigidbody) stack.Push(child);
			}
		}
		internal Bounds? WorldBounds()
		{
			Bounds? b = null;
			foreach (var c in Colliders())
			{
				if (b == null) b = c.bounds;
				else { var x = b.Value; x.Encapsulate(c.bounds); b = x; }
			}
			return b;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			var b = WorldBounds() ?? new Bounds(transform.position, Vector3.zero);
			return Vector3.Min(Vector3.Max(position, b.min), b.max);
		}
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> entered = new HashSet<(Collider, Collider)>();
		internal static void Reset() => entered.Clear();

		internal static void Step(float dt)
		{
			var bodies = Engine.Components<Rigidbody>().Where(r => !r.isKinematic).ToArray();
			foreach (var r in bodies)
			{
				if (r.sleeping) { r.force = Vector3.zero; continue; }
				r.velocity += (new Vector3(0, -9.81f, 0) + r.force / r.mass) * dt;
				r.force = Vector3.zero;
				r.transform.position += r.velocity * dt;
				var b = r.WorldBounds();
				if (b != null && b.Value.min.y < 0)
				{
					r.transform.position += new Vector3(0, -b.Value.min.y, 0);
					r.velocity = new Vector3(r.velocity.x * 0.7f, Mathf.Max(0, r.velocity.y), r.velocity.z * 0.7f);
				}
				r.stillSteps = r.velocity.magnitude < 0.1f ? r.stillSteps + 1 : 0;
				if (r.stillSteps > 5) r.Sleep();
			}
			var triggers = Engine.Components<Collider>().Where(c => c.isTrigger && c.enabled).ToArray();
			foreach (var r in bodies)
				foreach (var c in r.Colliders().ToArray())
					foreach (var t in triggers)
						if (Object.Alive(t) && Object.Alive(c) && !entered.Contains((t, c)) && t.bounds.Intersects(c.bounds))
						{
							entered.Add((t, c));
							foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
								if (b.awoken && b.enabled) Engine.Send(b, "OnTriggerEnter", c);
						}
		}

		/// <summary>
		/// This overload tests all layers, including layer 2, while Unity's default layer mask
		/// leaves out the Ignore Raycast layer, as the Raycast overload below does.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, ~0);
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Engine.Components<BoxCollider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// The ray in the box's own space, where the box is axis-aligned.
				var toLocal = c.transform.localToWorldMatrix.inverse;
				Vector3 o = toLocal.MultiplyPoint(ray.origin), d = toLocal.MultiplyVector(ray.direction);
				Bounds box = c.LocalBox;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Mathf.Abs(d[i]) < 1e-9f) { miss = o[i] < box.min[i] || o[i] > box.max[i]; continue; }
					float t1 = (box.min[i] - o[i]) / d[i], t2 = (box.max[i] - o[i]) / d[i];
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (miss || far < Mathf.Max(near, 0)) continue;
				Vector3 point = c.transform.TransformPoint(o + d * Mathf.Max(near, 0));
				float dist = (point - ray.origin).magnitude;
				if (dist <= distance) hits.Add(new RaycastHit { point = point, distance = dist, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, ~(1 << 2));
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			var hits = RaycastAll(ray, distance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}
}
