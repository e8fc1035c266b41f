// Stand-in for UnityEngine.Transform (a real hierarchy with local/world position, rotation and scale) and
// RectTransform (anchors, pivot, size and the rect they give, as data).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is declared here, while Unity also has World (0); Turn treats any value other than
	/// Self as world space, so (Space)0 still turns in world space.
	/// </summary>
	public enum Space { Self = 1 }

	public partial class Transform : IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		internal Transform ChangeTo(Transform t)
		{
			t.m_GameObject = m_GameObject;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			t.m_Parent = m_Parent;
			t.m_Children = m_Children;
			foreach (Transform c in m_Children)
				c.m_Parent = t;
			if (m_Parent != null)
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
			m_GameObject.m_Components[0] = t;
			m_Destroyed = true;
			return t;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (Object.IsNull(p))
				p = null;
			if (p == m_Parent || (p != null && p.IsChildOf(this)))
				return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			SceneManagement.SceneData scene = root.gameObject.m_Scene;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			else
				m_GameObject.m_Scene = scene;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				m_LocalScale = p == null ? ws : Divide(ws, p.lossyScale);
			}
			Engine.Sync(m_GameObject);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == (object)parent)
					return true;
			return false;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children)
					if (c.name == part)
					{
						found = c;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		/// <summary>
		/// A root transform keeps its place here because the call returns at once; in Unity it
		/// reorders the root among its scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
				return;
			List<Transform> list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Like Unity's: walks by index, so children removed during the walk are skipped, not a fault.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < childCount; i++)
				yield return GetChild(i);
		}
	}

	public partial class RectTransform
	{
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		Vector2 ParentSize()
		{
			RectTransform p = m_Parent as RectTransform;
			return p == null ? Vector2.zero : p.rect.size;
		}

		// The point the anchors give inside the parent's rect, relative to the parent's pivot.
		Vector2 AnchorReference()
		{
			RectTransform p = m_Parent as RectTransform;
			if (p == null)
				return Vector2.zero;
			Rect r = p.rect;
			return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
				r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)m_LocalPosition - AnchorReference(); }
			set
			{
				Vector2 v = value + AnchorReference();
				m_LocalPosition = new Vector3(v.x, v.y, m_LocalPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Vector2.Scale(ParentSize(), m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_SizeDelta = m_SizeDelta - offset;
				anchoredPosition = anchoredPosition + Vector2.Scale(offset, Vector2.one - m_Pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_SizeDelta = m_SizeDelta + offset;
				anchoredPosition = anchoredPosition + Vector2.Scale(offset, m_Pivot);
			}
		}
	}
}
