/*
 * A single screen or dialog that NavigationManager shows and hides. Push and Pop raise the
 * will-show and will-hide events at once, and the shown and hidden events when the activation
 * completes; the manager relies on OnShown and OnHidden to unlock its next transition. The public
 * flags tell the manager whether the view layers as a modal, stays in history and closes on the
 * back button.
 */
using System;
using UnityEngine;

namespace Fenlera
{
    public class ViewController : MonoBehaviour
    {
        public enum ViewFramerate
        {
            /// <summary>
            /// Values are frames per second, written straight to Application.targetFrameRate on
            /// Push, so Medium gives 30.
            /// </summary>
            Low = 15,
            Medium = 30,
            High = 60
        }

        public event Action OnWillShow;
        public event Action OnShown;
        public event Action OnWillHide;
        public event Action OnHidden;
        public event Action OnBackPressed;

        [Tooltip("Is this view a modal?")]
        public bool IsModal = false;

        [Tooltip("Should this view stay in the history stack when pushed/popped off screen?")]
        public bool ShouldKeepInHistory = true;
        
        [Tooltip("Should this view be closed if the user press the Android native Back button? default: true")]
        public bool CloseWithAndroidBackButton = true;
        
        [Tooltip("Custom targetFramerate for this View")] 
        public ViewFramerate TargetFramerate = ViewFramerate.Medium;

        //Called by NavigationManager when we are assigned to the active ViewController
        public virtual void Push(bool animated = true)
        {
            Application.targetFrameRate = (int)TargetFramerate;
            
            TriggerOnWillShow();
            
            if (animated)
            {
                // TriggerOnShown is handed to CustomActivate as its callback, so OnShown, and with
                // it the manager's unlock, waits on that call. The non-animated branch raises it
                // at once.
                gameObject.CustomActivate(true, null, TriggerOnShown);
            }
                
            else
            {
                gameObject.SetActive(true);
                TriggerOnShown();
            }
        }
        
        //Called by NavigationManager when we are unassigned from the active ViewController
        public virtual void Pop(bool animated = true)
        {
            TriggerOnWillHide();
            
            if (animated)
            {
                gameObject.CustomActivate(false, null, TriggerOnHidden);
            }
            else
            {
                gameObject.SetActive(false);
                TriggerOnHidden();
            }
        }
        
        //Called by NavigationManager when Escape key is pressed in desktop editor, or device back button is pressed in Android app
        public virtual void OnBackButtonPressed()
        {
            // Pop acts on the top of the stack rather than on this view; Update only calls this on
            // the top view, so the two match there. OnBackPressed is raised whether or not the
            // view closed.
            if (CloseWithAndroidBackButton)
                NavigationManager.Instance.Pop();
            
            if (OnBackPressed != null)
                OnBackPressed();
        }

        protected void TriggerOnWillShow()
        {
            if (OnWillShow != null)
                OnWillShow();
        }
        
        protected void TriggerOnWillHide()
        {
            if (OnWillHide != null)
                OnWillHide();
        }
        
        protected void TriggerOnShown()
        {
            if (OnShown != null)
                OnShown();
        }
        
        protected void TriggerOnHidden()
        {
            if (OnHidden != null)
                OnHidden();
        }
    }
}
