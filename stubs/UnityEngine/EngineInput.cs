// Stand-in for UnityEngine's Input (with Touch, TouchPhase, KeyCode, Gyroscope, DeviceOrientation): it reads what the
// host or a test put in UnityEngine.StandIn.InputState. Presses and releases show as Down/Up during the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift = 304,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public partial class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRate { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
		public Vector3 userAcceleration { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	public static partial class Input
	{
		static StandIn.InputState State { get { return StandIn.InputState.Current; } }

		public static Vector3 mousePosition { get { return State.mousePosition; } }
		public static bool mousePresent { get { return true; } }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static Vector3 acceleration { get { return State.acceleration; } }
		public static DeviceOrientation deviceOrientation { get { return State.deviceOrientation; } }
		public static Gyroscope gyro { get { return State.gyro; } }
		public static int touchCount { get { return State.touches.Count; } }
		public static Touch[] touches { get { return State.touches.ToArray(); } }
		public static bool anyKey { get { return State.held.Count > 0; } }
		public static bool anyKeyDown { get { return State.down.Count > 0; } }

		public static Touch GetTouch(int index) { return State.touches[index]; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return State.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return State.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return State.up.Contains(key); }
		public static float GetAxis(string axisName) { return 0f; }
	}
}

namespace UnityEngine.StandIn
{
	// What Input reports. Set it from the host or a test: SetKey/SetMouseButton/SetTouch (a change shows as Down/Up,
	// or as a touch's phase, during the next frame), or mousePosition, acceleration, deviceOrientation, gyro directly.
	public partial class InputState
	{
		public static InputState Current = new InputState();

		public Vector3 mousePosition;
		public Vector3 acceleration = new Vector3(0f, -1f, 0f);
		public DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
		public Gyroscope gyro = new Gyroscope();
		public readonly List<Touch> touches = new List<Touch>();
		internal readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal HashSet<KeyCode> up = new HashSet<KeyCode>();
		HashSet<KeyCode> m_nextDown = new HashSet<KeyCode>();
		HashSet<KeyCode> m_nextUp = new HashSet<KeyCode>();
		readonly HashSet<int> m_freshTouches = new HashSet<int>();

		public static void Reset()
		{
			Current = new InputState();
		}

		public void SetKey(KeyCode key, bool pressed)
		{
			Hook();
			if (pressed ? held.Add(key) : held.Remove(key))
			{
				(pressed ? m_nextDown : m_nextUp).Add(key);
			}
		}

		public void SetMouseButton(int button, bool pressed)
		{
			SetKey(KeyCode.Mouse0 + button, pressed);
		}

		// Presses (Began), moves (Moved) or lifts (Ended/Canceled) a finger; an unmoved finger turns Stationary
		// after a frame, a lifted one is gone after the frame that saw it end.
		public void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Hook();
			int index = touches.FindIndex(t => t.fingerId == fingerId);
			Touch touch = index < 0 ? new Touch { fingerId = fingerId, position = position, tapCount = 1 } : touches[index];
			touch.deltaPosition = position - touch.position;
			touch.position = position;
			touch.phase = phase;
			touch.deltaTime = Time.deltaTime;
			if (index < 0)
			{
				touches.Add(touch);
			}
			else
			{
				touches[index] = touch;
			}
			m_freshTouches.Add(fingerId);
		}

		void Hook()
		{
			Player.BeforeUpdate -= NextFrame;
			Player.BeforeUpdate += NextFrame;
			Player.Resetting -= Reset;
			Player.Resetting += Reset;
		}

		static void NextFrame()
		{
			InputState s = Current;
			s.down = s.m_nextDown;
			s.up = s.m_nextUp;
			s.m_nextDown = new HashSet<KeyCode>();
			s.m_nextUp = new HashSet<KeyCode>();
			for (int i = s.touches.Count - 1; i >= 0; i--)
			{
				Touch touch = s.touches[i];
				if (s.m_freshTouches.Remove(touch.fingerId))
				{
					continue;
				}
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					s.touches.RemoveAt(i);
					continue;
				}
				touch.phase = TouchPhase.Stationary;
				touch.deltaPosition = Vector2.zero;
				s.touches[i] = touch;
			}
		}
	}
}
