// Stand-in for the Unity engine (UnityEngine.dll): the names of the core types, shared by every part of the
// stand-in. Each type's members live in the stand-in file named after its part (Core*, Math*, ...).
namespace UnityEngine
{
	public partial class Object { }
	public partial class GameObject : Object { }
	public partial class Component : Object { }
	public partial class Behaviour : Component { }
	public partial class MonoBehaviour : Behaviour { }
	public partial class ScriptableObject : Object { }
	public partial class Transform : Component { }
	public partial class RectTransform : Transform { }

	public partial struct Vector2 { }
	public partial struct Vector3 { }
	public partial struct Vector4 { }
	public partial struct Quaternion { }
	public partial struct Matrix4x4 { }
	public partial struct Color { }
	public partial struct Color32 { }
	public partial struct Rect { }
	public partial struct Bounds { }
	public partial struct LayerMask { }
	public static partial class Mathf { }
	public static partial class Random { }
	public partial class AnimationCurve { }
	public partial struct Keyframe { }
}
