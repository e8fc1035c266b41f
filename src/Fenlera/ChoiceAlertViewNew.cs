/*
 * Alert with confirm and cancel actions. When the data is ChoiceAlertData, Init also subscribes
 * its OnConfirm and OnCancel callbacks; each action raises its event, then dismisses unless its
 * serialized flag is off.
 */
using System;
using UnityEngine;

namespace Fenlera
{
	public class ChoiceAlertViewNew : AlertViewNew
	{

#pragma warning disable 649
		[Tooltip ("Should the confirm action also dismiss this alert?")]
		[SerializeField]
		private bool _dismissOnConfirm = true;
		[Tooltip("Should the cancel action also dismiss this alert?")]
		[SerializeField]
		private bool _dismissOnCancel = true;
#pragma warning restore 649

		public event Action OnConfirm;
		public event Action OnCancel;

		public override void Init (AlertViewData data)
		{
			base.Init (data);

			ChoiceAlertData choiceData = data as ChoiceAlertData;
			if (choiceData == null) {
				return;
			}

			OnConfirm += choiceData.OnConfirm;
			OnCancel += choiceData.OnCancel;
		}

		public virtual void Confirm ()
		{
			if (OnConfirm != null) {
				OnConfirm ();
			}
			if(_dismissOnConfirm) {
				// Dismiss still honours the base dismissable flag, so a non-dismissable alert
				// stays open here too.
				Dismiss();
			}
		}

		public virtual void Cancel ()
		{
			if (OnCancel != null) {
				OnCancel ();
			}
			if(_dismissOnCancel) {
				Dismiss();
			}
		}

		protected override void DoOnDestroy ()
		{
			OnConfirm = null;
			OnCancel = null;
		}
	}
}
