/*
 * Records which type a service is waiting on and since when, and formats that as a status string
 * for diagnostics.
 */
using System;

namespace Utilities.SingletonPattern
{
	public class WaitingFor
	{
		private Type m_isWaitingFor;
		private DateTime m_startedWaitingAt = DateTime.MinValue;
		
		public void Clear()
		{
			m_isWaitingFor = null;
			m_startedWaitingAt = DateTime.MinValue;
		}

		public void SetIsWaitingFor<T>()
		{
			m_isWaitingFor = typeof(T);
			// Stores local wall-clock time, which GetIsWaitingFor measures the elapsed time
			// against.
			m_startedWaitingAt = DateTime.Now;
		}
		
		public string GetIsWaitingFor()
		{
			string waitingFor;
			
			if(m_isWaitingFor == null)
			{
				waitingFor = "Not waiting";
			}
			else
			{
				TimeSpan ts = DateTime.Now - m_startedWaitingAt;
				// For example, waiting 3.5 seconds on a type named SaveSystem gives "Waiting for
				// SaveSystem [for 003.50 seconds]".
				waitingFor = string.Format("Waiting for {0} [for {1:000.00} seconds]", m_isWaitingFor.Name, ts.TotalSeconds);
			}
			
			return waitingFor;
		}
	}
}
