/*
 * Callbacks an alert view subscribes to its show and hide steps in Init.
 */
using System;

namespace Fenlera
{
	public class AlertViewData
	{
		public Action OnWillShow;
		public Action<AlertViewNew> OnShown;
		public Action<AlertViewNew> OnWillHide;
		public Action OnHidden;
	}
}
