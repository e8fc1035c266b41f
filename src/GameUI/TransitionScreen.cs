/*
 * Full-screen transition overlay driven by coroutines. TransitionIn and TransitionOut toggle
 * m_isIn and do nothing when the overlay is already in the requested state. PlayFull plays only
 * the in clip and then hides the overlay, without touching m_isIn.
 */
using UnityEngine;
using System.Collections;
using System;
using Main;

namespace GameUI
{
    public class TransitionScreen : MonoBehaviour
    {
        [SerializeField]
        private AnimationClip m_inClip;
        [SerializeField]
        private AnimationClip m_outClip;
        [SerializeField]
        private Animation m_animationComponent;

        bool m_isIn;

        public IEnumerator PlayFull()
        {
            this.gameObject.SetActive(true);
            // Run on CoroutineRunner rather than on this object, so StopAllCoroutines here cannot
            // cut it short.
            yield return CoroutineRunner.Run(PlayAnim(m_inClip));
            this.gameObject.SetActive(false);
        }

        public IEnumerator TransitionIn()
        {
            if (!m_isIn)
            {
                this.gameObject.SetActive(true);
                m_isIn = true;
                // Stops any in-progress PlayAnim started on this behaviour, such as an earlier
                // TransitionOut, before the new clip starts.
                StopAllCoroutines();
                yield return StartCoroutine(PlayAnim(m_inClip));
                yield break;
            }
        }

        public IEnumerator TransitionOut(float delay = 0)
        {
            if (m_isIn)
            {
                m_isIn = false;
                StopAllCoroutines();
                yield return StartCoroutine(PlayAnim(m_outClip, delay));
                this.gameObject.SetActive(false);
                yield break;
            }

        }

        /// <summary>
        /// Waits for the delay, plays the clip, then polls every frame until the completion
        /// callback passed to Play sets finishedPlaying.
        /// </summary>
        IEnumerator PlayAnim(AnimationClip clip, float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            m_animationComponent.clip = clip;
            bool finishedPlaying = false;
            Action finished = () => { finishedPlaying = true; };
            yield return m_animationComponent.Play(clip.name, Time.timeScale >= 1.0f, finished);
            while (!finishedPlaying)
                yield return null;
        }

        void Update()
        {
            // Kept as the last sibling every frame, so it draws over the other UI under the same
            // parent.
            transform.SetAsLastSibling();
        }
        
    }
}
