// Borrowed minimal declarations (owned by the core and math helpers); deleted at merge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		public string name;
	}

	public partial class GameObject
	{
		internal List<Component> m_Components = new List<Component>();
		Transform m_Transform;
		public Transform transform { get { if (m_Transform == null) m_Transform = AddComponent<Transform>(); return m_Transform; } }
		public T AddComponent<T>() where T : Component, new() { T c = new T(); c.gameObject = this; m_Components.Add(c); return c; }
		public T GetComponent<T>() where T : Component { foreach (Component c in m_Components) if (c is T t) return t; return null; }
	}

	public partial class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public partial class Behaviour
	{
		public bool enabled = true;
	}

	public partial class ScriptableObject
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
	}

	public partial class Transform
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public static partial class Time
	{
		public static float deltaTime = 1f / 30f;
		public static float unscaledDeltaTime = 1f / 30f;
		public static float timeScale = 1f;
	}

	public sealed partial class SerializeFieldAttribute : Attribute { }

	public partial struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Math.Clamp(t, 0f, 1f); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) { float l = Distance(a, b); return l <= d || l == 0f ? b : a + (b - a) / l * d; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public partial struct Quaternion
	{
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return t < 0.5f ? a : b; }
	}
}
