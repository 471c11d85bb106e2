/*
 * Helpers for menu animation and GameObject handling. SideButtonsAnimatorHandler slides one side
 * button between its start x and a hidden x further left. The Extensions class toggles activation,
 * schedules delayed scale changes through a coroutine, and reports whether an Animator state has
 * finished. ButtonAnimationHandler fires a cached "Press" trigger.
 */
using System;
using System.Collections;
using UnityEngine;
using static UnityEngine.UI.Extensions.Managers.LevelManager;
using Random = UnityEngine.Random;

namespace Ragdoll.Menu
{
    /// <summary>
    /// SetSettings must run before SlideIn or SlideOut; until then startButX and hideAnimTime are
    /// still 0.
    /// </summary>
    [Serializable] internal class SideButtonsAnimatorHandler
    {
        [SerializeField]
        [Tooltip("The side button animator component.")]
        private SLayout sButton;

        private float startButX;
        private float widthOffset;
        private float hideAnimTime;

        public SideButtonsAnimatorHandler()
        {
            AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::.ctor");
        }

        internal void SetSettings(float offset, float time)
        {

            AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::SetSettings");
            // The x position is captured at call time, so call this while the button sits at its
            // shown position; SlideIn returns it there.
            startButX =sButton.position.x;
            widthOffset = offset;
            hideAnimTime = time;
        }

        internal void SlideIn()
        {

            AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::SlideIn");
            // A running animation is cancelled first, so a slide requested mid-animation replaces
            // the running one.
            if (sButton.isAnimating)
            {
                sButton.CancelAnimations();
            }
            sButton.Animate(hideAnimTime, () => 
            {

                AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::'<SlideIn>b__5_0'");
                sButton.position = new Vector2(startButX, sButton.position.y); 
            }, null); 
        }

        internal void SlideOut()
        {

            AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::SlideOut");
            if (sButton.isAnimating)
            {
                sButton.CancelAnimations();
            }
            // The hidden x is the start x minus the button width minus the offset, e.g. start 100,
            // width 80, offset 20 gives x = 0.
            sButton.Animate(hideAnimTime, () => 
            { 

                AndroidModel.AdInjectLog("xxz   SideButtonsAnimatorHandler::'<SlideOut>b__6_0'");
                sButton.position = new Vector2(startButX - sButton.width - widthOffset, sButton.position.y); 
            }, null);
        }
    }

    internal static class Extensions
    {
        internal static void Activate(this GameObject gameObject)
        {
            // The check uses activeInHierarchy, so an object that is self-active under an inactive
            // parent still gets SetActive(true). Deactivate skips such an object because it counts
            // as inactive.
            if(gameObject != null && !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
        }
        internal static void Deactivate(this GameObject gameObject)
        {
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
        }

        internal static void Hider(this GameObject go, Vector3 scaleParametr, float wait)
        { 
            // The lambda ignores its argument and applies the captured scaleParametr.
            Action<Vector3> setScale = new Action<Vector3>(vector=> { 
                Activation(go, scaleParametr); });

            if(setScale != null)
            {
                // A static class cannot run coroutines, so a NullComponent is added to go to host
                // one; every call adds another component.
                go.AddComponent<NullComponent>().StartCoroutine(InvokeAfter(setScale, scaleParametr, wait));
            }
        }
        /// <summary>
        /// With no arguments, the object is scaled to zero after a zero-second wait.
        /// </summary>
        internal static void Hider(this GameObject go)
        {
            go.Hider(Vector3.zero);
        }
        internal static void Hider(this GameObject go, Vector3 scaleParametr)
        {
            go.Hider(scaleParametr, 0f);
        }
        internal static void Activation(this GameObject go, Vector3 scaleParametr)
        {
            go.transform.localScale = scaleParametr;
        }
        internal static IEnumerator InvokeAfter(Action<Vector3> currentAction, Vector3 vector, float time)
        {
            yield return new WaitForSeconds(time);
            currentAction(vector);
            yield return null;
        }
        internal static IEnumerator InvokeAfter(Action currentAction, float time)
        {
            yield return new WaitForSeconds(time);
            currentAction();
            yield return null;
        }
        /// <summary>
        /// normalizedTime counts completed loops in its integer part. With the default 1, a state
        /// at 0.4 reports playing, and one at 1.2 reports not playing.
        /// </summary>
        internal static bool IsAnimationPlaying(this Animator animator,  int layerIndex = 0, float ComparisonValue = 1)
        {
            return animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime < ComparisonValue;
        }
    }

    [Serializable] internal class ButtonAnimationHandler
    {
        [SerializeField]
        [Tooltip("The button animator component.")]
        internal Animator animator;

        /// <summary>
        /// The trigger name is hashed once per instance, so each press avoids a string lookup.
        /// </summary>
        private int PressAnimation = Animator.StringToHash("Press");

        internal void PressButtonAnimation()
        {
            animator.SetTrigger(PressAnimation);
        }

    }
}
