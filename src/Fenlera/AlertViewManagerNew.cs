/*
 * Queues alert prefabs, spawning an inactive clone of each under one parent and showing one at a
 * time. Show adds the clone to the back of a linked-list queue and ShowFirst to the front; both
 * then try to show the head if nothing is current. The current alert's lifecycle events are
 * forwarded as the manager's events. When it reports hidden it is removed from the queue, the
 * current slot is cleared and the next head is shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fenlera;

namespace Fenlera
{
	public class AlertViewManagerNew : Singleton<AlertViewManagerNew>
	{

#pragma warning disable 649
		[Tooltip ("The transform that alerts should be docked to.")]
		[SerializeField]
		private Transform _alertViewParentTransform;
#pragma warning restore 649

		private readonly LinkedList<AlertViewNew> _alertViewQueue = new LinkedList<AlertViewNew> ();

		public event Action OnAlertWillShow;
		public event Action<AlertViewNew> OnAlertShown;
		public event Action<AlertViewNew> OnAlertWillHide;
		public event Action OnAlertHidden;

		public void ShowFirst (AlertViewNew alertToShow, AlertViewData data = null)
		{
			// The clone goes to the front but does not interrupt an alert already showing; it is
			// shown next, once the current one hides.
			_alertViewQueue.AddFirst (CreateAndSetup (alertToShow, data));
			TryShowNext ();
		}

		public void Show (AlertViewNew alertToShow, AlertViewData data = null)
		{
			_alertViewQueue.AddLast (CreateAndSetup (alertToShow, data));
			TryShowNext ();
		}

		private AlertViewNew CreateAndSetup (AlertViewNew alertToShow, AlertViewData data)
		{
			GameObject clone = SpawningHelper.InstantiateUnderWithIdentityTransforms (alertToShow.gameObject, _alertViewParentTransform);
			clone.SetActive (false);

			AlertViewNew alertView = clone.GetComponent<AlertViewNew> ();
			alertView.Init (data ?? new AlertViewData ());

			return alertView;
		}

		private void TryShowNext ()
		{
			// Only one alert at a time: the head stays in the queue while it shows and is removed
			// only in OnHidden.
			if (CurrentAlert != null || _alertViewQueue.Count <= 0) {
				return;
			}

			CurrentAlert = _alertViewQueue.First.Value;
			CurrentAlert.OnWillShow += OnWillShow;
			CurrentAlert.OnShown += OnShown;
			CurrentAlert.OnWillHide += OnWillHide;
			CurrentAlert.OnHidden += OnHidden;
			CurrentAlert.Show ();
		}

		private void OnWillShow ()
		{
			if (OnAlertWillShow != null) {
				OnAlertWillShow ();
			}
		}

		private void OnShown (AlertViewNew alertView)
		{
			if (OnAlertShown != null) {
				OnAlertShown (alertView);
			}
		}

		private void OnWillHide (AlertViewNew alertView)
		{
			if (OnAlertWillHide != null) {
				OnAlertWillHide (alertView);
			}
		}

		private void OnHidden ()
		{
			_alertViewQueue.Remove (CurrentAlert);
			// Cleared before OnAlertHidden fires, so listeners see IsShowingAlert as false and
			// TryShowNext can proceed.
			CurrentAlert = null;

			if (OnAlertHidden != null) {
				OnAlertHidden ();
			}

			TryShowNext ();
		}

		public bool IsShowingAlert {
			get {
				return CurrentAlert != null;
			}
		}

		public AlertViewNew CurrentAlert { get; private set; }

		/// <summary>
		/// Dismisses the current alert if it's non-null.
		/// </summary>
		public void DismissCurrentAlert ()
		{
			if (IsShowingAlert) {
				CurrentAlert.Dismiss ();
			}
		}
	}
}
