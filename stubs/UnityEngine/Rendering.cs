// Stands in for Unity's engine (UnityEngine): renderers, materials, textures, meshes and cameras as
// data holders that keep what the game sets, so it can be read back. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		[System.NonSerialized] bool ownsMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownsMaterial = false; }
		}

		// As in Unity, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (shared != null && !ownsMaterial)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownsMaterial = true;
				}
				return shared;
			}
			set { shared = value; ownsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string property, Color c) { colors[property] = c; }
		public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
		public void SetFloat(string property, float f) { floats[property] = f; }
		public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
		public void SetTextureOffset(string property, Vector2 v) { offsets[property] = v; }
		public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string property, Vector2 v) { scales[property] = v; }
		public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : new Vector2(1f, 1f); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public string text { get { return new System.IO.StreamReader(new System.IO.MemoryStream(data), System.Text.Encoding.UTF8).ReadToEnd(); } }
		public byte[] bytes { get { return data; } }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Color[] cols = new Color[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		Vector3[] norms = new Vector3[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
				n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		[System.NonSerialized] Mesh own;

		public Mesh sharedMesh { get; set; }

		// As in Unity, the first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (own == null && sharedMesh != null)
				{
					own = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices, triangles = sharedMesh.triangles, uv = sharedMesh.uv, colors = sharedMesh.colors, normals = sharedMesh.normals };
					sharedMesh = own;
				}
				return own;
			}
			set { own = value; sharedMesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandInEngine.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		public bool orthographic { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height at the given distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Transform t = transform;
			return t.position + t.forward * v.z + t.right * ((v.x - 0.5f) * 2f * h * aspect) + t.up * ((v.y - 0.5f) * 2f * h);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward), h = HalfHeight(z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, z);
			return new Vector3(Vector3.Dot(d, t.right) / (2f * h * aspect) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
