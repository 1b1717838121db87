// Stand-in for Unity's engine: renderers, meshes, materials and textures (data only, nothing is drawn).
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		public Material sharedMaterial { get { return shared; } set { shared = value; } }
		// Like Unity, the first read makes this renderer its own copy of the shared material.
		public Material material {
			get {
				if (shared != null && shared.owner != this)
					shared = new Material(shared) { owner = this };
				return shared;
			}
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		Mesh shared;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		// Like Unity, the first read gives this filter its own copy of the shared mesh (or a new mesh if it has none).
		public Mesh mesh {
			get {
				if (shared == null || shared.owner != this) {
					Mesh m = new Mesh { owner = this };
					if (shared != null) {
						m.name = shared.name + " Instance";
						m.vertices = (Vector3[])shared.vertices.Clone();
						m.uv = (Vector2[])shared.uv.Clone();
						m.triangles = (int[])shared.triangles.Clone();
						m.bounds = shared.bounds;
					}
					shared = m;
				}
				return shared;
			}
		}
	}

	public class Mesh : Object {
		internal MeshFilter owner;
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; internal set; }

		public void Clear() {
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
		public void RecalculateBounds() {
			if (vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Vector3 lo = vertices[0], hi = vertices[0];
			foreach (Vector3 v in vertices) {
				lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
				hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
		// Normals are not kept: nothing is lit.
		public void RecalculateNormals() {
		}
	}

	public class Material : Object {
		internal Renderer owner;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() {
		}
		public Material(Material source) {
			name = source.name + " (Instance)";
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object {
	}

	public class ScriptableObject : Object {
	}
}
