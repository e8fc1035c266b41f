// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract partial class UnityEventBase
	{
		private readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			m_Calls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			m_Calls.Remove(call);
		}

		// Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
		protected Delegate[] Calls()
		{
			return m_Calls.ToArray();
		}
	}

	public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (UnityAction c in Calls())
				c?.Invoke();
		}
	}

	public partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> c in Calls())
				c?.Invoke(arg0);
		}
	}
}
