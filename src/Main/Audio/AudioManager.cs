/*
 * Switches music by posting named Wingrove events when level events arrive. It starts map music on
 * Start, after registering for events.
 */
using UnityEngine;
using Utilities.SingletonPattern;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using WingroveAudio;

namespace Main.Audio
{
    public class AudioManager : SingletonBehaviour, IGameEventReceiver<LevelEvent>
    {

        public void OnEventReceived(LevelEvent eventData)
        { 
            // Only the first matching event type acts. A level start swaps map music for level
            // music.
            if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelStarted))
            {
                WingroveRoot.Instance.PostEvent("MapMusic_Stop");
                WingroveRoot.Instance.PostEvent("LevelMusic_Start");
            }
            else
                if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelEnded))
            {
                // Level end also stops the LastHurrah track, since that can replace level music
                // late in a level.
                WingroveRoot.Instance.PostEvent("MapMusic_Start");
                WingroveRoot.Instance.PostEvent("LevelMusic_Stop");
                WingroveRoot.Instance.PostEvent("LastHurrah_Stop");
            }
            else
                if (eventData.IsEventType(LevelEvent.eLevelEvent.LastHurrah))
            {
                // Switches level music to the LastHurrah track.
                WingroveRoot.Instance.PostEvent("LevelMusic_Stop");
                WingroveRoot.Instance.PostEvent("LastHurrah_Start");
            }
        }

           

        private void Start()
        {            
            GameEventManager.RegisterForEvents(this);
            WingroveRoot.Instance.PostEvent("MapMusic_Start");
        }

        
    }
}
