// Stand-in for UnityEngine.Object: Unity's null semantics, names, Instantiate (hierarchy clone with Unity's
// serialization rules), Destroy/DestroyImmediate, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextId;
		int m_InstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		/// <summary>
		/// Unity gives each object its instance ID when the object is created, but this stub takes
		/// the ID from a static counter starting at 1 the first time it is asked for, so IDs follow
		/// the order of the first calls.
		/// </summary>
		public int GetInstanceID()
		{
			if (m_InstanceID == 0)
				m_InstanceID = ++s_NextId;
			return m_InstanceID;
		}

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null || (object)y == null)
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return GetInstanceID(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Serial.Instantiate(original, null, false, false, default, default); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Serial.Instantiate(original, parent, instantiateInWorldSpace, false, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serial.Instantiate(original, null, false, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>
		/// Unity destroys the object after the current Update loop, but this stub only queues it
		/// until Engine.RunFrame's final step finds the clock has reached Time.s_Time + t. An
		/// object destroyed with no frame running therefore lives until the next Player.Step.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go))
				go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.Find(type, false)) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.ToArray(Engine.Find(type, false), type); }
	}

	// Unity's serialization rules, used by Instantiate and by the Resources JSON loader.
	internal static class Serial
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// The stand-in's own types (UnityEngine and Plugins assemblies) keep their data in plain fields: all count.
		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins"; }

		static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ValueType);
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

		internal static bool IsSerializable(Type t, bool standIn)
		{
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
				return false;
			if (standIn)
				return true;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			Type e = ElementType(t);
			if (e != null)
				return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && IsSerializable(e, false);
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return false;
			if (t.IsValueType)
				return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(type, out r))
				return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
			{
				bool standIn = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if ((standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, standIn))
						list.Add(f);
				}
			}
			return s_Fields[type] = list.ToArray();
		}

		internal static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// What Unity's deserializer leaves in a field that holds nothing: "" for strings, empty lists and arrays,
		// a fresh instance for serializable classes (depth-limited like Unity), null for object references.
		internal static object Empty(Type t, int depth)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t))
				return Activator.CreateInstance(t);
			if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || depth > 7 || !IsSerializable(t, false))
				return null;
			object o = NewInstance(t);
			FillEmpty(o, depth + 1);
			return o;
		}

		internal static void FillEmpty(object o, int depth)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
				if (!IsStandIn(f.DeclaringType) && !f.FieldType.IsValueType && f.GetValue(o) == null)
					f.SetValue(o, Empty(f.FieldType, depth));
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth, IsStandIn(f.DeclaringType)));
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool standIn)
		{
			if (v == null)
				return standIn ? null : Empty(declared, depth);
			Object o = v as Object;
			if ((object)o != null)
				return map.TryGetValue(o, out Object m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || depth > 10)
				return v;
			if (t.IsArray)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					c.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, standIn), i);
				return c;
			}
			if (IsList(t) || (standIn && v is IList))
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					c.Add(CopyValue(e, ElementType(t) ?? typeof(object), map, depth + 1, standIn));
				return c;
			}
			if (standIn && v is IDictionary d)
			{
				IDictionary c = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d)
					c[e.Key] = CopyValue(e.Value, typeof(object), map, depth + 1, standIn);
				return c;
			}
			// A clone gets its own event: listeners added at run time are not copied.
			if (v is Events.UnityEventBase)
				return NewInstance(t);
			if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace != null && t.Namespace.StartsWith("System")))
				return v;
			object copy = NewInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (go == null)
			{
				Object copy = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)NewInstance(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = CloneTree(go, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (!(p.Key is GameObject))
					CopyFields(p.Key, p.Value, map, 0);
			clone.name = go.name + "(Clone)";
			Transform src = go.transform, t = clone.transform;
			if (!Object.IsNull(parent))
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (worldStays)
				{
					t.position = src.position;
					t.rotation = src.rotation;
				}
			}
			else
			{
				clone.m_Scene = SceneManagement.SceneManager.TargetScene;
				t.m_LocalPosition = src.position;
				t.m_LocalRotation = src.rotation;
			}
			if (setPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			Engine.Sync(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(src.name, null, src.transform is RectTransform);
			c.m_ActiveSelf = src.m_ActiveSelf;
			c.m_Layer = src.m_Layer;
			c.m_Tag = src.m_Tag;
			map[src] = c;
			Transform st = src.transform, ct = c.transform;
			map[st] = ct;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			foreach (Component sc in src.m_Components)
			{
				if (sc is Transform)
					continue;
				Component nc = (Component)NewInstance(sc.GetType());
				nc.m_GameObject = c;
				c.m_Components.Add(nc);
				if (sc is Behaviour sb)
					((Behaviour)nc).m_Disabled = sb.m_Disabled;
				map[sc] = nc;
			}
			foreach (Transform child in st.m_Children)
			{
				Transform cc = CloneTree(child.gameObject, map).transform;
				cc.m_Parent = ct;
				ct.m_Children.Add(cc);
			}
			return c;
		}
	}
}
