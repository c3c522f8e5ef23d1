/*
 * Registers this object as the game's HUD parent and shows or hides the HUD through an Animator
 * bool on the same object.
 */
using UnityEngine;

namespace Cult
{
    public class VisualObjectsControllerParent : MonoBehaviour
    {
        private Animator _hudAnimator;

        #region Properties
        /// <summary>
        /// Fetched lazily, so HideHUD and ShowHUD work even if they are called before this object's
        /// Animator is cached.
        /// </summary>
        private Animator HUDAnimator
        {
            get
            {
                if (_hudAnimator == null)
                {
                    _hudAnimator = GetComponent<Animator>();
                }
                return _hudAnimator;
            }
        }
        #endregion

        private void Awake()
        {
            // Registering in Awake makes the reference available before other objects' Start
            // methods run.
            CGC.i.uiParent = this;
        }

        internal void HideHUD()
        {
            HUDAnimator.SetBool("UI_Hide", true);
        }

        internal void ShowHUD()
        {
            HUDAnimator.SetBool("UI_Hide", false);
        }
    }
}
