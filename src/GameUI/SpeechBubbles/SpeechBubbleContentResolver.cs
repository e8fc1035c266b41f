/*
 * Keeps the list of speech bubbles currently allowed by room task completion and hands out their
 * text lines in turn. On each post-load save event it rebuilds that list. A bubble is ruled out
 * once any task in its ValidWhenNotCompleted list is completed. It is added once any task in its
 * ValidWhenCompleted list is completed, either now or later through the task's OnTaskCompleted
 * event. GetSpeechBubbleText cycles through the available bubbles, while AddAvailableBubble and
 * the completion handlers change the list and both indices between calls.
 */
using System.Collections.Generic;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Rooms.Tasks;
using UnityEngine;
using Utilities.SingletonPattern;

namespace GameUI.SpeechBubbles
{
    public class SpeechBubbleContentResolver : SingletonBehaviour, IGameEventReceiver<SaveSystemEvent>
    {
        [SerializeField]
        List<SpeechBubbleItem> m_allSpeechBubbles;

        /// <summary>
        /// One entry per bubble in m_allSpeechBubbles; false once a completed ValidWhenNotCompleted
        /// task rules the bubble out.
        /// </summary>
        bool[] m_validSpeechBubbles;
        SpeechBubbleUI m_SpeechBubbleUI;

        List<SpeechBubbleItem> m_currentAvailableContent = new List<SpeechBubbleItem>();

        /// <summary>
        /// Index into m_currentAvailableContent of the bubble to show next;
        /// m_previousSpeechBubbleIndex holds the one last shown or marked, or -1 for none.
        /// </summary>
        int m_nextSpeechBubbleIndex;
        int m_previousSpeechBubbleIndex = -1;

        public bool GetSpeechBubbleText(out List<string> list)
        {
            if (m_currentAvailableContent == null || m_currentAvailableContent.Count == 0)
            {
                list = new List<string>(capacity: 0);
                return false;
            }

            // Wraps around: with 3 bubbles, calls show 0, 1 and 2, then the index reaches 3 and
            // starts again at 0.
            if (m_nextSpeechBubbleIndex < 0 || m_nextSpeechBubbleIndex >= m_currentAvailableContent.Count)
            {
                m_previousSpeechBubbleIndex = -1;
                m_nextSpeechBubbleIndex = 0;
            }

            // When the next index equals the previous one, the call returns false once and clears
            // the previous index, so the following call shows that bubble. This happens, for
            // example, right after AddAvailableBubble adds the first bubble to an empty list,
            // which sets both indices to 0.
            if (m_nextSpeechBubbleIndex != m_previousSpeechBubbleIndex)
            {
                list = new List<string>(m_currentAvailableContent[m_nextSpeechBubbleIndex].TextLines);
            }
            else
            {
                m_previousSpeechBubbleIndex = -1;
                list = new List<string>(capacity: 0);
                return false;
            }

            m_previousSpeechBubbleIndex = m_nextSpeechBubbleIndex;
            m_nextSpeechBubbleIndex++;

            return true;
        }

        protected override void OnAwake()
        {
            GameEventManager.RegisterForEvents(this);
        }

        private void AddAvailableBubble(SpeechBubbleItem bubble)
        {
            if (!m_currentAvailableContent.Contains(bubble))
            {
                m_currentAvailableContent.Add(bubble);
                // A newly added bubble becomes the next one shown, and the index that was next
                // becomes the previous one.
                m_previousSpeechBubbleIndex = m_nextSpeechBubbleIndex;
                m_nextSpeechBubbleIndex = m_currentAvailableContent.IndexOf(bubble);
            }
        }

        public void OnEventReceived(SaveSystemEvent eventData)
        {
            if (eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.PostLoad))
            {
                m_validSpeechBubbles = new bool[m_allSpeechBubbles.Count];
                m_currentAvailableContent.Clear();
                m_nextSpeechBubbleIndex = 0;
                m_previousSpeechBubbleIndex = -1;

                for (int index = 0; index < m_allSpeechBubbles.Count; ++index)
                {
                    // A C# for loop shares one variable across iterations, so each handler needs
                    // its own copy of the index.
                    int capturedIndex = index;
                    m_validSpeechBubbles[index] = true;
                    SpeechBubbleItem speechBubble = m_allSpeechBubbles[index];

                    // first check if any of the tasks listed aren't completed, these are the bubbles we want to test against
                    foreach (RoomTask rt in speechBubble.ValidWhenNotCompleted)
                    {
                        if (rt == null)
                        {
                            continue;
                        }

                        // One completed task is enough to rule the bubble out for this load.
                        if (rt.IsCompleted == true)
                        {
                            m_validSpeechBubbles[capturedIndex] = false;
                        }
                        else
                        {
                            // For a task not yet completed, completing it later removes the bubble
                            // and marks it invalid, so the ValidWhenCompleted handlers below stop
                            // adding it.
                            rt.OnTaskCompleted += () =>
                            {
                                // remove this bubble from the list if it's currently in there
                                if (m_currentAvailableContent.Contains(speechBubble))
                                {
                                    m_currentAvailableContent.Remove(speechBubble);
                                }

                                m_validSpeechBubbles[capturedIndex] = false;
                            };
                        }
                    }

                    if (!m_validSpeechBubbles[capturedIndex])
                    {
                        continue;
                    }

                    // then check if any of tasks listed are valid when they're COMPLETED. That's a completely different way of testing.
                    foreach (RoomTask rt in speechBubble.ValidWhenCompleted)
                    {
                        if (rt == null)
                        {
                            continue;
                        }

                        SpeechBubbleItem bubble = speechBubble;
                        if (rt.IsCompleted)
                        {
                            // AddAvailableBubble skips a bubble already in the list, so several
                            // completed tasks add it only once.
                            AddAvailableBubble(bubble);
                        }
                        else
                        {
                            rt.OnTaskCompleted += () =>
                            {
                                // Checked at completion time, so a bubble ruled out in the
                                // meantime by a ValidWhenNotCompleted task is not added.
                                if (m_validSpeechBubbles[capturedIndex])
                                {
                                    AddAvailableBubble(bubble);
                                }
                            };
                        }
                    }
                }
            }
        }
    }
}
