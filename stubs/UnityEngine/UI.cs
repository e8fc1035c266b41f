// Stand-in for UnityEngine.UI (Unity's uGUI): Graphic, Text, Image, RawImage, Selectable, Button, Toggle,
// ScrollRect, layout groups, GraphicRaycaster, VertexHelper; and Canvas, CanvasGroup, RenderMode.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }

		// Nothing is laid out here, so there is nothing to bring up to date.
		public static void ForceUpdateCanvases() { }
	}

	public partial class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		// The enabled CanvasGroups governing t, nearest first: up its parents, stopping after one with
		// ignoreParentGroups (and, for raycasts, at a Canvas with overrideSorting), as uGUI does.
		internal static List<CanvasGroup> Governing(Transform t, bool raycast)
		{
			List<CanvasGroup> groups = new List<CanvasGroup>();
			for (bool last = false; t != null && !last; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (g.enabled)
					{
						groups.Add(g);
						last |= g.ignoreParentGroups;
					}
				if (raycast)
					foreach (Canvas c in t.GetComponents<Canvas>())
						last |= c.overrideSorting;
			}
			return groups;
		}
	}
}

namespace UnityEngine.UI
{
	public partial class VertexHelper
	{
		public void Clear() { }
	}

	public abstract partial class Graphic : UIBehaviour
	{
		private Color m_Color = new Color(1f, 1f, 1f, 1f);
		private float m_Alpha = 1f;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; SetVerticesDirty(); }
		}

		public virtual Material material { get; set; }

		// Unity fades the CanvasRenderer's alpha over the duration; nothing is drawn here, so it is set at once.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			m_Alpha = alpha;
		}

		public virtual void SetMaterialDirty() { }
		public virtual void SetVerticesDirty() { }

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}

	public abstract partial class MaskableGraphic : Graphic { }

	public partial class Text : MaskableGraphic
	{
		private string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; SetVerticesDirty(); }
		}
	}

	public partial class Image : MaskableGraphic
	{
		private float m_FillAmount = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
		}
	}

	public partial class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.Governing(transform, false).TrueForAll(g => g.interactable);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public partial class Button : Selectable, IPointerClickHandler
	{
		public partial class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public partial class Toggle : Selectable, IPointerClickHandler
	{
		public partial class ToggleEvent : UnityEvent<bool> { }

		private bool m_IsOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	// Nothing is laid out or scrolled on screen here: the scroll position is kept as set.
	public partial class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public Vector2 normalizedPosition { get; set; }
	}

	public abstract partial class LayoutGroup : UIBehaviour { }
	public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
	public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public partial class GraphicRaycaster : BaseRaycaster
	{
		protected LayerMask m_BlockingMask = -1;
	}
}
