// Stand-in for UnityEngine's rendering and physics data (nothing is drawn or simulated): Renderer, MeshRenderer,
// TrailRenderer, Material, Shader, Mesh, MeshFilter, Texture, Texture2D, RenderTexture, Sprite, RenderSettings,
// Graphics, Collider, BoxCollider, MeshCollider, and ParticleSystem (its modules, counts and play state as data).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		/// <summary>
		/// Components and assets here only hold data, and nothing draws or simulates. A material,
		/// mesh or particle system keeps whatever values are set on it and returns them when read.
		/// </summary>
		[SerializeField] bool m_enabled = true;
		[SerializeField] Material[] m_materials = new Material[1];
		[NonSerialized] Material m_ownMaterial;
		Bounds? m_bounds;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		// Centred on the object with no size unless set.
		public Bounds bounds { get { return m_bounds ?? new Bounds(transform.position, Vector3.zero); } set { m_bounds = value; } }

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
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Every shader reports itself as supported, whatever the device.
		/// </summary>
		public bool isSupported { get { return true; } }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { }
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

		/// <summary>
		/// Unity reads a renderQueue of -1 as the shader's own queue. Here it always gives 2000,
		/// whatever the shader.
		/// </summary>
		public int renderQueue { get { return m_renderQueue < 0 ? 2000 : m_renderQueue; } set { m_renderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string name, float value) { Values[name] = value; }
		public void SetInt(string name, int value) { Values[name] = value; }
		public void SetColor(string name, Color value) { Values[name] = value; }
		public Color GetColor(string name) { return Get(name, new Color(1f, 1f, 1f, 1f)); }
		public void SetTextureOffset(string name, Vector2 value) { Values[name + "_ST.offset"] = value; }
	}

	public partial class Mesh : Object
	{
		[SerializeField] Vector3[] m_vertices = new Vector3[0];
		[SerializeField] Color[] m_colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public void UploadMeshData(bool markNoLongerReadable) { }
	}

	public partial class MeshFilter : Component
	{
		[SerializeField] Mesh m_mesh;

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
		/// <summary>
		/// Unity's mesh getter makes this filter its own copy of the shared mesh. Here it returns
		/// the shared mesh itself and creates a new one only when there is none.
		/// </summary>
		public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
	}

	public partial class Texture : Object
	{
		[SerializeField] int m_width = 1;
		[SerializeField] int m_height = 1;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public partial class Texture2D : Texture { }

	public enum RenderTextureFormat { Default = 7 }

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
		public void Release() { }
	}

	// A picture: the stand-in's are blank; Resources makes one for any name.
	public partial class Sprite : Object { }

	public static partial class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public partial class Collider : Component
	{
		[SerializeField] bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	public partial class BoxCollider : Collider { }

	public partial class MeshCollider : Collider { }

	public partial class ParticleSystem : Component
	{
		[Serializable]
		public partial struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }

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
			public MinMaxCurve startDelay { get { return m_system.m_startDelay; } set { m_system.m_startDelay = value; } }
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
		[SerializeField] MinMaxCurve m_startDelay;
		[SerializeField] MinMaxCurve m_startLifetime = 5f;
		[SerializeField] MinMaxGradient m_startColor = new Color(1f, 1f, 1f, 1f);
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
		public int particleCount { get { return m_particleCount; } }
		/// <summary>
		/// Unity's time is the playback position and wraps with each loop. Here it counts up from
		/// Play without limit, and the start delay is included.
		/// </summary>
		public float time { get { return m_playing ? Time.time - m_playedAt : 0f; } }

		// A looping system plays until stopped; another stops once its duration and its particles' lifetime pass.
		public bool isPlaying { get { return m_playing && (m_loop || time < m_startDelay.constant + m_duration + m_startLifetime.constant); } }

		public void Play(bool withChildren = true)
		{
			if (!isPlaying)
			{
				m_playing = true;
				m_playedAt = Time.time;
			}
		}

		public void Stop(bool withChildren = true) { m_playing = false; }
		public void Clear(bool withChildren = true) { m_particleCount = 0; }
		/// <summary>
		/// No particle ever dies here. The count only grows, capped at the maximum, until Clear.
		/// For example, 990 particles plus Emit(20) gives 1000.
		/// </summary>
		public void Emit(int count) { m_particleCount = Math.Min(m_maxParticles, m_particleCount + count); }
	}
}
