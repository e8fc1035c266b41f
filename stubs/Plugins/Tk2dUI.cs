// Stand-in for 2D Toolkit (tk2d) UI input: tk2dUIItem, tk2dUITouch, tk2dUIManager; plus the stand-in's entry
// point UnityEngine.StandIn.Tk2dInput that presses, moves and releases the one simulated touch.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;

public partial struct tk2dUITouch
{
	public Vector2 position;

	public tk2dUITouch(Vector2 position)
	{
		this.position = position;
	}
}

public partial class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnRelease;
	public event Action OnClick;

	// The touch that pressed this item last (kept up to date while it is held).
	public tk2dUITouch Touch { get; internal set; }
	public bool IsPressed { get; internal set; }

	internal void RaiseDown()
	{
		if (OnDown != null)
		{
			OnDown();
		}
	}

	internal void RaiseRelease(bool click)
	{
		if (OnRelease != null)
		{
			OnRelease();
		}
		if (click && OnClick != null)
		{
			OnClick();
		}
	}
}

public partial class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager s_instance;

	public event Action OnInputUpdate;

	// The camera that sees the UI items; without one set, the main camera.
	public Camera UICamera { get; set; }
	public bool InputEnabled { get; set; } = true;

	public static tk2dUIManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<tk2dUIManager>();
				if (s_instance == null)
				{
					s_instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
				}
			}
			return s_instance;
		}
	}

	public static tk2dUIManager Instance__NoCreate
	{
		get { return s_instance; }
	}

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	public Camera GetUICameraForControl(GameObject control)
	{
		return UICamera != null ? UICamera : Camera.main;
	}

	void Update()
	{
		if (InputEnabled && OnInputUpdate != null)
		{
			OnInputUpdate();
		}
	}
}

namespace UnityEngine.StandIn
{
	// The simulated finger on tk2d UI items; each frame tk2dUIManager raises OnInputUpdate, and a held item's
	// Touch follows the finger.
	public static class Tk2dInput
	{
		// A release farther than this (pixels) from the press point is a drag, not a click.
		public const float ClickSlop = 20f;

		static tk2dUIItem s_pressed;
		static Vector2 s_pressPos;
		static Vector2 s_position;
		static readonly Func<GameObject, bool> s_clickHandler = ClickObject;
		static readonly Func<Component, string> s_textReader = ReadText;

		// Registers the tk2dUIItem click handler and the tk2dTextMesh text reader (once).
		public static void Install()
		{
			if (!UserInput.ClickHandlers.Contains(s_clickHandler))
			{
				UserInput.ClickHandlers.Add(s_clickHandler);
			}
			if (!ScreenDump.TextReaders.Contains(s_textReader))
			{
				ScreenDump.TextReaders.Add(s_textReader);
			}
		}

		// Where an object is on screen, through the camera that sees it.
		public static Vector2 ScreenPoint(GameObject go)
		{
			Camera cam = tk2dUIManager.Instance.GetUICameraForControl(go);
			if (cam == null)
			{
				return new Vector2(0f, 0f);
			}
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			return new Vector2(p.x, p.y);
		}

		public static void Press(tk2dUIItem item, Vector2 screenPos)
		{
			Release();
			if (item == null || !item.enabled || !item.gameObject.activeInHierarchy || !tk2dUIManager.Instance.InputEnabled)
			{
				return;
			}
			s_pressed = item;
			s_pressPos = screenPos;
			s_position = screenPos;
			item.Touch = new tk2dUITouch(screenPos);
			item.IsPressed = true;
			item.RaiseDown();
		}

		// Moves the finger to screenPos in even steps, one frame each.
		public static void MoveTo(Vector2 screenPos, int frames = 6)
		{
			Vector2 from = s_position;
			for (int i = 1; i <= frames; i++)
			{
				float t = (float)i / frames;
				s_position = new Vector2(from.x + (screenPos.x - from.x) * t, from.y + (screenPos.y - from.y) * t);
				if (s_pressed != null)
				{
					s_pressed.Touch = new tk2dUITouch(s_position);
				}
				Player.Step();
			}
		}

		// Lifts the finger: the held item gets OnRelease, and OnClick when the finger stayed on it.
		public static void Release()
		{
			tk2dUIItem item = s_pressed;
			s_pressed = null;
			if (item == null)
			{
				return;
			}
			item.IsPressed = false;
			float dx = s_position.x - s_pressPos.x;
			float dy = s_position.y - s_pressPos.y;
			item.RaiseRelease(dx * dx + dy * dy <= ClickSlop * ClickSlop);
		}

		public static void Tap(tk2dUIItem item)
		{
			if (item == null)
			{
				return;
			}
			Press(item, ScreenPoint(item.gameObject));
			Release();
		}

		static bool ClickObject(GameObject go)
		{
			tk2dUIItem item = go.GetComponent<tk2dUIItem>();
			if (item == null || !item.enabled)
			{
				return false;
			}
			Tap(item);
			return true;
		}

		static string ReadText(Component c)
		{
			// An empty text shows nothing; with inline styling on, the colour codes (^cRGBA, ^CRRGGBBAA, ^g.., ^G..) are not shown.
			tk2dTextMesh mesh = c as tk2dTextMesh;
			if (mesh == null || string.IsNullOrEmpty(mesh.text))
			{
				return null;
			}
			if (!mesh.inlineStyling)
			{
				return mesh.text;
			}
			return Regex.Replace(mesh.text, @"\^(c[0-9A-Fa-f]{4}|C[0-9A-Fa-f]{8}|g[0-9A-Fa-f]{8}|G[0-9A-Fa-f]{16})", "");
		}
	}
}
