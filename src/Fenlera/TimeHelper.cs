/*
 * Tests whether a time of day falls in a window, inclusive at both ends, handling windows that
 * cross midnight by excluding the gap between end and start.
 */
using System;
using UnityEngine;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public class TimeHelper
	{
		public static bool IsTimeBetweenTwoTimes(DateTime timeToCheck, TimeSpan start, TimeSpan end)
		{
			return IsTimeBetweenTwoTimes(timeToCheck.TimeOfDay, start, end);
		}

		public static bool IsTimeBetweenTwoTimes(TimeSpan timeToCheck, TimeSpan start, TimeSpan end)
		{
			// When start >= end the window wraps, e.g. 22:00 to 02:00 includes 23:00 and 01:00 but
			// not 12:00; start equal to end matches every time.
			if (start < end)
			{
				return start <= timeToCheck && timeToCheck <= end;
			}
			else
			{
				return !(end < timeToCheck && timeToCheck < start);
				//             stopped       <         t        <        started        
				// same as:  !( end < t  &&  t < start )
			}
		}
	}
}
