// Stand-in for UnityEngine's Input (with Touch, KeyCode, Gyroscope, DeviceOrientation): it reads what the
// host or a test put in UnityEngine.StandIn.InputState. Presses and releases show as Down/Up during the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Input reports only what was put in InputState.Current. Unlike Unity, a press or release
	/// shows as Down or Up only after the next BeforeUpdate passes.
	/// </summary>
	public enum DeviceOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32, RightShift = 303, Mouse0 = 323
	}

	public partial struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public partial class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
	}

	public static partial class Input
	{
		static StandIn.InputState State { get { return StandIn.InputState.Current; } }

		public static Vector3 mousePosition { get { return State.mousePosition; } }
		public static Vector3 acceleration { get { return State.acceleration; } }
		public static DeviceOrientation deviceOrientation { get { return State.deviceOrientation; } }
		public static Gyroscope gyro { get { return State.gyro; } }
		public static int touchCount { get { return State.touches.Count; } }

		public static Touch GetTouch(int index) { return State.touches[index]; }
		/// <summary>
		/// Unity can turn touches into Mouse0 presses. Here mouse buttons are only the keys set
		/// through SetKey, and touches never press them.
		/// </summary>
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return State.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return State.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return State.up.Contains(key); }
	}
}

namespace UnityEngine.StandIn
{
	// What Input reports. Set it from the host or a test: SetKey (a change shows as Down/Up during the next frame),
	// or mousePosition, acceleration, deviceOrientation, gyro, touches directly.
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
		}
	}
}
