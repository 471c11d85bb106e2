/*
 * Damages bodies that touch its trigger while it is attached, without pushing them. A valid
 * contact plays a hit effect turned toward the target and deals damage with zero force, directly
 * offline or through a TakeDamageNetwork RPC online. ActivateShield stores the damage and starts
 * the same countdown, fade-out and detach cycle as the other shields.
 */
using FunctionsShort;
using System.Collections;
using UnityEngine;

namespace Ragdoll.Shields
{
    internal class SpinesShield : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem mainShield;
        [SerializeField]
        private ParticleSystem hitEffect;
        [SerializeField]
        private ParticleSystem hitCharEffect;
        [SerializeField]
        private ParticleSystem endEffect;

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
                // Holds only the parent's layer bit so the wearer's own colliders are skipped.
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
            // Unlike the lightning shield, this accepts only colliders whose transform has no
            // parent, besides the other-layer, solid and rigidbody checks; Health is then looked
            // up from that object upward.
            if (mask.value != (mask | otherLayer) && !other.isTrigger && other.transform.parent == null && other.attachedRigidbody != null)
            {
                var target = other.gameObject.GetComponentInParent<HealthSystem.Health>();
                Attack(target, other);
            }
        }
        private void Attack(HealthSystem.Health target, Collider2D other)
        {
            if (target != null)
            {
                // The character hit effect plays before damage is dealt, even when the damage call
                // goes over the network.
                PlayCharHit(other);
                if (!Photon.Pun.PhotonNetwork.IsConnected)
                    target.TakeDamage(damage, null, 0f);
                else
                {

                    var network = target.ThisPhotonView();
                    int i;
                    // Sends the hit body's index in BodyRB, or -1 when the array is empty or the
                    // body is not in it.
                    if (target.BodyRB().Length > 0)
                        i = System.Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>());
                    else
                        i = -1;
                    // Force is sent as 0, so the spikes deal damage only.
                    network.RPC("TakeDamageNetwork", Photon.Pun.RpcTarget.All, damage, null, null, 0f, i);
                }
            }
        }
        private Vector3 Heading(Collider2D other) => other.transform.position - transform.position;
        private float Distance(Vector3 heading) => heading.magnitude;
        private Vector3 Direction(Collider2D other) => Heading(other) / Distance(Heading(other));
        private Quaternion RotationToTarget(Collider2D other) => Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        /// <summary>
        /// Uses the same atan2 angle as RotationToTarget but about -z, so it turns the other way: a
        /// target straight above gives 90 degrees, which here turns the x axis to point straight
        /// down.
        /// </summary>
        private Quaternion InverseRotationToTarget(Collider2D other) => Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, -Vector3.forward);

        internal void PlayHit()
        {
            hitEffect.Play();
        }
        private void PlayCharHit(Collider2D other)
        {
            hitCharEffect.gameObject.SetActive(true);
            hitCharEffect.transform.rotation = InverseRotationToTarget(other);
            hitCharEffect.Play();
        }
        internal void PlayEnd()
        {
            if (end == null)
            {
                end = StartCoroutine(End());
            }
        }
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            mainShield.gameObject.SetActive(true);
            callback();
        }
        internal void ActivateShield(float workTime, System.Action endCallback, float _damage)
        {
            // Damage must be set here before any contact reads it.
            damage = _damage;
            StartCoroutine(Work(workTime, endCallback));
        }
        private IEnumerator Work(float workTime, System.Action endCallback)
        {
            float t = workTime;
            while (t >= 0)
            {
                // The countdown runs in fixed steps; the end and the callback run on the first
                // step that takes t to zero or below.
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
            mainShield.gameObject.SetActive(false);
            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainShield.gameObject.SetActive(true);
            endEffect.gameObject.SetActive(false);
            // Because the shield unparents before it is disabled, OnEnable switches it off again
            // unless it is parented first.
            transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
