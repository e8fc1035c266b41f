// Stand-in for WingroveAudio (the audio event system): WingroveRoot. Audio is a device here: each posted event is
// printed as "[audio] EventName", so a run shows what would be heard.
using System;
using UnityEngine;

namespace WingroveAudio
{
	public partial class WingroveRoot : MonoBehaviour
	{
		static WingroveRoot s_instance;

		// The audio scene's root; if none is loaded, one is made, as audio never refuses an event.
		public static WingroveRoot Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<WingroveRoot>();
					if (s_instance == null)
					{
						s_instance = new GameObject("WingroveRoot").AddComponent<WingroveRoot>();
					}
				}
				return s_instance;
			}
		}

		void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
			}
		}

		public void PostEvent(string eventName)
		{
			if (!string.IsNullOrEmpty(eventName))
			{
				Console.WriteLine("[audio] " + eventName);
			}
		}
	}
}
