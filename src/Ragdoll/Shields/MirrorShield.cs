/*
 * Deflects projectiles while attached to a parent. Any solid collider from another layer that
 * carries a CollisionEffectsController and enters the trigger is pushed straight away from the
 * shield, with no damage. ActivateShield stores the push force and starts the physics-step
 * countdown that ends in the fade-out, the caller's callback, and the shield detaching and
 * switching itself off.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Shields
{
    internal class MirrorShield : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem mainShield;
        [SerializeField]
        private ParticleSystem attackEffect;
        [SerializeField]
        private ParticleSystem hitEffect;
        [SerializeField]
        private ParticleSystem endEffect;

        private LayerMask mask;
        private GameObject parent;
        private float force;
        private Coroutine end;
        private void OnEnable()
        {
            mask = new LayerMask();
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
                // Only the parent's layer bit is set, so objects on the wearer's layer are
                // ignored.
                mask.value |= 1 << parent.layer;
                gameObject.transform.localRotation = Quaternion.identity;
                endEffect.gameObject.SetActive(false);
                end = null;
            }
            else
            {
                parent = null;
                gameObject.SetActive(false);
            }
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            end = null;
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            var otherLayer = 1 << other.gameObject.layer;
            // Passes when the other layer is not the parent's, and the collider is solid, has a
            // parent transform and a rigidbody, and has a CollisionEffectsController on its own
            // object.
            if (mask.value != (mask | otherLayer) && !other.isTrigger && other.transform.parent != null && other.attachedRigidbody != null && other.gameObject.GetComponent<CollisionEffectsController>() != null)
            {
                Attack(other);
            }
        }
        private void Attack(Collider2D target)
        {
            if (target != null)
            {
                // Pushes along the unit vector from the shield centre to the target, scaled by
                // force, then plays the effect.
                target.attachedRigidbody.AddForce(Direction(target) * force);
                attackEffect.Play();
            }
        }
        private Vector3 Heading(Collider2D other) => other.transform.position - transform.position;
        private float Distance(Vector3 heading) => heading.magnitude;
        private Vector3 Direction(Collider2D other) => Heading(other) / Distance(Heading(other));
        private Quaternion RotationToTarget(Collider2D other) => Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        internal void PlayHit()
        {
            hitEffect.Play();
        }
        internal void PlayEnd()
        {
            if (end == null)
            {
                end = StartCoroutine(End());
            }
        }
        /// <summary>
        /// Stops the countdown and any fade-out without playing effects, then runs the callback.
        /// </summary>
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            mainShield.gameObject.SetActive(true);
            callback();
        }
        internal void ActivateShield(float workTime, System.Action endCallback, float _force)
        {
            force = _force;
            StartCoroutine(Work(workTime, endCallback));
        }
        private IEnumerator Work(float workTime, System.Action endCallback)
        {
            float t = workTime;
            while (t >= 0)
            {
                // The countdown runs in fixed steps; the callback fires on the first step that
                // takes t to zero or below.
                yield return new WaitForFixedUpdate();
                t -= Time.fixedDeltaTime;
                if (t <= 0)
                {
                    PlayEnd();
                    endCallback();
                    yield break;
                }
            }
        }
        private IEnumerator End()
        {
            // The main effect is hidden while the end effect plays for its duration; both are
            // reset before the shield unparents and switches off.
            mainShield.gameObject.SetActive(false);
            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainShield.gameObject.SetActive(true);
            endEffect.gameObject.SetActive(false);
            transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
