/*
 * Spins a UI wheel without stopping from Start onward. A coroutine rotates the wheel's
 * RectTransform around Z by a fixed step each frame, in the direction set by isPositiveRotation.
 * SpineWheel keeps the coroutine handle so that AbortSpine can stop it.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Roulette
{
    class RouletteWheel : MonoBehaviour
    {
        #region Variables
        [SerializeField]
        bool isPositiveRotation = true;
        [SerializeField]
        RectTransform wheel;
        [SerializeField]
        float speed;
        #endregion

        #region Class variables
        Coroutine coroutine;
        #endregion

        #region Unity events
        private void Start()
        {
            SpineWheel();
        }
        #endregion

        #region Methods
        internal void SpineWheel()
        {
            coroutine = StartCoroutine(WheelAnimation());
        }

        internal void AbortSpine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }
        #endregion

        #region Coroutine
        IEnumerator WheelAnimation()
        {
            while (true)
            {
                if (isPositiveRotation)
                {
                    wheel.Rotate(new Vector3(0, 0, speed));
                }
                else
                {
                    wheel.Rotate(new Vector3(0, 0, -speed));
                }
                // Yielding null resumes the loop on the next frame, so the rotation is spread over
                // frames instead of blocking.
                yield return null;
            }
        }
        #endregion
    }
}
