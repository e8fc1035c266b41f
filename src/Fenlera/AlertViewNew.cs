/*
 * Base alert component driven through four events: Init subscribes the data's callbacks, and Show
 * raises OnWillShow and activates the object through CustomActivate, raising OnShown when
 * activation completes. Dismiss raises OnWillHide and deactivates, then raises OnHidden and
 * destroys the object; OnDestroy runs the subclass hook and then clears all handlers.
 */
using System;
using UnityEngine;

namespace Fenlera
{
	public class AlertViewNew : MonoBehaviour
	{

#pragma warning disable 649
		[Tooltip ("Is this alert dismissable? Default: true")]
		[SerializeField]
		private bool _isDismissable = true;
#pragma warning restore 649

		public event Action OnWillShow;
		public event Action<AlertViewNew> OnShown;
		public event Action<AlertViewNew> OnWillHide;
		public event Action OnHidden;

		public virtual void Init (AlertViewData data)
		{
			OnWillShow += data.OnWillShow;
			OnShown += data.OnShown;
			OnWillHide += data.OnWillHide;
			OnHidden += data.OnHidden;
		}

		public virtual void Show ()
		{
			if (OnWillShow != null) {
				OnWillShow ();
			}

			gameObject.CustomActivate (true, callback: OnAlertShown);
		}

		private void OnAlertShown ()
		{
			if (OnShown != null) {
				OnShown (this);
			}
		}

		public virtual void Dismiss ()
		{
			// A non-dismissable alert raises nothing here and stays active.
			if (!_isDismissable) {
				return;
			}

			if (OnWillHide != null) {
				OnWillHide (this);
			}

			gameObject.CustomActivate (false, callback: OnAlertHidden);
		}

		private void OnAlertHidden ()
		{
			if (OnHidden != null) {
				OnHidden ();
			}

			Destroy (gameObject);
		}

		private void OnDestroy ()
		{
			DoOnDestroy ();

			OnWillShow = null;
			OnShown = null;
			OnWillHide = null;
			OnHidden = null;
		}

		protected virtual void DoOnDestroy ()
		{
			// subclasses can override and do stuff OnDestroy
		}
	}
}
