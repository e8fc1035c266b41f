/*
 * Base class for UI screens with optional intro and outro animations. Start plays the intro clip
 * and Destroy plays the outro clip. While a clip plays, the screen holds a lock on the
 * UICoordinator, which it releases in the completion callback. Subclasses override the virtual
 * properties to change how the screen is handled.
 */
namespace GameUI
{
    using Main;
    using Utilities.SingletonPattern;
    using UnityEngine;

    public class UIScreen : MonoBehaviour
    {
        /// <summary>
        /// Assigned only in Start; if Destroy runs before Start it is still null, so no outro plays
        /// and the object is destroyed at once.
        /// </summary>
        private Animation m_animation;

        [SerializeField]
        private string m_overrideInAnim;
        [SerializeField]
        private string m_overrideOutAnim;


        public virtual bool BlockWorldInteractions
        {
            get
            {
                return true;
            }
        }

        public virtual RenderMode RenderIn
        {
            get
            {
                return RenderMode.ScreenSpaceCamera;
            }
        }

        public virtual bool KeepAlive
        {
            get { return false; }
        }

        void Start()
        {
            m_animation = GetComponent<Animation>();
            AnimationClip animClip = null;
            // The named override clip wins; "PopUp_IN" is used only when the override is empty or
            // missing from the Animation component.
            if (!PlayAnim(m_overrideInAnim, out animClip))
            {
                PlayAnim("PopUp_IN", out animClip);
            }   
        }

        /// <summary>
        /// Returns false, without taking a lock, when there is no Animation component, it has no
        /// clips, the name is empty, or no clip has that name.
        /// </summary>
        bool PlayAnim(string clip, out AnimationClip animClip, bool shouldDestroy = false)
        {
            animClip = null;
            if (m_animation != null && m_animation.GetClipCount() > 0 && !string.IsNullOrEmpty(clip))
            {
                animClip = m_animation.GetClip(clip);
                if (animClip != null)
                {
                    // The lock is taken before playback and released only in the completion
                    // callback, so the UICoordinator stays locked for the whole clip.
                    SingletonManager.Get<UICoordinator>().RequestLock(this);
                    CoroutineRunner.Run(m_animation.Play(animClip.name, Time.timeScale >= 1.0f, () =>
                    {
                        SingletonManager.Get<UICoordinator>().ReleaseLock(this);
                    }, shouldDestroy));
                    return true;
                }
            }
            return false;
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            AnimationClip animClip = null;
            // Passing shouldDestroy true hands removal of the object to the Play call.
            bool isPlaying = PlayAnim(m_overrideOutAnim, out animClip, true);
            if(!isPlaying)
            {
                isPlaying = PlayAnim("PopUp_OUT", out animClip, true);
            }
            // If no outro clip was found, nothing would remove the object, so it is destroyed
            // directly here.
            if (!isPlaying)
            {
                GameObject.Destroy(this.gameObject);
            }
            
        }

    }
}
