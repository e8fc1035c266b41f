// Borrowed by the engine2 helper (deleted at merge): minimal declarations of core and math members, by Unity's
// names, so this branch builds alone. The owners' files (Core*, Math*) replace them.
using System;

namespace UnityEngine
{
	public sealed partial class SerializeField : Attribute { }

	public partial class Object
	{
		public string name { get; set; }
		public static T[] FindObjectsOfType<T>() where T : Object { return new T[0]; }
	}

	public partial class GameObject
	{
		public string tag { get; set; }
		public bool activeInHierarchy { get { return true; } }
		public Transform transform { get { return null; } }
	}

	public partial class Component
	{
		public GameObject gameObject { get { return null; } }
		public Transform transform { get { return null; } }
	}

	public partial class Behaviour
	{
		public bool enabled { get; set; }
	}

	public partial class Transform
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		public Vector3 lossyScale { get { return new Vector3(1f, 1f, 1f); } }
		public Vector3 TransformPoint(Vector3 position) { return position; }
	}

	public partial class Time
	{
		public static float time { get { return 0f; } }
		public static float deltaTime { get { return 0f; } }
	}

	public partial class AsyncOperation
	{
		internal Func<bool> m_Poll;
	}

	public partial struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	}

	public partial struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public Vector3 normalized { get { return this; } }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public partial struct Vector4
	{
		public static Vector4 zero { get { return new Vector4(); } }
	}

	public partial struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Inverse(Quaternion q) { return q; }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return v; }
	}

	public partial struct Matrix4x4
	{
		public Matrix4x4 inverse { get { return this; } }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4(); }
	}

	public partial struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public partial struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public partial struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { }
	}

	public static partial class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public static float Tan(float f) { return (float)Math.Tan(f); }
	}
}

namespace UnityEngine.StandIn
{
	public static partial class Player
	{
		public static event Action BeforeUpdate;
		public static event Action Resetting;
	}

	public static partial class Scenes
	{
		public static bool IsRegistered(string name) { return false; }
	}
}
