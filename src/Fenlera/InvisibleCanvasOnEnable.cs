/*
 * Each time it is enabled, hides the sibling CanvasGroup and stops it from taking input or
 * blocking raycasts.
 */
using UnityEngine;

namespace Fenlera
{
	public class InvisibleCanvasOnEnable : MonoBehaviour
	{
		private CanvasGroup _canvasGroup;

		private void Awake ()
		{
			_canvasGroup = GetComponent<CanvasGroup> ();
		}

		private void OnEnable ()
		{
			_canvasGroup.alpha = 0;
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;
		}
	}
}
