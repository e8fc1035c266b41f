// Stand-in for UnityEngine's GameObject, Component, Behaviour, MonoBehaviour (coroutines, Invoke), ScriptableObject
// and TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public partial class GameObject
	{
		internal List<Component> m_Components;
		internal SceneData m_Scene;
		internal bool m_ActiveSelf = true, m_Dying;
		internal int m_Layer;
		internal string m_Tag = "Untagged";
		Transform m_Transform;

		public GameObject(string name) : this(name, SceneManager.TargetScene, false) { }

		public GameObject(string name, params Type[] components) : this(name, SceneManager.TargetScene, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
		}

		internal GameObject(string name, SceneData scene, bool rect)
		{
			this.name = name;
			m_Scene = scene;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components = new List<Component> { m_Transform };
			Engine.s_Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Any layer number is kept here, while Unity accepts only 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// Any string is kept as the tag in this stub, unlike Unity, which throws when the tag is
		/// not defined.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		internal bool IsLive { get { return !m_Destroyed && m_Transform.root.gameObject.m_Scene != null; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
					m_Transform = m_Transform.ChangeTo(new RectTransform());
				return m_Transform;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Serial.NewInstance(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is Behaviour b)
				Engine.SyncBehaviour(b, Engine.Live(this));
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					r.Add(c);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, r, true);
			return r.Count > 0 ? r[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, r, false);
			return r.ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> r, bool first)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
				{
					r.Add(c);
					if (first)
						return;
				}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.gameObject.Collect(type, includeInactive, r, first);
				if (first && r.Count > 0)
					return;
			}
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			Component[] r = GetComponentsInParent(type, false);
			return r.Length > 0 ? r[0] : null;
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					r.AddRange(t.gameObject.GetComponents(type));
			return r.ToArray();
		}

		static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++)
				r[i] = (T)(object)a[i];
			return r;
		}
	}

	public partial class Component
	{
		internal GameObject m_GameObject;
		internal bool m_Dying;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	public partial class Behaviour
	{
		internal bool m_Disabled, m_Awoken, m_Notified, m_Started, m_Queued;

		public bool enabled
		{
			get { return !m_Disabled; }
			set
			{
				if (m_Disabled != value)
					return;
				m_Disabled = !value;
				if (m_GameObject != null)
					Engine.SyncBehaviour(this, Engine.Live(m_GameObject));
			}
		}

		public bool isActiveAndEnabled { get { return !m_Disabled && m_GameObject != null && Engine.Live(m_GameObject); } }
	}

	public partial class MonoBehaviour
	{
		internal List<Coroutine> m_Coroutines;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1) && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
						return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.s_Invokes.Add(new Engine.Invocation { m_Target = this, m_Method = methodName, m_Time = Time.s_Time + Math.Max(time, 0f), m_Rate = repeatRate });
		}

		public void CancelInvoke(string methodName) { Engine.s_Invokes.RemoveAll(i => i.m_Target == (object)this && i.m_Method == methodName); }
	}

	public partial class ScriptableObject
	{
		public ScriptableObject() { Engine.s_Scriptables.Add(this); }

		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Serial.NewInstance(type);
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public partial class TextAsset : Object
	{
		string m_Text;
		/// <summary>
		/// The bytes are kept but not exposed, so only text can be read, whereas Unity's TextAsset
		/// also has a public bytes property.
		/// </summary>
		byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; m_Text = System.Text.Encoding.UTF8.GetString(bytes); }

		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}
}
