/*
 * Base behaviour for a shield object: activation stores the host Health, turns the object on and
 * starts a timer coroutine. The timer lasts the given work time scaled by a bonus from
 * WitcherBonusMultiplicator. When it runs out, it zeroes the host's shieldHealth and plays the end
 * effect. The small Play methods forward to the serialized EffectPlayer references.
 */
using System.Collections;
using System.Collections.Generic;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;
using SOLID.Effects;
using UnityEngine;

namespace Ragdoll.HealthSystem {
    public class Shield : MonoBehaviour {
        [SerializeField] private GameObject mainEffect;
        [SerializeField] internal EffectPlayer hitEffect;
        [SerializeField] internal EffectPlayer attackEffect;
        [SerializeField] internal EffectPlayer endEffect;
        [SerializeField] internal EffectPlayer charHit;
        internal Health hostHealth;

        /// <summary>
        /// Virtual so subclasses can extend it; stopping coroutines here means a shield disabled
        /// early never reaches the timeout that zeroes shieldHealth.
        /// </summary>
        public virtual void OnDisable() {
            StopAllCoroutines();
        }

        public void PlayHit() {
            hitEffect.PlayEffect();
        }

        public void PlayCharHit() { charHit.PlayEffect(); }

        public void PlayEnd() { endEffect.PlayEnd(gameObject); }

        public void PlayAttack() { attackEffect.PlayEffect(); }

        internal virtual void ActivateShield(BoostData data, ShieldUpgradeData upgradeData, Health health, float workTime) {
            hostHealth = health;
            gameObject.SetActive(true);
            StartCoroutine(Work(workTime, health));
        }

        private IEnumerator Work(float workTime, Health health) {
            // For example, a workTime of 15 with a bonus of 2 gives about 30 seconds.
            float bonus = new WitcherBonusMultiplicator().HeraltBonus(health);
            float time = workTime * bonus;
            while (time >= 0) {
                // Counts down in physics steps, subtracting fixedDeltaTime after each
                // WaitForFixedUpdate.
                yield return new WaitForFixedUpdate();
                time -= Time.fixedDeltaTime;
                if (time <= 0) {
                    health.shieldHealth = 0;
                    // The end effect is played through endEffect, so its object is switched on
                    // first if it is inactive in the hierarchy.
                    if (endEffect.gameObject.activeInHierarchy) {
                        PlayEnd();
                    }
                    else {
                        endEffect.gameObject.SetActive(true);
                        PlayEnd();
                    }
                    yield break;
                }
            }
        }
    }
}
