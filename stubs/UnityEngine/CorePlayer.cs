// Stand-in for Unity's player loop: the frame loop (UnityEngine.StandIn.Player), Time, the script messages sent
// by reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and their yield
// instructions, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Time
	{
		internal static double s_Time, s_Unscaled;
		internal static float s_Delta, s_UnscaledDelta;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float timeScale { get; set; } = 1f;
	}

	public partial class YieldInstruction { }

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal double m_WaitUntil;
		internal int m_ResumeFrame;
		internal bool m_Done, m_EndOfFrame;
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal Func<bool> m_Poll;
		Action<AsyncOperation> m_Completed;

		public bool isDone
		{
			get
			{
				if (!m_Done && m_Poll != null && m_Poll())
					Complete();
				return m_Done;
			}
		}

		// For the stand-in's parts that finish an operation (scene loads, web requests): call on the main thread.
		internal void Complete()
		{
			if (m_Done)
				return;
			m_Done = true;
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			if (c != null)
				Engine.Guard(() => c(this));
		}
	}

	internal static class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour m_Target;
			internal string m_Method;
			internal double m_Time;
			internal float m_Rate;
		}

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();
		internal static readonly List<Behaviour> s_Enabled = new List<Behaviour>();
		internal static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static int s_Suspend;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
		}

		static MethodInfo FindMessage(Type type, string name, int args)
		{
			(Type, string, int) key = (type, name, args);
			MethodInfo found;
			if (s_Messages.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args)
					{
						found = m;
						break;
					}
			return s_Messages[key] = found;
		}

		internal static object Send(Behaviour b, string message, object arg = null)
		{
			MethodInfo m = FindMessage(b.GetType(), message, arg == null ? 0 : 1);
			object r = null;
			if (m != null)
				Guard(() => r = m.Invoke(b, arg == null ? null : new[] { arg }));
			return r;
		}

		internal static bool Live(GameObject go) { return go.IsLive && !go.m_Dying && go.activeInHierarchy; }

		// Brings every behaviour of the object and its children in line with its state: Awake on first activation,
		// OnEnable/OnDisable on changes; coroutines stop when the object goes inactive.
		internal static void Sync(GameObject go)
		{
			if (s_Suspend > 0 || go.m_Destroyed)
				return;
			bool live = Live(go);
			foreach (Component c in go.m_Components.ToArray())
				if (c is Behaviour b)
					SyncBehaviour(b, live);
			foreach (Transform t in go.transform.m_Children.ToArray())
				Sync(t.gameObject);
		}

		internal static void SyncBehaviour(Behaviour b, bool live)
		{
			if (s_Suspend > 0 || b.m_Destroyed)
				return;
			if (live && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
				live = Live(b.m_GameObject);
			}
			bool want = live && !b.m_Disabled && !b.m_Dying && !b.m_Destroyed;
			if (want && !b.m_Notified)
			{
				b.m_Notified = true;
				s_Enabled.Add(b);
				if (!b.m_Started && !b.m_Queued)
				{
					b.m_Queued = true;
					s_PendingStart.Add(b);
				}
				Send(b, "OnEnable");
			}
			else if (!want && b.m_Notified)
			{
				b.m_Notified = false;
				s_Enabled.Remove(b);
				Send(b, "OnDisable");
			}
			if (!live && b is MonoBehaviour mb && mb.m_Coroutines != null && mb.m_Coroutines.Count > 0)
				StopCoroutines(mb, c => true);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o))
				return;
			if (o is GameObject go)
			{
				if (go.m_Dying)
					return;
				SetDying(go);
				Sync(go);
				SendDestroy(go);
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.m_Children.Remove(go.transform);
				Release(go);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c.m_Dying)
					return;
				c.m_Dying = true;
				if (c is Behaviour b)
				{
					SyncBehaviour(b, false);
					if (b.m_Awoken)
						Send(b, "OnDestroy");
				}
				c.m_GameObject.m_Components.Remove(c);
				Release(c);
			}
			else
			{
				// Unity sends OnDisable and OnDestroy to a ScriptableObject that is destroyed, but
				// this stub only marks it destroyed and drops it from the list, sending no
				// message.
				o.m_Destroyed = true;
				s_Scriptables.Remove(o as ScriptableObject);
			}
		}

		static void SetDying(GameObject go)
		{
			go.m_Dying = true;
			foreach (Transform t in go.transform.m_Children)
				SetDying(t.gameObject);
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
					Send(b, "OnDestroy");
			foreach (Transform t in go.transform.m_Children.ToArray())
				SendDestroy(t.gameObject);
		}

		static void Release(GameObject go)
		{
			go.m_Destroyed = true;
			s_Objects.Remove(go);
			foreach (Component c in go.m_Components)
				Release(c);
			foreach (Transform t in go.transform.m_Children)
				Release(t.gameObject);
		}

		static void Release(Component c)
		{
			c.m_Destroyed = true;
			if (c is Behaviour b)
			{
				s_Enabled.Remove(b);
				s_PendingStart.Remove(b);
			}
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, r => true);
				s_Invokes.RemoveAll(i => i.m_Target == (object)mb);
			}
		}

		internal static IEnumerable<Object> Find(Type type, bool all)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || (!all && !(go.IsLive && go.activeInHierarchy)))
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c))
						yield return c;
			}
			if (all)
				foreach (ScriptableObject so in s_Scriptables.ToArray())
					if (type.IsInstanceOfType(so) && !so.m_Destroyed)
						yield return so;
		}

		internal static Object[] ToArray(IEnumerable<Object> items, Type type)
		{
			List<Object> list = new List<Object>(items);
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++)
				a.SetValue(list[i], i);
			return (Object[])a;
		}

		// Coroutines: run at once up to the first yield, then resumed by the frame loop.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!Live(owner.gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			(owner.m_Coroutines ??= new List<Coroutine>()).Add(c);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			if (owner.m_Coroutines == null)
				return;
			foreach (Coroutine c in owner.m_Coroutines.ToArray())
				if (match(c))
					Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			c.m_Owner.m_Coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Finish(c);
					Debug.LogException(e);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = y is Coroutine || y is AsyncOperation ? y : null;
				c.m_ResumeFrame = StandIn.Player.frameCount + 1;
				c.m_WaitUntil = y is WaitForSeconds w ? Time.s_Time + w.m_Seconds - 1e-5 : 0;
				c.m_EndOfFrame = y is WaitForEndOfFrame;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.m_Done || c.m_EndOfFrame || StandIn.Player.frameCount < c.m_ResumeFrame || Time.s_Time < c.m_WaitUntil)
				return false;
			if (c.m_Wait is Coroutine other)
				return other.m_Done;
			if (c.m_Wait is AsyncOperation op)
				return op.isDone;
			return true;
		}

		/// <summary>
		/// Unity's player loop also runs FixedUpdate and its physics steps. This stub's frame sends
		/// no FixedUpdate: a frame is only Start, Update, due invokes, resumed coroutines,
		/// LateUpdate, end-of-frame coroutines and the due delayed destroys, in that order.
		/// </summary>
		internal static void RunFrame()
		{
			foreach (Behaviour b in s_PendingStart.ToArray())
			{
				if (!b.m_Notified || b.m_Destroyed || b.m_Started)
					continue;
				s_PendingStart.Remove(b);
				b.m_Started = true;
				if (Send(b, "Start") is IEnumerator e && b is MonoBehaviour mb && Live(mb.gameObject))
					StartCoroutine(mb, e, null);
			}
			foreach (Behaviour b in s_Enabled.ToArray())
				if (b.m_Notified && b.m_Started && !b.m_Destroyed)
					Send(b, "Update");
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.m_Time > Time.s_Time + 1e-5 || !s_Invokes.Contains(i))
					continue;
				if (i.m_Rate > 0)
					i.m_Time += i.m_Rate;
				else
					s_Invokes.Remove(i);
				if (!i.m_Target.m_Destroyed)
					Send(i.m_Target, i.m_Method);
			}
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (Ready(c))
					Advance(c);
			foreach (Behaviour b in s_Enabled.ToArray())
				if (b.m_Notified && b.m_Started && !b.m_Destroyed)
					Send(b, "LateUpdate");
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_EndOfFrame && !c.m_Done)
				{
					c.m_EndOfFrame = false;
					Advance(c);
				}
			foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
				if (d.Value <= Time.s_Time + 1e-5)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
		}
	}
}

