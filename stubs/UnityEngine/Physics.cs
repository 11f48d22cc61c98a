// Stand-in for Unity: colliders, Rigidbody (no integration), layer ignores and OnCollisionEnter on each new overlap of bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only VelocityChange exists here, unlike Unity's ForceMode, which also has Force,
	/// Acceleration and Impulse.
	/// </summary>
	public enum ForceMode { VelocityChange = 2 }

	public class Collider : Component
	{
		internal long pid;
		internal override void CopyFixup() { pid = 0; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, Vector3.Scale(size, s));
			}
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		/// <summary>Only the velocity changes (no forces are integrated): a push away from the blast, weaker with distance.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - explosionPosition;
			float k = explosionRadius > 0 ? Mathf.Clamp01(1 - d.magnitude / explosionRadius) : 1;
			velocity += d.normalized * explosionForce * k;
		}
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's ContactPoint, which carries the contact point, its normal
	/// and the two colliders.
	/// </summary>
	public struct ContactPoint { }

	public sealed class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName) { int l; return Player.layers.TryGetValue(layerName, out l) ? l : -1; }
	}

	public static class Physics
	{
		static HashSet<int> ignored = new HashSet<int>();
		internal static HashSet<long> overlaps = new HashSet<long>();
		static long nextId;

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) { ignored.Add(layer1 * 32 + layer2); ignored.Add(layer2 * 32 + layer1); }
			else { ignored.Remove(layer1 * 32 + layer2); ignored.Remove(layer2 * 32 + layer1); }
		}

		internal static Rigidbody body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody r = t.gameObject.rigidbody;
				if (r != null) return r;
			}
			return null;
		}

		static long id(Collider c) { return c.pid != 0 ? c.pid : c.pid = ++nextId; }

		internal static void Step(List<GameObject> scene)
		{
			List<Collider> cs = new List<Collider>();
			List<Bounds> bs = new List<Bounds>();
			List<Rigidbody> rs = new List<Rigidbody>();
			foreach (GameObject g in scene)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component k in g.comps)
				{
					Collider c = k as Collider;
					if (c == null || c.destroyed) continue;
					cs.Add(c); bs.Add(c.bounds); rs.Add(body(c));
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> enter = new List<Collider[]>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					if (rs[i] == null && rs[j] == null || rs[i] == rs[j]) continue;
					if (ignored.Contains(cs[i].gameObject.layer * 32 + cs[j].gameObject.layer) || !bs[i].Intersects(bs[j])) continue;
					long a = id(cs[i]), b = id(cs[j]), key = a < b ? a << 32 | b : b << 32 | a;
					now.Add(key);
					if (!overlaps.Contains(key)) enter.Add(new Collider[] { cs[i], cs[j] });
				}
			overlaps = now;
			foreach (Collider[] p in enter)
			{
				send(p[0], p[1]);
				send(p[1], p[0]);
			}
		}

		static void send(Collider self, Collider other)
		{
			if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy) return;
			Collision c = new Collision();
			c.collider = other;
			c.contacts = new ContactPoint[1];
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody r = body(self);
			if (r != null && r.gameObject != self.gameObject) targets.Add(r.gameObject);
			foreach (GameObject g in targets)
				foreach (Component k in g.comps.ToArray())
				{
					MonoBehaviour b = k as MonoBehaviour;
					if (b != null && b.enabled && b.awoken && !b.destroyed) Player.Call(b, "OnCollisionEnter", c);
				}
		}
	}
}
