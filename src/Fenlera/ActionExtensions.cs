/*
 * Extension helpers that call a bool callback with true or false, doing nothing when the callback
 * is null.
 */
using System;

namespace Fenlera
{
	public static class ActionExtensions
	{
		public static void InvokeTrue(this Action<bool> callback) {
			if (callback != null) {
				callback(true);
			}
		}

		public static void InvokeFalse(this Action<bool> callback) {
			if (callback != null) {
				callback(false);
			}
		}
	}
}
