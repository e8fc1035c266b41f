using System;

namespace Fenlera
{
	public class ChoiceAlertData : AlertViewData
	{
		/// <summary>
		/// By default, the OnConfirm callback will dismiss the alert. If this is not what you want,
		/// set the respective variables inside the <code>ChoiceAlertViewNew</code> prefab instance
		/// to say that OnConfirm does not dismiss the alert anymore.
		/// </summary>
		public Action OnConfirm;
		/// <summary>
		/// By default, the OnCancel callback will dismiss the alert. If this is not what you want,
		/// set the respective variables inside the <code>ChoiceAlertViewNew</code> prefab instance
		/// to say that OnCancel does not dismiss the alert anymore.
		/// </summary>
		public Action OnCancel;
	}
}
