// Engine stand-in: Bounds, Ray, RaycastHit, LayerMask, Physics (no physics world: rays, sphere casts and OverlapSphere test the colliders' boxes), Random.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_center, m_extents;
		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 min { get { return m_center - m_extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_center + m_extents; } set { SetMinMax(min, value); } }
		void SetMinMax(Vector3 mn, Vector3 mx) { m_extents = (mx - mn) * 0.5f; m_center = mn + m_extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_center, m_extents); }
	}

	public struct Ray
	{
		Vector3 m_origin, m_direction;
		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
		public Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } }
		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_origin, m_direction); }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		// Layers beyond the built-in ones are the project's: each new name takes the next free slot from 8, as in the editor's tag manager.
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = s_names.IndexOf(name);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			s_names.Add(name);
			return s_names.Count - 1;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = -5;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { var all = RaycastAll(ray, distance, layerMask); hit = all.LastOrDefault(); return all.Length > 0; }
		// The colliders whose box the ray meets within distance, the farthest first (FieldInterface
		// reverses them to take the nearest player under a touch).
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Live(layerMask)) { RaycastHit hit; if (Cast(c, ray, distance, out hit)) hits.Add(hit); }
			return hits.OrderByDescending(h => h.distance).ToArray();
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hit = default(RaycastHit); return false; }
		// The colliders whose box the sphere meets as it moves along the ray within distance (those it
		// touches at the start at distance 0), the sphere's centre taken in steps of half its radius.
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			float step = Mathf.Max(radius * 0.5f, 0.05f), end = Mathf.Min(distance, 1000f);
			foreach (var c in Live(layerMask))
			{
				for (float t = 0f; t <= end; t += step)
				{
					Vector3 p = ray.origin + ray.direction * t;
					if (Touches(c, p, radius)) { hits.Add(new RaycastHit { point = p, distance = t, collider = c }); break; }
				}
			}
			return hits.ToArray();
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCastAll(new Ray(origin, direction), radius, distance, layerMask); }
		// The colliders whose box the sphere touches.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Live(layerMask).Where(c => Touches(c, position, radius)).ToArray();
		}
		// The enabled colliders on active objects of the mask's layers; each is a box (the collider's size
		// at the object's position and scale, unrotated).
		static IEnumerable<Collider> Live(int layerMask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
		}
		static bool Touches(Collider c, Vector3 p, float radius)
		{
			var b = Box(c);
			Vector3 q = Vector3.Max(b.min, Vector3.Min(p, b.max));
			return (q - p).sqrMagnitude <= radius * radius;
		}
		// Where the ray enters the collider's box within distance; a ray that starts inside meets nothing, as the engine's.
		internal static bool Cast(Collider c, Ray ray, float distance, out RaycastHit hit)
		{
			var b = Box(c);
			float enter = float.NegativeInfinity, leave = distance;
			hit = default(RaycastHit);
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (d == 0f) { if (o < b.min[i] || o > b.max[i]) return false; continue; }
				float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
				enter = Mathf.Max(enter, Mathf.Min(t1, t2)); leave = Mathf.Min(leave, Mathf.Max(t1, t2));
			}
			hit = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = c };
			return enter >= 0f && enter <= leave;
		}
		static Bounds Box(Collider c)
		{
			Vector3 center = Vector3.zero, size = Vector3.one;
			var box = c as BoxCollider; var sphere = c as SphereCollider; var capsule = c as CapsuleCollider;
			if (box != null) { center = box.center; size = box.size; }
			if (sphere != null) { center = sphere.center; size = Vector3.one * sphere.radius * 2f; }
			if (capsule != null) { center = capsule.center; size = new Vector3(capsule.radius * 2f, Mathf.Max(capsule.height, capsule.radius * 2f), capsule.radius * 2f); }
			var t = c.transform;
			return new Bounds(t.TransformPoint(center), Vector3.Scale(size, t.lossyScale));
		}
	}

	public static class Random
	{
		static readonly System.Random s_rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_rng.NextDouble() * (max - min); }
	}
}
