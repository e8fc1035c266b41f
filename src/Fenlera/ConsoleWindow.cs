/*
 * In-game log viewer drawn with immediate-mode GUI. While the component is enabled, Unity log
 * messages arrive through the threaded log callback and are split into lines. Those lines go into
 * a fixed-size ring buffer, and error and exception entries are followed by a "Call stack:" title
 * and the stack lines. The log type also raises a Clear/Warning/Error state that colours the
 * minimized CONSOLE button, and exceptions (or errors, when configured) open the full view. OnGUI
 * draws either that button or a CLOSE bar above a scroll view listing the buffer from oldest to
 * newest, and subclasses can reserve button rows and draw extra GUI.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Fenlera
{
	public class ConsoleWindow : Singleton<ConsoleWindow>
	{
#pragma warning disable 649
		[SerializeField]
		private int _logSize = 256;
		[SerializeField]
		private bool _openOnError;
		[SerializeField]
		private GameObject _backgroundTint;
#pragma warning restore 649

		/// <summary>
		/// Ring buffer: _firstLine is the oldest slot and _currentLine the next slot to write.
		/// </summary>
		private Line[] _line;
		private int _firstLine;
		private int _currentLine;
		private Vector2 _scrollPosition = Vector2.zero;
		private Vector2 _textSize = Vector2.zero;

		private GUIStyle _buttonConsoleStyle;
		private GUIStyle _buttonNormal;
		private GUIStyle _buttonWarning;
		private GUIStyle _buttonError;

		private bool _invisibleDebugButtons;

		/// <summary>
		/// Keeps Log from being hooked or unhooked twice.
		/// </summary>
		private bool _registered;

		protected const float CloseButtonHeight = 100f;

		#region GUI State and changes
		private enum ConsoleState
		{
			Clear,
			Warning,
			Error,
		}

		/// <summary>
		/// Only rises from Clear to Warning to Error as logs arrive; only the CLOSE button resets
		/// it.
		/// </summary>
		private ConsoleState _consoleState = ConsoleWindow.ConsoleState.Clear;
		#endregion GUI State and changes


		void Start ()
		{
			// A component that starts disabled is enabled here, which hooks the log callback
			// through OnEnable.
			enabled = true;

			OnStart ();
		}

		protected virtual void OnStart ()
		{
		}

		void OnEnable ()
		{
			if (_registered) {
				return;
			}
			// The buffer is made before Log is hooked (once: enabling again keeps the lines).
			if (_line == null) {
				SetLogSize (_logSize);
			}
			Application.logMessageReceivedThreaded += Log;
			_registered = true;
		}

		void OnDisable ()
		{
			if (!_registered) {
				return;
			}
			Application.logMessageReceivedThreaded -= Log;
			_registered = false;
		}

		/// <summary>
		/// Resets both indices and refills every slot with an empty white line, discarding all
		/// logged text.
		/// </summary>
		public void SetLogSize (int newSize)
		{
			_currentLine = 0;
			_firstLine = 0;
			_line = new Line[newSize];
			for (int i = 0; i < _line.Length; ++i) {
				_line [i] = new Line {
					Type = LogType.Log,
					Stack = string.Empty,
					Log = string.Empty,
					Color = Color.white,
					PixelWidth = 0
				};
			}
		}

		public void Clear ()
		{
			// Rebuilding at the current size empties the buffer.
			SetLogSize (_line.Length);
		}

		private void Log (string log, string stack, LogType type)
		{
			Color color = Color.white;
			// Exception always opens the window and Error only when _openOnError is set; Warning
			// raises the state only from Clear.
			switch (type) {
			case LogType.Error:
				color = Color.red;
				if (_openOnError) {
					ShowConsoleWindow (true);
				}
				break;
			case LogType.Exception:
				color = Color.red;
				ShowConsoleWindow (true);
				break;
			case LogType.Warning:
				if (_consoleState == ConsoleWindow.ConsoleState.Clear) {
					_consoleState = ConsoleWindow.ConsoleState.Warning;
				}
				color = Color.yellow;
				break;
			case LogType.Assert:
				break;
			case LogType.Log:
				break;
			default :
				// Any other LogType throws before anything is written.
				throw new ArgumentOutOfRangeException ("type", type, null);
			}

			var splitLog = log.Split ('\n');
			foreach (string line in splitLog) {
				_line [_currentLine].Type = type;
				_line [_currentLine].Stack = stack;
				_line [_currentLine].Log = line;
				_line [_currentLine].Color = color;
				// Advance with wrap-around: with size 256, index 255 wraps to 0.
				_currentLine = (_currentLine + 1) % (_line.Length);

				//If we have overwritten our current or first line then we increment our first line forward
				if (_currentLine == _firstLine) {
					_firstLine = (_firstLine + 1) % (_line.Length);
				}
			}

			//Abort if this is a normal log, or a warning
			if (type != LogType.Exception && type != LogType.Error) {
				return;
			}

			// Error is the top state, so it is set from Clear or Warning.
			if (_consoleState == ConsoleWindow.ConsoleState.Clear || _consoleState == ConsoleWindow.ConsoleState.Warning) {
				_consoleState = ConsoleWindow.ConsoleState.Error;
			}

			//Print the title for the call stack
			_line [_currentLine].Type = type;
			_line [_currentLine].Stack = stack;
			_line [_currentLine].Log = "Call stack:";
			_line [_currentLine].Color = color;
			_currentLine = (_currentLine + 1) % (_line.Length);

			//If we have overwritten our current or first line then we increment our first line forward
			if (_currentLine == _firstLine) {
				_firstLine = (_firstLine + 1) % (_line.Length);
			}

			//Parse and print the stack
			splitLog = stack.Split ('\n');
			foreach (string line in splitLog) {
				_line [_currentLine].Type = type;
				_line [_currentLine].Stack = stack;
				_line [_currentLine].Log = line;
				_line [_currentLine].Color = color;
				_currentLine = (_currentLine + 1) % (_line.Length);

				//If we have overwritten our current or first line then we increment our first line forward
				if (_currentLine == _firstLine) {
					_firstLine = (_firstLine + 1) % (_line.Length);
				}
			}
		}

		protected void ShowConsoleWindow (bool show)
		{
			// Minimized decides in OnGUI whether the button or the full console is drawn; the
			// optional tint shows only with the full console.
			Minimized = !show;

            if (_backgroundTint != null) {
                _backgroundTint.SetActive (show);
            }
		}

		protected bool Minimized { get; private set; }

        /// <summary>
        /// Mutable slot reused by the ring buffer; each write overwrites its fields in place.
        /// </summary>
        private class Line
		{
			public LogType Type;
			public string Stack;
			public string Log;
            public Color Color;
            public int PixelWidth;
        }

		private void OnGUI ()
		{
			var labelStyle = new GUIStyle (GUI.skin.label)
			{
				wordWrap = false
			};
			// Scrollbar thickness scales with screen width against a 768-pixel reference: a
			// 1536-wide screen gives 64 pixels.
			GUI.skin.verticalScrollbar.fixedWidth = ((float)Screen.width / 768f) * 32f;
			GUI.skin.verticalScrollbarThumb.fixedWidth = ((float)Screen.width / 768f) * 32f;
			GUI.skin.horizontalScrollbar.fixedHeight = ((float)Screen.width / 768f) * 32f;
			GUI.skin.horizontalScrollbarThumb.fixedHeight = ((float)Screen.width / 768f) * 32f;

			// Button styles are copied from the skin once, on the first OnGUI call, then picked by
			// state every frame.
			if (_buttonConsoleStyle == null) {
				_buttonNormal = new GUIStyle (GUI.skin.button);
				_buttonWarning = new GUIStyle (GUI.skin.button);
				_buttonError = new GUIStyle (GUI.skin.button);
				_buttonNormal.normal.textColor = Color.white;
				_buttonWarning.normal.textColor = Color.yellow;
				_buttonWarning.fontStyle = FontStyle.Bold;
				_buttonError.normal.textColor = Color.red;
				_buttonError.fontStyle = FontStyle.Bold;

				_buttonConsoleStyle = _buttonNormal;
			}

			switch (_consoleState) {
			case ConsoleWindow.ConsoleState.Clear:
				_buttonConsoleStyle = _buttonNormal;
				break;
			case ConsoleWindow.ConsoleState.Warning:
				_buttonConsoleStyle = _buttonWarning;
				break;
			case ConsoleWindow.ConsoleState.Error:
				_buttonConsoleStyle = _buttonError;
				break;
			default:
				throw new ArgumentOutOfRangeException ();
			}

			if (Minimized) {
				// 100 by 50 at the 768 reference, e.g. 200 by 100 on a 1536-wide screen, anchored
				// bottom-left.
				Vector2 openSize = new Vector2 ((((float)Screen.width / 768f) * 100.0f), (((float)Screen.width / 768f) * 50f));
				Rect openRect = new Rect (0.0f, Screen.height - openSize.y, openSize.x, openSize.y);

				// A hidden button is drawn fully transparent but still clickable; alpha is
				// restored right after so later drawing is unaffected.
				if (_invisibleDebugButtons) {
					SetGUIColorTransparent (true);
				}

				if (GUI.Button (openRect, "CONSOLE", _buttonConsoleStyle)) {
					ShowConsoleWindow (true);
				}

				if (_invisibleDebugButtons) {
					SetGUIColorTransparent (false);
				}
			} else {
				Rect closeRect = new Rect (0, 0, Screen.width, CloseButtonHeight);
				if (GUI.Button (closeRect, "CLOSE")) {
					// Closing acknowledges the state, so the button turns white again.
					_consoleState = ConsoleWindow.ConsoleState.Clear;
					ShowConsoleWindow (false);
				}

				Rect consoleRect = new Rect (0, CalculateButtonHeight (), Screen.width, Screen.height - CalculateButtonHeight ());

				GUI.Box (consoleRect, string.Empty);

				// Measured before this frame's drawing: if the view was already at the bottom, it
				// follows new lines.
				bool scrollToBottom = _scrollPosition.y >= (_textSize.y - consoleRect.height);

				int lineHeight = (int)labelStyle.CalcHeight (new GUIContent ("WWW"), 999f);

				_scrollPosition = GUI.BeginScrollView (consoleRect, _scrollPosition, new Rect (0, 0, _textSize.x, _textSize.y), true, true);
				var line = new Rect (20, 0, _textSize.x, lineHeight);
				// Width becomes the widest line drawn this frame, never narrower than the console
				// rect.
				_textSize.x = 0;
				// Walks from the oldest slot to just before the write slot, wrapping. The body
				// runs before the check, so when both indices are equal, which happens only right
				// after a reset, every slot is drawn.
				for (int i = _firstLine;;) {
					labelStyle.normal.textColor = _line [i].Color;
					GUI.Label (line, _line [i].Log, labelStyle);
					line.y += lineHeight;
					int pixelWidth = (int)labelStyle.CalcSize (new GUIContent (_line [i].Log)).x;
					_textSize.x = Mathf.Max (pixelWidth, _textSize.x, consoleRect.width);
					i = (i + 1) % (_line.Length);
                    if (i == _currentLine) {
                        break;
                    }
                }

				//Auto scroll
				if (scrollToBottom && _scrollPosition.y < _textSize.y) {
					// Places the last line at the bottom edge.
					_scrollPosition.y = line.y - consoleRect.height;
				}

				//Update our scrollable bounds
				_textSize.y = line.y;
				GUI.EndScrollView ();
			}
			// Runs after the console in both states, so subclass GUI is drawn on top.
			DrawGui ();
		}

		protected virtual void DrawGui ()
		{

		}

	    private float CalculateButtonHeight ()
        {
            // Top of the console area: e.g. 2 child rows of 80 plus the 100 CLOSE bar gives 260.
            return GetChildButtonHeight() * GetChildButtonRowCount() + CloseButtonHeight;
        }

	    protected virtual float GetChildButtonHeight ()
        {
            return 0f;
        }

	    protected virtual int GetChildButtonRowCount ()
        {
            return 0;
        }
            
        private void SetGUIColorTransparent (bool transparent)
        {
            float alpha = 1f;
            if (transparent) {
                alpha = 0f;
            }
            // Only alpha changes; the current tint is kept.
            GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        }

        /// <summary>
        /// Affects only the minimized CONSOLE button, from the next OnGUI.
        /// </summary>
        public void SetDebugButtonsInvisible (bool invisible)
        {
            _invisibleDebugButtons = invisible;
        }
    }
}