namespace UnityEngine.StandIn
{
	// The frame loop that Unity's player runs; tests and the host drive it.
	public static partial class Player
	{
		/// <summary>
		/// Every Step advances the clocks by exactly this 1/30 s, scaled by timeScale for
		/// deltaTime. Unity measures each frame's real duration instead, so deltaTime here never
		/// varies and is never clamped.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		public static event Action BeforeUpdate;
		// Raised by Reset so other parts of the stand-in can clear their own statics.
		public static event Action Resetting;
		public static int frameCount { get; private set; }

		public static void Step()
		{
			frameCount++;
			Time.s_UnscaledDelta = FrameTime;
			Time.s_Delta = FrameTime * Time.timeScale;
			Time.s_Unscaled += FrameTime;
			Time.s_Time += Time.s_Delta;
			Action before = BeforeUpdate;
			if (before != null)
				Engine.Guard(before);
			Engine.RunFrame();
		}

		public static void Run(float seconds)
		{
			for (double end = Time.s_Unscaled + seconds - 1e-4; Time.s_Unscaled < end;)
				Step();
		}

		// Destroys every scene object (sending OnDisable/OnDestroy), forgets the scenes, coroutines, invokes and
		// Resources cache, and sets the clocks to zero. Prefab assets and Assets/Scenes registrations stay.
		public static void Reset()
		{
			Engine.s_Suspend = 0;
			foreach (GameObject go in Engine.s_Objects.ToArray())
				if (go.transform.m_Parent == null && go.m_Scene != null)
					Engine.DestroyNow(go);
			Engine.s_Coroutines.Clear();
			Engine.s_Invokes.Clear();
			Engine.s_Destroys.Clear();
			Engine.s_PendingStart.Clear();
			Engine.s_Enabled.Clear();
			Engine.s_Scriptables.Clear();
			SceneManagement.SceneManager.ResetScenes();
			Resources.ResetCache();
			Time.s_Time = Time.s_Unscaled = 0;
			Time.s_Delta = Time.s_UnscaledDelta = 0;
			Time.timeScale = 1f;
			frameCount = 0;
			Action r = Resetting;
			if (r != null)
				Engine.Guard(r);
		}
	}
}
