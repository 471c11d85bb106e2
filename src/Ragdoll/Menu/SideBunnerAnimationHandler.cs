/*
 * A serializable helper, embedded in another component, that shows or hides a side banner by
 * firing animator triggers. While the banner is active, a set of other buttons is made
 * non-interactable. ActivateBanner and DeactivateBanner mirror each other: one fires Activate and
 * disables every listed button, the other fires Deactivate and enables them again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [Serializable]
    class SideBunnerAnimationHandler
    {
        #region Serializable variables
        [Tooltip("The other buttons that's need to be not interactables.")]
        [SerializeField]
        Button[] buttons;
        [SerializeField]
        GameObject charactersHolder;
        [SerializeField, Tooltip("The side banner animator component.")]
        Animator animator;
        #endregion

        #region Variables
        /// <summary>
        /// Trigger names are hashed once per instance, so each SetTrigger call passes an int
        /// instead of a string.
        /// </summary>
        int Activate = Animator.StringToHash("Activate");
        int Deactivate = Animator.StringToHash("Deactivate");
        #endregion

        #region Methods
        internal void ActivateBanner()
        {
            animator.SetTrigger(Activate);
            foreach(Button button in buttons)
            {
                button.interactable = false;
            }
        }

        internal void DeactivateBanner()
        {
            animator.SetTrigger(Deactivate);

            foreach(Button button in buttons)
            {
                button.interactable = true;
            }
        }
        #endregion
    }
}
