/*
 * Runs a timed shield attached to a parent. ActivateShield counts down in physics steps, then
 * plays a fade-out, calls the caller's callback, and detaches and disables the shield. PlayHit and
 * PlayEnd are called from outside, and ShieldAbort stops everything without the fade.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Shields
{
    internal class BasicShield : MonoBehaviour
    {
        private GameObject parent;

        [SerializeField]
        private GameObject mainEffect;
        [SerializeField]
        private ParticleSystem hitEffect;
        [SerializeField]
        private ParticleSystem endEffect;
        [SerializeField]
        private ParticleSystem glowMain;
        private Coroutine end;

        private void OnEnable()
        {
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
                gameObject.transform.localRotation = Quaternion.identity;
                end = null;
                endEffect.gameObject.SetActive(false);
            }
            else
            {
                parent = null;
                // A shield enabled without a parent switches itself off at once.
                gameObject.SetActive(false);
            }
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            end = null;
        }
        internal void PlayHit()
        {
            hitEffect.Play();
        }
        internal void PlayEnd()
        {
            // The end field stops the fade-out from starting twice; it is cleared on enable,
            // disable and abort.
            if (end == null)
            {
                end = StartCoroutine(End());
            }
        }
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            mainEffect.gameObject.SetActive(true);
            hitEffect.gameObject.SetActive(true);
            callback();
        }
        internal void ActivateShield(float workTime, System.Action endCallback)
        {
            StartCoroutine(Work(workTime, endCallback));
        }
        private IEnumerator Work(float workTime, System.Action endCallback)
        {
            float t = workTime;
            while (t >= 0)
            {
                // Example: workTime 0.05 with fixedDeltaTime 0.02 leaves 0.03, 0.01, then -0.01,
                // so the end fires on the third physics step.
                yield return new WaitForFixedUpdate();
                t -= Time.fixedDeltaTime;
                if (t <= 0)
                {
                    PlayEnd();
                    // The callback runs while the fade-out is still playing, before the shield is
                    // disabled.
                    endCallback();
                    yield break;
                }
            }
        }
        private IEnumerator End()
        {
            hitEffect.gameObject.SetActive(false);
            mainEffect.gameObject.SetActive(false);

            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            // The children are shown again before deactivation so the next activation starts
            // visible.
            mainEffect.gameObject.SetActive(true);
            hitEffect.gameObject.SetActive(true);

            transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
