/*
 * Puts a banner on screen while hiding chosen objects and making the listed buttons
 * non-interactable, then undoes all of it; isBannerActive records which of the two calls ran last.
 * Two flags pick the animation: the Animator's Activate and Deactivate triggers, a slide object
 * that is deactivated and reactivated around a sound, or both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [System.Serializable]
    internal class BannerAnimationHandler
    {
        [SerializeField] [Tooltip("The other buttons that's need to be not interactables.")] private Button[] buttons;
        [Space(5)] [SerializeField] [Tooltip("The objects that's need to be hiden when bunner active.")] private GameObject[] gameObjects;
        [SerializeField] private GameObject charactersHolder;
        [Tooltip("If true - use Animator parameter, else - use slide Animation.")] [SerializeField] private bool useBannerAnimation = true;
        [SerializeField] private bool useBoth;
        [SerializeField] private GameObject SlideAnimation;

        [Tooltip("The Banner animator component.")] [SerializeField] internal Animator animator;

        /// <summary>
        /// Set only at the end of ActivateBanner and DeactivateBanner, and read through isActive().
        /// </summary>
        private bool isBannerActive;
        private readonly int Activate = Animator.StringToHash("Activate");
        private readonly int Deactivate = Animator.StringToHash("Deactivate");

        internal void ActivateBanner()
        {
            foreach (var gObject in gameObjects)
            {
                gObject.Hider();
            }

            foreach (var button in buttons)
            {
                if (button != null)
                {
                    button.interactable = false;
                }
            }

            animator.gameObject.Hider(Vector3.one);
            // useBannerAnimation is tested first, so useBoth has an effect only when it is false;
            // with both flags false, only the slide path runs.
            if (useBannerAnimation)
            {
                animator.SetTrigger(Activate);
            }
            else if (!useBannerAnimation && !useBoth)
            {
                // In the slide-only path the Animator is switched off rather than triggered, and
                // this class never sets enabled back to true.
                animator.enabled = false;
                // Deactivating before activating makes the slide object go through activation
                // again even if it was already active, with the slide sound played in between.
                SlideAnimation.Deactivate();
                AudioManager.instance.SlidePlane();
                SlideAnimation.Activate();
            }
            else if (useBoth)
            {
                animator.SetTrigger(Activate);
                SlideAnimation.Deactivate();
                AudioManager.instance.SlidePlane();
                SlideAnimation.Activate();
            }

            isBannerActive = true;
        }

        internal bool isActive() { return isBannerActive; }

        /// <summary>
        /// Runs in the reverse order of ActivateBanner: the exit animation starts first, then
        /// hidden objects and locked buttons are restored, and last the animator's object is passed
        /// to Hider with no scale.
        /// </summary>
        internal void DeactivateBanner()
        {
            if (useBannerAnimation)
            {
                animator.SetTrigger(Deactivate);
            }
            else if (!useBoth && !useBannerAnimation)
            {
                animator.enabled = false;
                SlideAnimation.Deactivate();
                AudioManager.instance.SlidePlane();
                SlideAnimation.Activate();
            }
            else if (useBoth)
            {
                animator.SetTrigger(Deactivate);
                SlideAnimation.Deactivate();
                AudioManager.instance.SlidePlane();
                SlideAnimation.Activate();
            }

            foreach (var gObject in gameObjects)
            {
                gObject.Hider(Vector3.one);
            }

            foreach (var button in buttons)
            {
                if (button != null)
                {
                    button.interactable = true;
                }
            }

            animator.gameObject.Hider();
            isBannerActive = false;
        }
    }
}
