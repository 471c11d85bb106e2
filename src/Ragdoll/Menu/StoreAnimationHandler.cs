/*
 * Slides the menu holder away and brings in the store panel through Animator triggers, locking the
 * listed buttons while the store is open and unlocking them when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [System.Serializable]
    internal class StoreAnimationHandler
    {
        [SerializeField] private Animator holder;
        [SerializeField] private Button[] buttons;
        [SerializeField] private Animator storeHolder;
        private readonly int goAway = Animator.StringToHash("GoAway");
        private readonly int goBack = Animator.StringToHash("GoBack");
        private readonly int activate = Animator.StringToHash("Activate");
        private readonly int deactivate = Animator.StringToHash("Deactivate");
        /// <summary>
        /// Set before the triggers fire in both methods; buttons left null in the inspector are
        /// skipped.
        /// </summary>
        internal bool isActive;

        internal void ActivateStore()
        {
            isActive = true;
            foreach (var button in buttons)
            {
                if (button != null)
                {
                    button.interactable = false;
                }
            }
            
            // The holder and the store get opposite triggers together: GoAway with Activate here,
            // GoBack with Deactivate on close.
            holder.SetTrigger(goAway);
            storeHolder.SetTrigger(activate);
        }

        internal void DeactivateStore()
        {
            isActive = false;
            foreach (var button in buttons)
            {
                if (button != null)
                {                  
                    button.interactable = true;
                }
            }
            
            holder.SetTrigger(goBack);
            storeHolder.SetTrigger(deactivate);
        }
    }
}
