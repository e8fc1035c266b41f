/*
 * Lets callers schedule, repeat and cancel Unity's name-based Invoke calls with a method delegate;
 * only the delegate's method name is passed on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MonoBehaviourBase : MonoBehaviour
{  
	public void Invoke(Action method, float delay)
	{
		base.Invoke(method.Method.Name, delay);
	}

	public void InvokeRepeating(Action method, float delay, float repeatRate)
	{
		base.InvokeRepeating(method.Method.Name, delay, repeatRate);
	}

	public void CancelInvoke(Action method)
	{
		base.CancelInvoke(method.Method.Name);
	}
}
