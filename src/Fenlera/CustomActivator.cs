/*
 * Show and hide contract that GameObjectExtensions.CustomActivate calls on an object that has one.
 */
using System;
using UnityEngine;

namespace Fenlera
{
	public abstract class CustomActivator : MonoBehaviour
	{
		public abstract void Show(float? delay, Action callback);
		public abstract void Hide(float? delay, Action callback);

		public abstract bool IsActive { get; }
	}
}
