// Borrowed (for the ui helper's build only; the owners' files replace it): core, math and engine2 members by Unity names.
namespace UnityEngine
{
	public partial class Object
	{
		public string name { get; set; }
		public static T[] FindObjectsOfType<T>() where T : Object { return new T[0]; }
	}

	public partial class GameObject
	{
		public bool activeInHierarchy { get { return true; } }
		public int layer { get; set; }
		public Transform transform { get { return null; } }
	}

	public partial class Component
	{
		public GameObject gameObject { get { return null; } }
		public Transform transform { get { return null; } }
		public T[] GetComponents<T>() { return new T[0]; }
	}

	public partial class Behaviour
	{
		public bool enabled { get; set; }
		public bool isActiveAndEnabled { get { return enabled; } }
	}

	public partial class Transform
	{
		public Transform parent { get { return null; } }
	}

	public partial struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public partial struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	public partial struct LayerMask
	{
		public int value { get { return 0; } set { } }
		public static implicit operator LayerMask(int intVal) { return new LayerMask(); }
	}

	public partial class Sprite : Object { }
	public partial class Texture : Object { }
	public partial class Material : Object { }
}
