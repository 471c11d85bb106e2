/*
 * Shocks bodies from other layers that enter its trigger while it is attached. The hit body is
 * pushed away from the shield, and its Health takes damage, directly offline or through a
 * TakeDamageNetwork RPC online. Force and damage come from ActivateShield, which also starts the
 * countdown, fade-out and detach cycle the other shields use.
 */
using FunctionsShort;
using System.Collections;
using UnityEngine;

namespace Ragdoll.Shields
{
    internal class LightningShield : MonoBehaviour
    {
        [SerializeField]
        private GameObject mainShield;
        [SerializeField]
        private GameObject attackOffsetHolder;
        [SerializeField]
        private ParticleSystem attackEffect;
        [SerializeField]
        private ParticleSystem endEffect;
        [SerializeField]
        private ParticleSystem hitEffect;

        private float force;
        private float damage;
        private LayerMask mask;
        private GameObject parent;
        private Coroutine end;
        private void OnEnable()
        {
            mask = new LayerMask();
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
                // The mask holds only the parent's layer bit, so the wearer's own parts are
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
            // Example: with the parent on layer 8 the mask is 256. A layer 9 collider gives 768,
            // which differs, so it is attacked; a layer 8 collider gives 256 and is skipped. Only
            // solid colliders with a parent transform and a rigidbody pass.
            if (mask.value != (mask | otherLayer) && !other.isTrigger && other.transform.parent != null && other.attachedRigidbody != null)
            {
                var target = other.gameObject.GetComponentInParent<HealthSystem.Health>();
                Attack(target, other);
            }
        }
        private void Attack(HealthSystem.Health target, Collider2D other)
        {
            if (target != null)
            {
                // Turns the effect holder toward the target before playing, so the bolt points at
                // it.
                attackOffsetHolder.transform.localRotation = RotationToTarget(other);
                attackEffect.Play();
                // Adds the unit direction from the shield centre to the hit collider, times force,
                // using the default force mode.
                other.attachedRigidbody.AddForce(Direction(other) * force);
                if (!Photon.Pun.PhotonNetwork.IsConnected)
                    target.TakeDamage(damage, null, force);
                else
                {

                    var network = target.ThisPhotonView();
                    int i;
                    // The RPC carries the index of the hit rigidbody in the target's BodyRB array;
                    // it is -1 when the array is empty or the body is not in it.
                    if (target.BodyRB().Length > 0)
                        i = System.Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>());
                    else
                        i = -1;
                    network.RPC("TakeDamageNetwork", Photon.Pun.RpcTarget.All, damage, null, null, force, i);
                }
            }
        }
        private Vector3 Heading(Collider2D other) => other.transform.position - transform.position;
        private float Distance(Vector3 heading) => heading.magnitude;
        /// <summary>
        /// Dividing the heading by its own length gives a unit vector.
        /// </summary>
        private Vector3 Direction(Collider2D other) => Heading(other) / Distance(Heading(other));
        /// <summary>
        /// Takes the heading's angle in degrees from atan2 and applies it about the z axis.
        /// </summary>
        private Quaternion RotationToTarget(Collider2D other) => Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            mainShield.SetActive(true);
            callback();
        }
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
        internal void ActivateShield(float workTime, System.Action endCallback, float _force, float _damage)
        {
            // Force and damage must be set here before any trigger contact uses them.
            force = _force;
            damage = _damage;
            StartCoroutine(Work(workTime, endCallback));
        }
        private IEnumerator Work(float workTime, System.Action endCallback)
        {
            float t = workTime;
            while (t >= 0)
            {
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
            mainShield.SetActive(false);
            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainShield.SetActive(true);
            endEffect.gameObject.SetActive(false);
            transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
