/*
 * Slides a group of UI elements between a standing anchored position and an off-screen one.
 * MoveInSide and MoveOutSide each stop any running slide and start a coroutine. Every frame, that
 * coroutine steps each element toward its target until all of them sit on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MenuAnimations
{
    internal class SlideAnimation : MonoBehaviour
    {
        [SerializeField] [Range(0, 100)] internal float speed;
        [SerializeField] internal List<AnimatedRectTransform> animatedObjects = new List<AnimatedRectTransform>();

        internal void MoveInSide()
        {
            // Stopping first means an in slide and an out slide never run together and pull the
            // same elements in opposite directions.
            StopAllCoroutines();
            StartCoroutine(AnimationInSide());
        }
        internal void MoveOutSide()
        {
            StopAllCoroutines();
            StartCoroutine(AnimationOutSide());
        }
        private IEnumerator AnimationInSide()
        {
            while (!IsAllOnPlaceInSide())
            {
                foreach (var a in animatedObjects) a.MoveToStandingPosition(speed);
                yield return null;
            }
        }
        private IEnumerator AnimationOutSide()
        {
            while (!IsAllOnPlaceOutSide())
            {
                foreach (var a in animatedObjects) a.MoveToOutSide(speed);
                yield return null;
            }
        }
        private bool IsAllOnPlaceInSide()
        {
            // TrueForAll on an empty list returns true, so with no elements the slide ends at
            // once.
            if (animatedObjects.TrueForAll(a => a.rectTransform.anchoredPosition == a.standingPosition))
                return true;
            return false;
        }
        private bool IsAllOnPlaceOutSide()
        {
            if (animatedObjects.TrueForAll(a => a.rectTransform.anchoredPosition == a.outSidePosition))
                return true;
            return false;
        }
    }
    [System.Serializable]
    internal class AnimatedRectTransform
    {
        [SerializeField] internal RectTransform rectTransform;
        [SerializeField] internal Vector2 standingPosition;
        [SerializeField] internal Vector2 outSidePosition;

        /// <summary>
        /// MoveTowards moves at most speed units per second and never overshoots, so each element
        /// lands exactly on its target. At speed 100 and 60 frames per second, each step is about
        /// 1.67 units.
        /// </summary>
        internal void MoveToOutSide(float speed) => this.rectTransform.anchoredPosition =
            Vector2.MoveTowards(this.rectTransform.anchoredPosition, outSidePosition, Time.deltaTime * speed);

        internal void MoveToStandingPosition(float speed) => this.rectTransform.anchoredPosition =
            Vector2.MoveTowards(this.rectTransform.anchoredPosition, standingPosition, Time.deltaTime * speed);
    }
}
