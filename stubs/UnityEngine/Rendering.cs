// Stand-in for the Unity engine: rendering data (Mesh, MeshFilter, Renderer, Material, Shader, Texture2D, Camera, Gizmos); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];
		public Bounds bounds;

		public Mesh() { }
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector3[] normals;
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		/// <summary>Assigning triangles recalculates the bounds (Unity rule).</summary>
		public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); RecalculateBounds(); } }
		public void Clear()
		{
			m_vertices = new Vector3[0]; m_uv = new Vector2[0]; m_triangles = new int[0]; bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 mn = m_vertices[0], mx = m_vertices[0];
			foreach (Vector3 v in m_vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			var b = new Bounds(); b.SetMinMax(mn, mx); bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool m_owned;
		/// <summary>A copy of sharedMesh made for this filter on first read (Unity rule); setting assigns it as this filter's own.</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_owned || sharedMesh == null)
				{
					Mesh m = sharedMesh != null ? (Mesh)sharedMesh.CloneObject() : new Mesh();
					if (sharedMesh != null) m.name = sharedMesh.name + " Instance";
					sharedMesh = m;
					m_owned = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; m_owned = true; }
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		/// <summary>Returns a shader object with that name (made on first request).</summary>
		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out var s)) s_shaders[name] = s = new Shader { m_name = name };
			return s;
		}
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { m_name = ""; }
		public Material(Material source)
		{
			m_props = new Dictionary<string, object>(source.m_props);
			m_name = source.m_name;
		}
		internal override Object CloneObject() { return new Material(this); }

		public int renderQueue;
		public Color color { get { return Get("_Color", Color.white); } set { m_props["_Color"] = value; } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_props["_MainTex"] = value; } }

		T Get<T>(string key, T def) { return m_props.TryGetValue(key, out var v) ? (T)v : def; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	/// <summary>A blank placeholder of the given size: every pixel is clear.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public Color GetPixel(int x, int y) { return Color.clear; }
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		[NonSerialized] bool[] m_owned = new bool[0];
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial { set { materials = new[] { value }; } }
		/// <summary>A copy of sharedMaterial made for this renderer on first read (Unity rule).</summary>
		public Material material { get { return Own(0); } set { sharedMaterial = value; } }
		public Material[] materials
		{
			set { m_materials = (Material[])value.Clone(); m_owned = new bool[value.Length]; }
		}
		Material Own(int i)
		{
			if (i >= m_materials.Length || m_materials[i] == null) return null;
			if (m_owned.Length != m_materials.Length) m_owned = new bool[m_materials.Length];
			if (!m_owned[i])
			{
				m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
				m_owned[i] = true;
			}
			return m_materials[i];
		}

		/// <summary>World AABB of the MeshFilter mesh, or a unit box at the position when there is none.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.one);
				return WorldBounds(transform, f.sharedMesh.bounds);
			}
		}

		// AABB of the local box turned by the world rotation and scaled by lossyScale.
		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Quaternion r = t.rotation;
			Vector3 e = Vector3.Scale(t.lossyScale, local.extents);
			Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
			Vector3 we = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(local.center), we * 2f);
		}
	}

	public class MeshRenderer : Renderer { }


	/// <summary>Orthographic projection from the transform's position (only a rotation about z is honoured).
	/// Stand-in default: orthographic = true.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		internal override void OnAdded() { Engine.s_cameras.Add(this); }
		internal override void OnRemoved() { Engine.s_cameras.Remove(this); }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.s_cameras)
					if (c.m_enabled && Engine.IsLive(c.m_gameObject) && c.m_gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		Quaternion Roll { get { return Quaternion.Euler(0f, 0f, transform.eulerAngles.z); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 off = new Vector3((p.x / pixelWidth - 0.5f) * 2f * w, (p.y / pixelHeight - 0.5f) * 2f * h, p.z);
			return transform.position + Roll * off;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 off = Quaternion.Inverse(Roll) * (p - transform.position);
			return new Vector3((off.x / (2f * w) + 0.5f) * pixelWidth, (off.y / (2f * h) + 0.5f) * pixelHeight, off.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		/// <summary>Origin at the screen point on the camera plane, direction +Z.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
	}

	/// <summary>No-ops.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
