/*
 * Health for an explosive barrel. Its death triggers, 0.75 seconds later, a pooled effect, a
 * sound, an animation and a one-time area damage pass. The explosion gathers each distinct
 * IDamageable in the explosion collider's radius and damages it once. When Photon is not
 * connected, damage is applied locally. When connected, only the master client sends damage and
 * stat RPCs. The chain of name-based Invoke calls then turns the collider off after explosionTime
 * and deactivates the barrel's parent 0.3 seconds later.
 */
using Ragdoll.HealthSystem;
using UnityEngine;
using System.Collections.Generic;
using Ragdoll.Upgrades;
using Managers;
using Photon.Pun;

namespace Ragdoll.Obstacle
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpriteRenderer))]
    class BarrelHealth : ObjectHealth
    {
        [SerializeField] [Header("Explosion")] private CircleCollider2D explosionCol;
        [SerializeField] float explosionTime;
        [SerializeField] float damage;
        [SerializeField] Animator anim;
        
        private HealthDamageManager hdm = null;
        
        /// <summary>
        /// Finds the damage stats manager once, and keeps the explosion collider off until the
        /// barrel explodes.
        /// </summary>
        public override void AwakeVirtual()
        {
            hdm = FindObjectOfType<HealthDamageManager>();
            
            explosionCol.enabled = false;
        }

        public override void DeathCustom()
        {
            Invoke("Explosion", 0.75f);
        }

        void Explosion()
        {
            if (deathEffect != null)
            {
                // The pooled effect is fetched at the origin, then moved to the barrel before it
                // is activated.
                GameObject instance = ObjectPooler.instance.GetPooledObject(deathEffect.gameObject, new Vector3(), new Quaternion());
                instance.transform.position = transform.position;
                instance.SetActive(true);
            }

            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.barrelExplosion);
            
            anim.SetTrigger("Explosion");
            
            explosionCol.enabled = true;
            List<IDamageable> contacts = new List<IDamageable>();
            // The overlap uses the collider's position and radius field directly to find
            // everything in range.
            var cols = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius);

            foreach (var col in cols)
            {
                IDamageable targetToDamage = col.GetComponent<IDamageable>();
                bool body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << col.gameObject.layer));
                // A body-layer collider without its own IDamageable falls back to its parent's, so
                // body colliders are expected to have a parent.
                if (targetToDamage == null && body)
                {
                    targetToDamage = col.transform.parent.GetComponent<IDamageable>();
                }
                // Deduplicates, so a character whose five limb colliders are all in range is
                // damaged once.
                if (targetToDamage != null && 
                    !contacts.Contains(targetToDamage))
                {
                    contacts.Add(targetToDamage);
                }
            }

            for (int i = 0; i < contacts.Count; i++)
            {
                ApplyDamage(contacts[i]);
            }

            Invoke("DisableCollider", explosionTime);
        }

        private void ApplyDamage(IDamageable damageScript)
        {
            // The cast assumes each IDamageable is a MonoBehaviour, since its gameObject is needed
            // for the layer test.
            var monobehaviour = damageScript as MonoBehaviour;
            var targetObject = monobehaviour.gameObject;

            // This branch runs whenever Photon is not connected; networked play goes to the else
            // branch.
            if (!PhotonNetwork.IsConnected || (!PhotonNetwork.IsConnected && !damageScript.Alive()))
            {
                bool body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << targetObject.gameObject.layer));
                var oneMoreChance = new Offers.OneMoreChance();
                // If OneMoreChance returns true, the hit is neither recorded nor applied.
                if(oneMoreChance.GetOneMoreChanse(null, damageScript.CurrentHealthUser(), damage, null, 0.0f, hdm, damageScript))
                    return;

                // Damage stats are recorded only for body-layer targets, and only when a manager
                // was found.
                if (body && hdm != null)
                {
                    hdm.UpdateDamageAmount(null, damageScript.CurrentHealthUser(), damage);
                }
                damageScript.TakeDamage(damage, null, 0.0f);
            }
            else
            {
                // Only the master client sends the RPCs, so each hit is sent once instead of once
                // per client.
                if (PhotonNetwork.IsMasterClient)
                {
                    var targetPhotonView = damageScript.ThisPhotonView();
                    
                    var body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << targetObject.gameObject.layer));
                    
                    if (body && hdm != null)
                    {
                        var noDealerID = -2;
                        // Sends the target's view id and the damage amount to all clients' damage
                        // manager, with noDealerID in the dealer slot.
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, noDealerID, targetPhotonView.ViewID, damage);
                    }
                    
                    // Sends -1 as the rigidbody index, the same value the shields send when no
                    // limb matches.
                    targetPhotonView.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, 0.0f, -1);

                }
            }
        }
        
        /// <summary>
        /// Ends the damaging window after explosionTime and schedules the deactivation.
        /// </summary>
        void DisableCollider()
        {
            explosionCol.enabled = false;
            Invoke("DisableGo", 0.3f);
        }

        void DisableGo()
        {
            // Deactivates the parent, so the barrel must sit under a parent object.
            gameObject.transform.parent.gameObject.SetActive(false); // disable the barrel
        }
    }
}
