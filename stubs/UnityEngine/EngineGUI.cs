// Stand-in for UnityEngine's immediate-mode GUI and Gizmos (GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent,
// FontStyle, Gizmos): nothing is drawn and no GUI button is ever pressed; text is measured at a fixed size per letter.
using System;

namespace UnityEngine
{
	/// <summary>
	/// GUI calls draw nothing and take no input, and sizes come from a per-letter estimate rather
	/// than font metrics.
	/// </summary>
	public enum FontStyle { Bold = 1 }

	public partial class GUIContent
	{
		public GUIContent(string text) { this.text = text; }

		public string text { get; set; }
	}

	public partial class GUIStyleState
	{
		public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
		public Texture2D background { get; set; }
	}

	public partial class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
			normal.background = other.normal.background;
			wordWrap = other.wordWrap;
			fontStyle = other.fontStyle;
			fontSize = other.fontSize;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public bool wordWrap { get; set; }
		public FontStyle fontStyle { get; set; }
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		float LetterWidth { get { return (fontSize > 0 ? fontSize : 13) * 0.6f; } }
		float LineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.3f; } }

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			return new Vector2(longest * LetterWidth, lines.Length * LineHeight);
		}

		/// <summary>
		/// Unity wraps at word breaks, but here each line is cut by letter count. For example, 10
		/// letters at font size 13 are 78 wide. In a width of 50 that gives ceil(1.56), which is 2
		/// rows, and 2 × 16.9 = 33.8 high.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if (!wordWrap)
			{
				return CalcSize(content).y;
			}
			int rows = 0;
			foreach (string line in (content.text ?? string.Empty).Split('\n'))
			{
				rows += Math.Max(1, (int)Math.Ceiling(line.Length * LetterWidth / Math.Max(width, LetterWidth)));
			}
			return rows * LineHeight;
		}
	}

	public partial class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb { get; set; } = new GUIStyle();
	}

	public partial class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void EndScrollView() { }

		/// <summary>
		/// The given scroll position comes back unchanged, so the view never scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return scrollPosition;
		}
	}

	public partial class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
