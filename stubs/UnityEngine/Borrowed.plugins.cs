// Borrowed by the plugins helper: minimal declarations of engine stand-in members owned by other helpers
// (deleted at merge; the owners' files replace it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class SerializeField : Attribute { }

	public partial class Object
	{
		public string name { get; set; }
		public static T FindObjectOfType<T>() where T : Object { return null; }
		public static void DontDestroyOnLoad(Object target) { }
	}

	public partial class GameObject
	{
		public GameObject(string name) { }
		public Transform transform { get { return null; } }
		public bool activeInHierarchy { get { return false; } }
		public T AddComponent<T>() where T : Component { return null; }
		public T GetComponent<T>() { return default(T); }
	}

	public partial class Component
	{
		public GameObject gameObject { get { return null; } }
		public Transform transform { get { return null; } }
		public T GetComponent<T>() { return default(T); }
	}

	public partial class Behaviour
	{
		public bool enabled { get; set; }
	}

	public partial class Transform
	{
		public Vector3 position { get; set; }
	}

	public partial class Camera : Behaviour
	{
		public static Camera main { get { return null; } }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public partial struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public partial struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public partial struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public partial struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	public sealed partial class Screen
	{
		public static int width { get { return 0; } }
		public static int height { get { return 0; } }
	}

	public partial class Time
	{
		public static float deltaTime { get { return 0f; } }
	}
}

namespace UnityEngine.StandIn
{
	public static partial class Player
	{
		public static void Step() { }
	}

	public static partial class UserInput
	{
		public static List<Func<GameObject, bool>> ClickHandlers = new List<Func<GameObject, bool>>();
	}

	public static partial class ScreenDump
	{
		public static List<Func<Component, string>> TextReaders = new List<Func<Component, string>>();
	}
}
