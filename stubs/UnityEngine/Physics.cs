// Stand-in for the Unity 3 engine (UnityEngine), part Physics: colliders, Ray, Raycast by x-y containment, trigger enter contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public override string ToString() => $"Origin: {origin}, Dir: {direction}";
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform => collider?.transform;
	}

	[Serializable]
	public struct LayerMask
	{
		[SerializeField] int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t is not null; t = t.parent) { var r = t.gameObject.rigidbody; if (r is not null) return r; }
				return null;
			}
		}
		/// <summary>World x-y shape: centre, half extents (box) or radius (sphere).</summary>
		internal virtual bool Contains(float x, float y) => false;
		internal virtual Vector3 WorldCenter => transform.position;
		internal virtual Vector2 Half => Vector2.zero;
		internal virtual float Radius => -1f;
		internal bool Usable => !destroyed && m_Enabled && World.InScene(gameObject) && gameObject.active;
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }
		internal override Vector3 WorldCenter => transform.TransformPoint(m_Center);
		internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(m_Size.x * s.x) / 2f, Math.Abs(m_Size.y * s.y) / 2f); } }
		internal override bool Contains(float x, float y)
		{
			var c = WorldCenter; var h = Half;
			return Math.Abs(x - c.x) <= h.x && Math.Abs(y - c.y) <= h.y;
		}
	}

	public sealed class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float radius { get => m_Radius; set => m_Radius = value; }
		internal override Vector3 WorldCenter => transform.TransformPoint(m_Center);
		internal override float Radius { get { var s = transform.lossyScale; return Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override bool Contains(float x, float y)
		{
			var c = WorldCenter; float r = Radius;
			return (x - c.x) * (x - c.x) + (y - c.y) * (y - c.y) <= r * r;
		}
	}

	/// <summary>Collision data (no collisions are simulated; RoomController only declares a field of it).</summary>
	public sealed class Collision { }

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders()
		{
			foreach (var g in World.objects.ToArray())
			{
				if (!World.InScene(g) || !g.active) continue;
				foreach (var c in g.components) if (c is Collider col && col.Usable) yield return col;
			}
		}

		/// <summary>The usable collider holding the ray's x and y with the smallest z.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// The ray's direction and the distance argument are ignored, and hit.point takes its z
			// from the collider's centre. Unity casts along the direction up to that distance and
			// reports where the ray meets the surface.
			hit = default;
			Collider best = null; float bestZ = 0;
			foreach (var c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Contains(ray.origin.x, ray.origin.y)) continue;
				float z = c.WorldCenter.z;
				if (best is null || z < bestZ) { best = c; bestZ = z; }
			}
			if (best is null) return false;
			hit = new RaycastHit { collider = best, point = new Vector3(ray.origin.x, ray.origin.y, bestZ) };
			return true;
		}

		static HashSet<(int, int)> touching = new HashSet<(int, int)>();
		internal static void Reset() { touching = new HashSet<(int, int)>(); }

		static bool Overlap(Collider a, Collider b)
		{
			if (a.Radius >= 0 && b.Radius >= 0)
			{
				Vector2 d = (Vector2)a.WorldCenter - (Vector2)b.WorldCenter; float r = a.Radius + b.Radius;
				return d.sqrMagnitude <= r * r;
			}
			if (a.Radius >= 0) (a, b) = (b, a);
			Vector3 ca = a.WorldCenter; Vector2 h = a.Half;
			if (b.Radius < 0)
			{
				Vector3 cb = b.WorldCenter; Vector2 hb = b.Half;
				return Math.Abs(ca.x - cb.x) <= h.x + hb.x && Math.Abs(ca.y - cb.y) <= h.y + hb.y;
			}
			Vector3 s = b.WorldCenter;
			float nx = Mathf.Clamp(s.x, ca.x - h.x, ca.x + h.x), ny = Mathf.Clamp(s.y, ca.y - h.y, ca.y + h.y);
			return (s.x - nx) * (s.x - nx) + (s.y - ny) * (s.y - ny) <= b.Radius * b.Radius;
		}

		/// <summary>Once a frame: trigger pairs that start to overlap (one with a Rigidbody) get OnTriggerEnter both ways.</summary>
		internal static void TickTriggers()
		{
			// Shapes are compared in x and y only, ignoring z, and only enter messages are sent.
			// Unity tests full 3D volumes and also sends OnTriggerStay and OnTriggerExit.
			var cols = new List<Collider>(Colliders());
			var now = new HashSet<(int, int)>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (a.attachedRigidbody is null && b.attachedRigidbody is null) continue;
					if (!Overlap(a, b)) continue;
					var key = (a.GetInstanceID(), b.GetInstanceID());
					now.Add(key);
					if (!touching.Contains(key)) enter.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in enter)
			{
				if (a.Usable && b.Usable) Messages.Send(a.gameObject, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
				if (a.Usable && b.Usable) Messages.Send(b.gameObject, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
