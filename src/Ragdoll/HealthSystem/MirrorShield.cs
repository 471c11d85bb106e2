/*
 * A Shield variant that turns bullets back on their shooters. When an object carrying
 * CollisionEffectsController hits it from one of the accepted bullet layers, the shield calls
 * ApplyDamageMirror with the host's rigidbody. It then makes the host's user the bullet's shooter
 * and moves the bullet onto the host side's bullet layer. ActivateShield must run before any
 * collision counts. It stores the host Health and rigidbody and builds the mask of accepted bullet
 * layers from the host's layer. There are four sides: body, enemy body, second body and second
 * enemy body.
 */
using UnityEngine;
using Ragdoll.Boosts;
using Photon.Pun;
using Photon.Realtime;

namespace Ragdoll.HealthSystem
{
    public class MirrorShield : Shield
    {
        /// <summary>
        /// Holds the bullet layers this shield reflects, set by ActivateShield.
        /// </summary>
        LayerMask mask;
        float force;
        float reflection;

        Rigidbody2D rb;
        /// <summary>
        /// The Health passed to ActivateShield; its CurrentHealthUser becomes the shooter of
        /// reflected bullets.
        /// </summary>
        Health hashedHealth;

        void OnCollisionEnter2D(Collision2D other)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::OnCollisionEnter2D");
            var bullet = other.gameObject.GetComponent<CollisionEffectsController>();

            if (bullet == null)
                return;

            // Unlike the trigger-based shields, a collision goes on only when the layer IS in the
            // mask.
            if (mask != (mask | (1 << other.gameObject.layer)))
                return;
            
            if (other.rigidbody == null)
                return;

            Attack(other, bullet);
        }

        void Attack(Collision2D target, CollisionEffectsController bullet)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::Attack");
            if (target == null)
                return;

            // rb is the nearest Rigidbody2D at or above this object, found in ActivateShield.
            bullet.ApplyDamageMirror(rb);

            bullet.shootedUnit = hashedHealth.CurrentHealthUser();

            // The bullet now belongs to the host's side, so afterwards it collides as that side's
            // bullet.
            ChangeLayer(bullet.gameObject);

            PlayAttack();
        }

        private void ChangeLayer(GameObject go)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::ChangeLayer");
            // The parent's layer picks the bullet layer: body to player bullet, enemy body to
            // enemy bullet, second body to second player bullet, and second enemy body to second
            // enemy bullet. Any other parent layer leaves the bullet's layer unchanged. A parent
            // transform is required.
            if(this.transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            }
            else if (this.transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
            }
            else if (this.transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
            }
            else if (this.transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
        }

        Vector3 Heading(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::Heading");
            return other.transform.position - this.transform.position;
        }

        float Distance(Vector3 heading)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::Distance");
            return heading.magnitude;
        }

        Vector3 Direction(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::Direction");
            // Unit vector from this shield toward the collider; a heading of (3,4) gives
            // (0.6,0.8).
            return Heading(other) / Distance(Heading(other));
        }

        Quaternion RotationToTarget(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::RotationToTarget");
            // Heading angle in degrees about z, since Atan2 returns radians and AngleAxis takes
            // degrees; a heading of (-1,0) gives 180.
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * 57.29578f, Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, Upgrades.ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::ActivateShield");
            force = data.MirrorShield.force;
            // The base reflection plus the upgrade's Reflect bonus.
            reflection = data.MirrorShield.reflection + upgradeData.Reflect;
            
            base.ActivateShield(data, upgradeData, health, workTime);

            mask = new LayerMask();

            hashedHealth = health;

            // GetComponentInParent checks this object first and then its ancestors.
            rb = base.gameObject.GetComponentInParent<Rigidbody2D>();

            // For each host layer, the mask holds the three bullet layers that do not belong to
            // the host's own side. For example, an enemy-body host reflects player, second player
            // and second enemy bullets, but not enemy bullets. A host on none of the four layers
            // leaves the mask empty, so nothing is reflected.
            if(health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
            {
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
            {
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if(health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
            {
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            }
        }

        public MirrorShield()
        {
            AndroidModel.AdInjectLog("xxz   MirrorShield::.ctor");
        }
    }
}
