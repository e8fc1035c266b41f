/*
 * Guides the player to a single click. Once the linked object resolves, it fires DisableInput,
 * turns off map-camera clicks, puts a pointer prefab on a UI button or a clickable world object,
 * and waits. Each helper moves its target to the "Tutorial" layer and registers a one-shot
 * listener that clears the waiting flag; CompleteInstant can end the wait through m_skip instead.
 * Afterwards the pointer is destroyed and input and camera clicks are turned back on.
 */
using UnityEngine;
using System.Collections;
using Main.CustomEvents;
using Utilities.RuntimeLinking;
using GameUI.GameHub;
using Fenlera;
using System;
using UnityEngine.EventSystems;
using Currencies;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using UnityEngine.Events;
using Levels;
using UnityEngine.UI;
using UnityEngine.Playables;
using Main.Rooms;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "HandHoldAction",menuName="TaskActions/HandHoldAction")]
	public class HandHoldAction : TaskAction {

		public enum eHandHoldType {
			ClickButton,
			ClickWorldObject
		};

		[SerializeField]
		private GameObject m_handHoldPrefab;
		[SerializeField]
		private float m_handHoldAngle;
		[SerializeField]
		private RuntimeLink m_focusOn;
		[SerializeField]
		private eHandHoldType m_focusType;
		[SerializeField]
		private string m_focusOnHierarchy;
		[NonSerialized]
		private bool m_skip;

		protected override IEnumerator RunActionInternal()
		{

			while (!m_focusOn.IsResolved) {
				yield return null;
			}
			
			GameEventManager.FireEvent(new UIEvent(UIEvent.UIEventType.DisableInput));
			MapCamera.Instance.DisableClicks();
			bool isWaiting = true;
			RectTransform handholdObject = null;
			switch(m_focusType) {
				case eHandHoldType.ClickButton:
					handholdObject = WaitForClickButton (()=>{
						isWaiting = false;
					});
					break;
				case eHandHoldType.ClickWorldObject:
					handholdObject = WaitForClickItem (()=>{
						isWaiting = false;
					});
					break;
			}
			// The flag is read only after the yield, so at least one frame passes before the wait
			// can end; either the click callback or m_skip ends it.
			while (true) {
				yield return null;
				if(!isWaiting || m_skip)
					break;
			}

			// m_skip lives on the shared asset, so it is cleared here so that the next run of this
			// action does not end at once.
			m_skip = false;
			// handholdObject is null when no active EventTrigger was found; then no listener
			// exists and only a skip ends the wait above.
			if (handholdObject != null) {
				GameObject.Destroy (handholdObject.gameObject);
			}
			MapCamera.Instance.EnableClicks();
			GameEventManager.FireEvent(new UIEvent(UIEvent.UIEventType.EnableInput));

		}

		public override void CompleteInstant ()
		{
			m_skip = true;
		}

		/// <summary>
		/// Only the first EventTrigger under the linked object that is active in the hierarchy is
		/// used. The pointer is parented to the first Canvas found in the scene and anchored at the
		/// object's on-screen spot; with no such trigger it returns null.
		/// </summary>
		private RectTransform WaitForClickItem(UnityAction callBack)
		{
			EventTrigger[] allCollidersUnderGo = m_focusOn.Get ().GetComponentsInChildren<EventTrigger>();
			foreach (var item in allCollidersUnderGo) {
				if(item.gameObject.activeInHierarchy){
					Canvas canvas = GameObject.FindObjectOfType<Canvas>();
					RectTransform handholdObject = ShowPrefab (canvas.transform,new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f));
					int previousLayer = item.gameObject.layer;

					EventTrigger.Entry entry = new EventTrigger.Entry ();
					entry.eventID = EventTriggerType.PointerUp;
					EventTrigger trigger = item;
					// The PointerUp entry removes itself and restores the saved layer before
					// signalling, so the trigger keeps no leftover entry.
					entry.callback.AddListener ((evData)=>{
						trigger.triggers.Remove (entry);
						trigger.gameObject.layer = previousLayer;
						callBack.Invoke();
					});
					item.triggers.Add (entry);
							
					// Needs a MeshRenderer on the same object. Its bounds centre becomes a
					// viewport point from 0 to 1 per axis, so an object in the middle of the
					// screen anchors the pointer at (0.5, 0.5).
					Vector2 worldPos = GetViewportPosition(item.gameObject.GetComponent<MeshRenderer>().bounds.center);
					handholdObject.anchorMin = worldPos;
					handholdObject.anchorMax = worldPos;
					item.gameObject.layer = LayerMask.NameToLayer("Tutorial");
					return handholdObject;	
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up the Button under the child at the Transform.Find path m_focusOnHierarchy, gives
		/// it its own CanvasGroup with ignoreParentGroups so parent groups do not apply to it, and
		/// pins the pointer to the button's top centre with zero offset.
		/// </summary>
		private RectTransform WaitForClickButton(UnityAction callBack)
		{
			var btn = GetComponentWithGameObjectName<Button>(m_focusOn.Get (),m_focusOnHierarchy);
			btn.gameObject.layer = LayerMask.NameToLayer("Tutorial");
			var cGroup = btn.gameObject.AddComponent<CanvasGroup>();
			cGroup.ignoreParentGroups = true;
			RectTransform buttonTransform = btn.GetComponent<RectTransform> ();
			RectTransform handholdObject = ShowPrefab (buttonTransform,new Vector2(0.5f,1),new Vector2(0.5f,1));
			handholdObject.anchoredPosition = Vector2.zero;
			UnityAction onClick = null;
			// onClick is declared before it is assigned so the lambda can remove itself; it also
			// removes the CanvasGroup added above.
			onClick = ()=>{
				btn.onClick.RemoveListener (onClick);
				GameObject.Destroy(cGroup);
				callBack();
			};
			btn.onClick.AddListener (onClick);
			return handholdObject;
		}

		private Vector2 GetViewportPosition(Vector3 worldPosition){
			return MapCamera.Instance.Camera.WorldToViewportPoint(worldPosition);
		}

		/// <summary>
		/// Pivot is top centre and both anchors meet at one point; the added Canvas with
		/// overrideSorting at order 1 draws the pointer above content at order 0.
		/// </summary>
		private RectTransform ShowPrefab(Transform parent,Vector2 anchorMax,Vector2 anchorMin){
			var gObject = GameObject.Instantiate(m_handHoldPrefab,parent,false);		
			var rectTransform = gObject.GetComponent<RectTransform>();
			rectTransform.pivot = new Vector2(0.5f,1f);
			rectTransform.SetParent(parent);
			rectTransform.anchorMax = anchorMax;
			rectTransform.anchorMin = rectTransform.anchorMax;
			var canvas = rectTransform.gameObject.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingOrder = 1;
			var image = rectTransform.GetComponentInChildren<Image>();
			if (image != null) {
				image.GetComponent<RectTransform> ().Rotate (Vector3.forward,m_handHoldAngle);
			}
			return rectTransform;
		}

		private T GetComponentWithGameObjectName<T>(GameObject go,string path) where T : Component{
			var obj = go.transform.Find (path);
			if (obj != null) {
				return obj.GetComponentInChildren<T> ();
			}
			return null;
		}
	}
}
