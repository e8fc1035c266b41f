// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are built by code
// registered by name (UnityEngine.StandIn.Scenes); plus the stand-in's prefab and asset registries.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		static int s_Handles;
		internal string m_Name;
		internal int m_Handle = ++s_Handles;
	}

	public partial struct Scene : IEquatable<Scene>
	{
		internal SceneData m_Data;

		public int handle { get { return m_Data == null ? 0 : m_Data.m_Handle; } }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> r = new List<GameObject>();
			GetRootGameObjects(r);
			return r.ToArray();
		}

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			if (m_Data != null)
				foreach (GameObject go in Engine.s_Objects)
					if (go.m_Scene == m_Data && go.transform.m_Parent == null && !go.m_Destroyed)
						rootGameObjects.Add(go);
		}

		public bool Equals(Scene other) { return m_Data == other.m_Data; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return handle; }
	}

	public static partial class SceneManager
	{
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static SceneData s_Active, s_Building, s_DontDestroy;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static SceneData DontDestroyScene { get { return s_DontDestroy ??= new SceneData { m_Name = "DontDestroyOnLoad" }; } }

		// Where `new GameObject` lands: the scene being built, else the active scene (an empty one at first).
		internal static SceneData TargetScene
		{
			get
			{
				if (s_Building != null)
					return s_Building;
				if (s_Active == null)
				{
					s_Active = new SceneData { m_Name = "Untitled" };
					s_Loaded.Add(s_Active);
				}
				return s_Active;
			}
		}

		internal static void ResetScenes()
		{
			s_Loaded.Clear();
			s_Active = s_Building = s_DontDestroy = null;
		}

		public static Scene GetActiveScene() { return new Scene { m_Data = s_Active ?? TargetScene }; }

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data))
				return false;
			s_Active = scene.m_Data;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData d in s_Loaded)
				if (d.m_Name == name)
					return new Scene { m_Data = d };
			return default;
		}

		/// <summary>
		/// Both overloads load the scene completely before returning, whereas Unity's LoadScene
		/// finishes the load on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { Load(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }

		/// <summary>
		/// The scene is already loaded when this returns, and the operation is returned already
		/// completed; in Unity the load runs over later frames.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			if (Load(sceneName, mode))
				op.Complete();
			return op;
		}

		// Loads at once: Single unloads every other scene but DontDestroyOnLoad's; the builder's objects get
		// Awake/OnEnable after the whole scene is built (as Unity wakes a loaded scene), then sceneLoaded is raised.
		static bool Load(string name, LoadSceneMode mode)
		{
			Action build = Scenes.Builder(name);
			if (build == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.s_Objects.ToArray())
					if (go.transform.m_Parent == null && go.m_Scene != null && go.m_Scene != s_DontDestroy)
						Engine.DestroyNow(go);
				s_Loaded.Clear();
				s_Active = null;
			}
			SceneData data = new SceneData { m_Name = name };
			s_Loaded.Add(data);
			if (s_Active == null)
				s_Active = data;
			SceneData outer = s_Building;
			s_Building = data;
			Engine.s_Suspend++;
			Engine.Guard(build);
			Engine.s_Suspend--;
			s_Building = outer;
			if (Engine.s_Suspend == 0)
				foreach (GameObject go in Engine.s_Objects.ToArray())
					if (go.transform.m_Parent == null && go.m_Scene != null)
						Engine.Sync(go);
			Action<Scene, LoadSceneMode> loaded = sceneLoaded;
			if (loaded != null)
				Engine.Guard(() => loaded(new Scene { m_Data = data }, mode));
			return true;
		}
	}
}

namespace UnityEngine.StandIn
{
	// Scene builders by name.
	public static partial class Scenes
	{
		static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();

		public static void Register(string name, Action build)
		{
			int i = IndexOf(name);
			if (i >= 0)
				s_Builders[i] = new KeyValuePair<string, Action>(name, build);
			else
				s_Builders.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static bool IsRegistered(string name) { return IndexOf(name) >= 0; }

		internal static int IndexOf(string name) { return s_Builders.FindIndex(p => p.Key == name); }
		internal static Action Builder(string name) { int i = IndexOf(name); return i < 0 ? null : s_Builders[i].Value; }
	}

	// Prefab assets: live outside every scene, get no messages, are not found by FindObjectOfType.
	public static partial class Prefabs
	{
		public static GameObject Create(string name) { return new GameObject(name, null, false); }
		public static GameObject CreateUI(string name) { return new GameObject(name, null, true); }
	}

	// Assets by name, for references in JSON assets and for Resources.Load (a GameObject also answers for its components).
	public static partial class Assets
	{
		static readonly Dictionary<string, List<Object>> s_Assets = new Dictionary<string, List<Object>>();

		public static void Register(string name, Object asset)
		{
			if (!s_Assets.TryGetValue(name, out List<Object> list))
				s_Assets[name] = list = new List<Object>();
			list.Remove(asset);
			list.Insert(0, asset);
		}

		public static Object Find(string name, Type type)
		{
			if (name != null && s_Assets.TryGetValue(name, out List<Object> list))
				foreach (Object o in list)
				{
					if (o && type.IsInstanceOfType(o))
						return o;
					if (o is GameObject go && go && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) is Component c)
						return c;
				}
			return null;
		}

		internal static IEnumerable<Object> All()
		{
			foreach (List<Object> list in s_Assets.Values)
				foreach (Object o in list)
					yield return o;
		}
	}
}
