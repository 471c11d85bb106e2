/*
 * A Shield variant whose capsule trigger damages, without pushing, any non-trigger root collider
 * with a rigidbody that touches it, and plays a hit effect turned toward the contact. Damage goes
 * straight to Health when Photon is not connected, or through a TakeDamageNetwork RPC to all
 * clients otherwise. ActivateShield sets the damage, the mask of the host's layer, and grows the
 * capsule by the configured distance.
 */
using UnityEngine;
using Ragdoll.Boosts;

namespace Ragdoll.HealthSystem
{
    class SpinesShield : Shield
    {
        /// <summary>
        /// The capsule's current enlargement, kept so that the next activation can undo it first.
        /// </summary>
        float damage = 0.0f;
        LayerMask mask;
        [SerializeField] private CapsuleCollider2D capsule;
        float distance = 0;

        void OnValidate()
        {
            capsule = GetComponent<CapsuleCollider2D>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (mask == (mask | (1 << other.gameObject.layer)))
                return;

            // Only colliders with no parent transform pass; parented colliders are skipped.
            if (other.isTrigger || other.transform.parent != null)
                return;

            if (other.attachedRigidbody == null)
                return;

            var health = other.gameObject.GetComponentInParent<Health>();
            Attack(health, other);
        }

        void Attack(Health target, Collider2D other)
        {
            // Unlike LightningShield, there is no cooldown and no host Health check, so each
            // qualifying enter event deals damage.
            if (target != null)
            {
                // Rotating about -z flips the sign of the angle, so a heading at 30 degrees turns
                // the effect to -30.
                charHit.effect.transform.rotation = InverseRotationToTarget(other);
                PlayCharHit();

                if (!Photon.Pun.PhotonNetwork.IsConnected)
                {
                    target.TakeDamage(damage, null, 0.0f);
                }
                else
                {
                    var targetPhotonView = target.ThisPhotonView();
                    
                    // The hit rigidbody's index in BodyRB, or -1 when it is not found or the array
                    // is missing or empty.
                    var rigidIndex = (target.BodyRB() != null && target.BodyRB().Length > 0) ? System.Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>()) : -1;

                    targetPhotonView.RPC("TakeDamageNetwork", Photon.Pun.RpcTarget.All, damage, null, null, 0.0f, rigidIndex);
                }
            }

        }

        Vector3 Heading(Collider2D other)
        {
            return other.transform.position - this.transform.position;
        }

        float Distance(Vector3 heading)
        {
            return heading.magnitude;
        }

        Vector3 Direction(Collider2D other)
        {
            return Heading(other) / Distance(Heading(other));
        }

        Quaternion RotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * 57.29578f, Vector3.forward);
        }

        Quaternion InverseRotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * 57.29578f, -Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, Upgrades.ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            // The base spine damage plus the upgrade's damage bonus.
            damage = data.SpinesShield.damage + upgradeData.Damage;
            // Removes the previous enlargement before the new one is added, so repeated
            // activations do not accumulate. For example, size (2,4) with distance 1 becomes
            // (3,5); a later activation with distance 1.5 goes back to (2,4), then to (3.5,5.5).
            capsule.size -= new Vector2(distance, distance);
            distance = data.SpinesShield.distance + upgradeData.Distance;

            capsule.size = new Vector2(capsule.size.x + distance, capsule.size.y + distance);

            base.ActivateShield(data, upgradeData, health, workTime);

            // The mask is rebuilt with only the parent's layer, which keeps the host's own
            // colliders from being hit.
            mask = new LayerMask();

            if (this.transform.parent != null)
            {
                mask.value |= 1 << this.transform.parent.gameObject.layer;
            }
        }
    }
}
