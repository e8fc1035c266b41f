// Stand-in for UnityEngine's rendering and physics data (nothing is drawn or simulated): Renderer, MeshRenderer,
// TrailRenderer, Material, Shader, Mesh, MeshFilter, Texture, Texture2D, RenderTexture, Sprite, Font, RenderSettings,
// Graphics, Collider, BoxCollider, MeshCollider, and ParticleSystem (its modules, counts and play state as data).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] Material[] m_materials = new Material[1];
		[NonSerialized] Material m_ownMaterial;
		Bounds? m_bounds;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }

		// Centred on the object with no size unless set.
		public Bounds bounds { get { return m_bounds ?? new Bounds(transform.position, Vector3.zero); } set { m_bounds = value; } }

		public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
			}
		}

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_ownMaterial == null || m_ownMaterial != sharedMaterial)
				{
					m_ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					sharedMaterial = m_ownMaterial;
				}
				return m_ownMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_ownMaterial = value;
			}
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public bool emitting { get; set; } = true;
		public float widthMultiplier { get; set; } = 1f;
		public void Clear() { }
	}

	public partial class Shader : Object
	{
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
	}

	// Keeps the values set on it by property name.
	public partial class Material : Object
	{
		[SerializeField] Shader m_shader;
		[SerializeField] int m_renderQueue = -1;
		Dictionary<string, object> m_values;

		public Material(Shader shader)
		{
			m_shader = shader;
		}

		public Material(Material source)
		{
			m_shader = source.m_shader;
			m_renderQueue = source.m_renderQueue;
			m_values = new Dictionary<string, object>(source.Values);
			name = source.name;
		}

		Dictionary<string, object> Values { get { return m_values ?? (m_values = new Dictionary<string, object>()); } }

		T Get<T>(string name, T fallback)
		{
			object value;
			return Values.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		public Shader shader { get { return m_shader; } set { m_shader = value; } }
		public int renderQueue { get { return m_renderQueue < 0 ? 2000 : m_renderQueue; } set { m_renderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string name) { return Values.ContainsKey(name); }
		public void SetFloat(string name, float value) { Values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { Values[name] = value; }
		public int GetInt(string name) { return Get(name, 0); }
		public void SetColor(string name, Color value) { Values[name] = value; }
		public Color GetColor(string name) { return Get(name, new Color(1f, 1f, 1f, 1f)); }
		public void SetVector(string name, Vector4 value) { Values[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { Values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { Values[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void EnableKeyword(string keyword) { Values["#" + keyword] = true; }
		public void DisableKeyword(string keyword) { Values.Remove("#" + keyword); }
		public bool IsKeywordEnabled(string keyword) { return Values.ContainsKey("#" + keyword); }
	}

	public partial class Mesh : Object
	{
		[SerializeField] Vector3[] m_vertices = new Vector3[0];
		[SerializeField] Color[] m_colors = new Color[0];
		[SerializeField] int[] m_triangles = new int[0];
		[SerializeField] Vector2[] m_uv = new Vector2[0];

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public void UploadMeshData(bool markNoLongerReadable) { }
		public void RecalculateBounds() { }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_colors = new Color[0];
			m_triangles = new int[0];
			m_uv = new Vector2[0];
		}
	}

	public partial class MeshFilter : Component
	{
		[SerializeField] Mesh m_mesh;

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
		public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
	}

	public partial class Texture : Object
	{
		[SerializeField] int m_width = 1;
		[SerializeField] int m_height = 1;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public partial class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		public void Apply() { }
	}

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool Create() { return true; }
		public bool IsCreated() { return true; }
		public void Release() { }
	}

	// A picture: the stand-in's are blank; Resources makes one for any name.
	public partial class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public Vector2 pivot { get; set; }
		public float pixelsPerUnit { get; set; } = 100f;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
		}
	}

	public partial class Font : Object
	{
		public int fontSize { get; set; } = 16;
	}

	public static partial class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public partial class Collider : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_center;
		[SerializeField] Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(m_center), Vector3.Scale(m_size, transform.lossyScale)); } }
	}

	public partial class MeshCollider : Collider
	{
		[SerializeField] Mesh m_sharedMesh;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
		public bool convex { get; set; }
	}

	public partial class ParticleSystem : Component
	{
		[Serializable]
		public partial struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }

			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		[Serializable]
		public partial struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color) { this.color = color; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		// Like Unity's, the modules are views: setting through a copy sets the system.
		public partial struct MainModule
		{
			readonly ParticleSystem m_system;

			internal MainModule(ParticleSystem system) { m_system = system; }

			public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
			public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
			public bool playOnAwake { get { return m_system.m_playOnAwake; } set { m_system.m_playOnAwake = value; } }
			public MinMaxCurve startDelay { get { return m_system.m_startDelay; } set { m_system.m_startDelay = value; } }
			public MinMaxCurve startLifetime { get { return m_system.m_startLifetime; } set { m_system.m_startLifetime = value; } }
			public MinMaxCurve startSpeed { get { return m_system.m_startSpeed; } set { m_system.m_startSpeed = value; } }
			public MinMaxCurve startSize { get { return m_system.m_startSize; } set { m_system.m_startSize = value; } }
			public MinMaxGradient startColor { get { return m_system.m_startColor; } set { m_system.m_startColor = value; } }
			public float simulationSpeed { get { return m_system.m_simulationSpeed; } set { m_system.m_simulationSpeed = value; } }
			public int maxParticles { get { return m_system.m_maxParticles; } set { m_system.m_maxParticles = value; } }
		}

		public partial struct EmissionModule
		{
			readonly ParticleSystem m_system;

			internal EmissionModule(ParticleSystem system) { m_system = system; }

			public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return m_system.m_rateOverTime; } set { m_system.m_rateOverTime = value; } }
		}

		[SerializeField] float m_duration = 5f;
		[SerializeField] bool m_loop = true;
		[SerializeField] bool m_playOnAwake = true;
		[SerializeField] MinMaxCurve m_startDelay;
		[SerializeField] MinMaxCurve m_startLifetime = 5f;
		[SerializeField] MinMaxCurve m_startSpeed = 5f;
		[SerializeField] MinMaxCurve m_startSize = 1f;
		[SerializeField] MinMaxGradient m_startColor = new Color(1f, 1f, 1f, 1f);
		[SerializeField] float m_simulationSpeed = 1f;
		[SerializeField] int m_maxParticles = 1000;
		[SerializeField] bool m_emissionEnabled = true;
		[SerializeField] MinMaxCurve m_rateOverTime = 10f;
		bool m_playing;
		float m_playedAt;
		int m_particleCount;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool enableEmission { get { return m_emissionEnabled; } set { m_emissionEnabled = value; } }
		public Color startColor { get { return m_startColor.color; } set { m_startColor = value; } }
		public float startLifetime { get { return m_startLifetime.constant; } set { m_startLifetime = value; } }
		public float startSize { get { return m_startSize.constant; } set { m_startSize = value; } }
		public float startSpeed { get { return m_startSpeed.constant; } set { m_startSpeed = value; } }
		public float duration { get { return m_duration; } }
		public int particleCount { get { return m_particleCount; } }
		public float time { get { return m_playing ? Time.time - m_playedAt : 0f; } }

		// A looping system plays until stopped; another stops once its duration and its particles' lifetime pass.
		public bool isPlaying { get { return m_playing && (m_loop || time < m_startDelay.constant + m_duration + m_startLifetime.constant); } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isEmitting { get { return isPlaying && m_emissionEnabled; } }

		public void Play(bool withChildren = true)
		{
			if (!isPlaying)
			{
				m_playing = true;
				m_playedAt = Time.time;
			}
		}

		public void Stop(bool withChildren = true) { m_playing = false; }
		public void Pause(bool withChildren = true) { m_playing = false; }
		public void Clear(bool withChildren = true) { m_particleCount = 0; }
		public void Emit(int count) { m_particleCount = Math.Min(m_maxParticles, m_particleCount + count); }
		public bool IsAlive(bool withChildren = true) { return isPlaying || m_particleCount > 0; }
	}
}
