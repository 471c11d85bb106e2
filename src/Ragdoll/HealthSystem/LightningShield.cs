/*
 * A Shield variant that, when a foreign child collider with a rigidbody enters its trigger, turns
 * an effect holder toward it, pushes it away and damages its Health. Damage is applied directly
 * when Photon is not connected, or by a TakeDamageNetwork RPC to all clients when it is.
 * ActivateShield must run first: it sets force, damage and a mask holding the host's layer, which
 * keeps the host's own colliders from being hit. The attacker coroutine handle allows only one
 * attack at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ragdoll.Boosts;
using Ragdoll.Targets;

namespace Ragdoll.HealthSystem
{
    public class LightningShield : Shield
    {
        [SerializeField] private GameObject attackOffsetHolder; 

        /// <summary>
        /// Non-null while an attack coroutine is considered running; Attack starts a new one only
        /// when this is null.
        /// </summary>
        Coroutine attacker = null;
        float force = 0.0f;
        float damage = 0.0f;
        LayerMask mask;

        private void OnEnable()
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::OnEnable");
            // Unity stops coroutines when the object is deactivated, so a handle left from before
            // would otherwise block every later attack.
            if (attacker != null)
            {
                StopCoroutine(attacker);
                attacker = null;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::OnTriggerEnter2D");
            // Colliders on the host's own layer, as recorded in mask, are skipped.
            if (mask == (mask | (1 << other.gameObject.layer)))
                return;
            
            // Only non-trigger colliders that have a parent, such as limbs under a character root,
            // can be attacked.
            if (other.isTrigger || other.transform.parent == null)
                return;
            
            if (other.attachedRigidbody == null)
                return;

            var health = other.gameObject.GetComponentInParent<Health>();

            // Never damages the Health this shield was activated for.
            if (health == hostHealth)
                return;

            Attack(health, other);
        }

        void Attack(Health target, Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::Attack");
            if (attacker == null) {
                attacker = StartCoroutine(AttackRoutine(target, other));
            }
        }

        /// <summary>
        /// Performs the hit at once, then clears the handle after a 0.1 second wait.
        /// </summary>
        IEnumerator AttackRoutine(Health target, Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::AttackRoutine");
            AttackMethod(target, other);
            yield return new WaitForSeconds(0.1f);
            attacker = null;
        }

        /// <summary>
        /// Order: aim the attack visual, play it, push the collider's rigidbody along the unit
        /// direction times force, then deal damage.
        /// </summary>
        void AttackMethod(Health target, Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::AttackMethod");
            if (target != null) {
                attackOffsetHolder.transform.localRotation = RotationToTarget(other);
                PlayAttack();
                other.attachedRigidbody.AddForce(Direction(other) * force);
                if(!Photon.Pun.PhotonNetwork.IsConnected)
                {
                    target.TakeDamage(damage, null, force);
                }
                else
                {
                    var targetPhotonView = target.ThisPhotonView();
                    
                    // Index of the hit rigidbody in the target's BodyRB array, or -1 when the
                    // array is missing, empty or lacks it; for example, a hit on the third element
                    // sends 2.
                    var rigidIndex = (target.BodyRB() != null && target.BodyRB().Length > 0) ? System.Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>()) : -1;

                    targetPhotonView.RPC("TakeDamageNetwork", Photon.Pun.RpcTarget.All, damage, null, null, force, rigidIndex);
                }
            }
            attacker = null;
        }

        Vector3 Heading(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::Heading");
            return other.transform.position - this.transform.position;
        }

        float Distance(Vector3 heading)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::Distance");
            return heading.magnitude;
        }

        Vector3 Direction(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::Direction");
            // Heading divided by its length gives a unit vector; a heading of (3,4) has length 5
            // and gives (0.6,0.8).
            return Heading(other) / Distance(Heading(other));
        }

        Quaternion RotationToTarget(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::RotationToTarget");
            // Atan2 returns radians and AngleAxis takes degrees, so the product is the heading
            // angle in degrees about z; a heading of (0,1) gives 90.
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * 57.29578f, Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, Upgrades.ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::ActivateShield");
            force = data.LightningShield.force;
            // Base damage plus the upgrade bonus, for example 10+5 = 15.
            damage = data.LightningShield.damage + upgradeData.Damage;
            base.ActivateShield(data, upgradeData, health, workTime);

            // The mask is rebuilt on every activation, holding only the parent's layer, or nothing
            // when there is no parent.
            mask = new LayerMask();
            if (this.transform.parent != null)
            {
                mask.value |= 1 << this.transform.parent.gameObject.layer;
            }
        }

        public LightningShield()
        {
            AndroidModel.AdInjectLog("xxz   LightningShield::.ctor");
        }
    }
}
