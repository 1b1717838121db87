// Stand-in for Unity's engine (UnityEngine): ray casts against the box colliders of active objects, and layers.
using System;
using System.Linq;

namespace UnityEngine {
	public static class Physics {
		const int ignoreRaycastLayer = 2;

		// Nearest first.
		public static RaycastHit[] RaycastAll(Ray ray) {
			return Player.objects.Where(g => g.activeLive && g.layer != ignoreRaycastLayer)
				.SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled)
				.Select(c => {
					float d;
					return c.bounds.IntersectRay(ray, out d) ? new RaycastHit { collider = c, distance = Math.Max(d, 0) } : new RaycastHit();
				})
				.Where(h => h.collider != null).OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = RaycastAll(ray).FirstOrDefault();
			return hitInfo.collider != null;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		// A box at the object's position with its world scale as size.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class BoxCollider : Collider {
	}

	public static class LayerMask {
		static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Preload" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}
