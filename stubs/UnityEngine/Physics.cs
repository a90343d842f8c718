// Stands in for Unity's engine (UnityEngine): colliders as data holders and a ray cast against the
// enabled box colliders of the active objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool any = false;
			Vector3 dir = direction.normalized;
			foreach (GameObject go in StandInEngine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					if (!(c is BoxCollider box) || !box.enabled) continue;
					Transform t = box.transform;
					Vector3 o = t.InverseTransformPoint(origin) - box.center;
					Vector3 d = t.InverseTransformPoint(origin + dir) - box.center - o;
					if (SlabHit(o, d, box.size * 0.5f, out float k))
					{
						Vector3 p = t.TransformPoint(o + d * k + box.center);
						float dist = Vector3.Distance(origin, p);
						if (dist <= best)
						{
							best = dist;
							any = true;
							hitInfo = new RaycastHit { point = p, collider = box };
						}
					}
				}
			}
			return any;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// Entry parameter k of the ray o + d*k (k >= 0) into the box of half extents h around zero.
		static bool SlabHit(Vector3 o, Vector3 d, Vector3 h, out float k)
		{
			float near = 0f, far = float.MaxValue;
			k = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float a = (-h[i] - o[i]) / d[i], b = (h[i] - o[i]) / d[i];
				if (a > b) { float s = a; a = b; b = s; }
				near = Mathf.Max(near, a);
				far = Mathf.Min(far, b);
				if (near > far) return false;
			}
			k = near;
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		// The game's own layers take the free user slots (8 to 31) in the order they are first named.
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
