// Stand-in for the Unity engine (UnityEngine): colliders and Physics. There is no physics engine: rays and capsule casts
// are tested against the colliders' world bounds, triggers get OnTriggerEnter/Stay/Exit as bounds start, keep and stop
// overlapping, and a mouse press sends OnMouseDown to the collider under the mouse.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		internal bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}

		/// <summary>The world box around a local box carried by a transform.</summary>
		internal static Bounds InWorld(Transform t, Bounds local)
		{
			var p = new Vector3[8];
			for (int i = 0; i < 8; i++)
				p[i] = t.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
			var lo = new Vector3(p.Min(v => v.x), p.Min(v => v.y), p.Min(v => v.z));
			var hi = new Vector3(p.Max(v => v.x), p.Max(v => v.y), p.Max(v => v.z));
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		/// <summary>Distance along the ray to where it enters the box (0 if it starts inside), or -1.</summary>
		internal float Raycast(Ray ray)
		{
			float tMin = 0f, tMax = float.MaxValue;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z, ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (Math.Abs(da) < 1e-8f) { if (oa < la || oa > ha) return -1f; continue; }
				float t1 = (la - oa) / da, t2 = (ha - oa) / da;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return -1f;
			}
			return tMin;
		}
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal abstract Bounds LocalBounds { get; }
		public Bounds bounds { get { return Bounds.InWorld(transform, LocalBounds); } }
		internal bool Live { get { return m_Enabled && !m_destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Bounds LocalBounds
		{
			get
			{
				float along = Math.Max(height, radius * 2f), across = radius * 2f;
				return new Bounds(center, new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across));
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		internal static readonly string[] s_names = new string[32];
		static LayerMask() { ResetNames(); }
		internal static void ResetNames()
		{
			Array.Clear(s_names, 0, 32);
			s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water"; s_names[5] = "UI";
		}
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> s_overlaps = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders() { return Object.FindObjectsOfType<Collider>().Where(c => c.Live); }

		static IEnumerable<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers, float radius = 0f)
		{
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && triggers == QueryTriggerInteraction.Ignore) continue;
				Bounds b = c.bounds;
				b.extents += Vector3.one * radius;
				// A ray that starts inside a box hits it here at distance 0. Unity's raycasts do
				// not report colliders that contain the ray's origin.
				float d = b.Raycast(ray);
				if (d >= 0f && d <= maxDistance) yield return new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		/// <summary>Sweeps the capsule between point1 and point2 along direction: colliders whose bounds, grown by the radius, one of its ends passes.</summary>
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new Dictionary<Collider, RaycastHit>();
			// Five rays are cast from evenly spaced points along the segment from point1 to
			// point2, not just from its ends. Each is tested against bounds grown by the radius.
			// Unity sweeps the exact capsule shape instead.
			for (int i = 0; i <= 4; i++)
				foreach (RaycastHit h in Cast(new Ray(Vector3.Lerp(point1, point2, i / 4f), direction), maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, radius))
					if (!hits.ContainsKey(h.collider) || hits[h.collider].distance > h.distance) hits[h.collider] = h;
			return hits.Values.ToArray();
		}

		static void SendTo(Component target, string message, Collider other)
		{
			foreach (MonoBehaviour mb in target.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				if (mb.m_awoken && !mb.m_destroyed) Runtime.Send(mb, message, other);
		}

		/// <summary>Runs after FixedUpdate: trigger messages for the pairs whose bounds started, kept or stopped overlapping.</summary>
		internal static void UpdateTriggers()
		{
			Collider[] all = Colliders().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
			{
				Bounds b = trigger.bounds;
				// Any live collider on another object can pair with a trigger here. Unity sends
				// trigger messages only when at least one of the two objects carries a Rigidbody.
				foreach (Collider other in all)
					if (other != trigger && other.gameObject != trigger.gameObject && b.Intersects(other.bounds) && !now.Contains((other, trigger)))
						now.Add((trigger, other));
			}
			foreach ((Collider a, Collider b) in now)
			{
				string message = s_overlaps.Contains((a, b)) || s_overlaps.Contains((b, a)) ? "OnTriggerStay" : "OnTriggerEnter";
				SendTo(a, message, b);
				SendTo(b, message, a);
			}
			foreach ((Collider a, Collider b) in s_overlaps)
			{
				if (now.Contains((a, b)) || now.Contains((b, a)) || !a.Live || !b.Live) continue;
				SendTo(a, "OnTriggerExit", b);
				SendTo(b, "OnTriggerExit", a);
			}
			s_overlaps.Clear();
			s_overlaps.UnionWith(now);
		}

		/// <summary>Runs before Update: a left-button press sends OnMouseDown to the collider under the mouse.</summary>
		internal static void SendMouseEvents()
		{
			if (!Input.GetMouseButtonDown(0)) return;
			Camera camera = Camera.main;
			if (camera != null && Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
				foreach (MonoBehaviour mb in hit.collider.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
					if (mb.isActiveAndEnabled) Runtime.Send(mb, "OnMouseDown");
		}

		internal static void Reset() { s_overlaps.Clear(); }
	}
}
