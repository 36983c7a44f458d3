// Stand-in for Unity 3.x's engine (UnityEngine): axis-aligned collider boxes, raycasts, triggers and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class LayerMask
	{
		internal static readonly string[] sNames = new string[32];
		public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
	}

	public static class Physics
	{
		static readonly bool[,] sIgnored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
			if (layer1 < 0 || layer2 < 0)
				return;
			sIgnored[layer1, layer2] = ignore;
			sIgnored[layer2, layer1] = ignore;
		}
		internal static bool Collides(int layer1, int layer2) { return !sIgnored[layer1, layer2]; }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, ~0);
		}

		// Nearest hit of the active colliders on the mask's layers; a ray starting inside a box doesn't hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = distance;
			foreach (Collider c in Collider.Active()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t;
				if (c.RayEntry(origin, dir, out t) && t <= best) {
					best = t;
					hitInfo.collider = c;
					hitInfo.distance = t;
					hitInfo.point = origin + dir * t;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 WorldCenter { get { return transform.position; } }
		internal virtual Vector3 Extents { get { return Vector3.zero; } }

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		// A body is what moves: a character controller or anything under a rigidbody.
		internal bool IsBody { get { return this is CharacterController || attachedRigidbody != null; } }

		internal static IEnumerable<Collider> Active() {
			foreach (GameObject g in Engine.sObjects.ToArray())
				if (g.mActive && !g.mDestroyed)
					foreach (Component c in g.mComponents)
						if (c is Collider && ((Collider)c).enabled)
							yield return (Collider)c;
		}

		internal bool Overlaps(Collider other) { return Overlaps(WorldCenter, other); }

		internal bool Overlaps(Vector3 centre, Collider other) {
			Vector3 d = centre - other.WorldCenter, e = Extents + other.Extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		internal bool RayEntry(Vector3 origin, Vector3 dir, out float entry) {
			Vector3 min = WorldCenter - Extents, max = WorldCenter + Extents;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			entry = 0;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			entry = tmin;
			return tmax >= tmin && tmin >= 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }
		internal override Vector3 Extents { get { return size * 0.5f; } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 WorldCenter { get { return transform.position + center; } }
		/// <summary>
		/// The capsule is a box here, with the radius on x and z and half the height on y, and it
		/// does not turn with the object, unlike Unity's capsule.
		/// </summary>
		internal override Vector3 Extents { get { return new Vector3(radius, height * 0.5f, radius); } }

		/// <summary>
		/// Always true in this stub, unlike Unity, which reports whether the last Move touched
		/// ground below.
		/// </summary>
		public bool isGrounded { get { return true; } }

		// What the last Move went, a second (a teleport doesn't count).
		public Vector3 velocity { get; private set; }

		// Moves along the ground at speed (units a second); gravity is left out, the scripts keep the height.
		public bool SimpleMove(Vector3 speed) {
			speed.y = 0;
			Move(speed * Time.deltaTime);
			return true;
		}

		// Each axis moves unless it would run into a solid collider it wasn't already touching.
		public void Move(Vector3 motion) {
			Collider[] solids = Active().Where(c => !c.isTrigger && c.transform.root != transform.root
				&& Physics.Collides(gameObject.layer, c.gameObject.layer)).ToArray();
			Vector3[] axes = { new Vector3(motion.x, 0, 0), new Vector3(0, 0, motion.z), new Vector3(0, motion.y, 0) };
			Vector3 start = transform.position;
			foreach (Vector3 step in axes) {
				if (step.sqrMagnitude == 0)
					continue;
				Vector3 from = WorldCenter, to = from + step;
				if (!solids.Any(s => Overlaps(to, s) && !Overlaps(from, s)))
					transform.position += step;
			}
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
		}
	}

	/// <summary>
	/// drag, angularDrag and isKinematic are only stored; nothing here simulates the body, unlike
	/// Unity, which moves it under gravity and forces.
	/// </summary>
	public class Rigidbody : Component
	{
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
	}
}
