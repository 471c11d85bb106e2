/*
 * Tracks one fighter's health and handles its damage, healing, shields and poison. Both the local
 * TakeDamage and the Photon RPC TakeDamageNetwork lead into TakeDamageBase. That method lets
 * character specials cancel or change the hit, lets an active shield absorb a percentage of it,
 * subtracts the rest while showing a floating number, and then broadcasts updateHealthManager for
 * the Target. AddHealth heals up to startHealth, and SetShield swaps in a new Shield with its hp
 * and absorb percent. SetPoison starts a coroutine that calls TakeDamage on the player or bot at a
 * fixed rate, with pooled effects from ObjectPooler and values from GlobalController's game
 * settings.
 */
using System;
using System.Collections;
using System.Linq;
using ArtificialIntelligence;
using Person;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.SceneManagement;
// ReSharper disable InconsistentNaming
// ReSharper disable ConvertIfStatementToSwitchStatement

namespace Ragdoll.HealthSystem
{
    internal class Health : MonoBehaviour, IDamageable
    {
        public float health = 100;
        public GameObject deathEffect;
        public Sprite UIImage;
        public Rigidbody2D[] bodyRB;
        public Target current;
        internal float lastDamage;
        /// <summary>
        /// Remaining shield points; while this is above zero, TakeDamageBase diverts part of each
        /// hit here.
        /// </summary>
        internal float shieldHealth;
        /// <summary>
        /// Ceiling for healing: AddHealth clamps health back down to this value.
        /// </summary>
        internal float startHealth;
        internal PhotonView photonView;
        /// <summary>
        /// Share of each hit, in percent, that goes to the shield instead of health; SetupShield
        /// sets it from the shield type's absorb plus the upgrade's Resistance.
        /// </summary>
        private float shieldAbsorbPercent;
        internal Player pl;
        internal Bot bot;
        internal SpecialsCon specials;
        internal bool alive = true;
        /// <summary>
        /// Non-null while a poison is running, which makes SetPoison ignore further calls until
        /// _Poison finishes.
        /// </summary>
        internal GameObject poisonEffect;
        private Target damageFrom;
        /// <summary>
        /// The Shield currently attached; SetShield hides the old one before storing a new one
        /// here.
        /// </summary>
        private Shield hashedShield;
        
       

        public virtual void OnValidate()
        {
            current = gameObject.GetComponent<Target>();
           
            // Keeps only bodies on this object itself or on its direct children, so rigidbodies
            // deeper in the hierarchy are left out.
            bodyRB = transform.GetComponentsInChildren<Rigidbody2D>().Where(a => a.transform.IsChildOf(transform) && a.transform.parent == transform || a.transform == transform).ToArray();
        }

        private void TakeDamageBase(float damageTaken)
        {
            if (specials != null)
            {
                // Specials may rewrite the amount first, so every later step works with the
                // adjusted damage.
                specials.AquaMan(damageTaken, out damageTaken);
                // An enabled witcher shield collider or a teleport in progress cancels the whole
                // hit, with no shield or health change.
                if (specials.witcherShield != null && specials.witcherShield.col.enabled) return;
                if (specials.isRickTeleporting) return;
                // An active Wonder Woman shield takes one whole hit and is then disabled and
                // cleared.
                if (specials.wwShield != null && specials.wwShield.col.enabled)
                {
                    specials.wwShield.DisableShield();
                    specials.wwShield = null;
                    return;
                }

                specials.WonderWomanShield();
            }

            // Example: shieldHealth 50, absorb 40 and a hit of 30: the shield loses 12 and drops
            // to 38, and 18 goes on to health.
            if (shieldHealth > 0)
            {
                shieldHealth -= damageTaken * shieldAbsorbPercent / 100;
                damageTaken -= damageTaken * shieldAbsorbPercent / 100;
                if (shieldHealth > 0)
                {
                    PlayShieldHit();
                }
                else
                {
                    PlayShieldEnd();
                }
            }

            lastDamage = damageTaken;

            // Damage is skipped only when all three hold: the scene is Tutorial_3.1, the hit would
            // leave health below 1, and the target is a player, so the player cannot die there;
            // lastDamage is still recorded.
            if (!(SceneManager.GetActiveScene().name == "Tutorial_3.1") || !(health - damageTaken < 1) ||
                current?.type != TargetType.Player)
            {
                // Runs before the subtraction because ShowDamageEffect compares the hit against
                // health as it was before the hit.
                ShowDamageEffect(damageTaken);
                health -= damageTaken;
            }

            if (specials != null)
            {
                // Runs when health is 20 or lower and rickTeleported is false; AddHealth clears
                // that flag once health is back above 20.
                if (health <= 20 && !specials.rickTeleported) specials.RickTeleport();
                if (specials.specialType == SpecialType.Aquaman && specials.aquaShield == null && health <= GlobalController.instance.gameSettings.specials.healthToEnable)
                {
                    specials.SetAquaManShield();
                }
            }

            // On death a Deadpool cancels its pending DeadpoolHeal invoke.
            if (health <= 0 && specials != null && specials.specialType == SpecialType.Deadpool) specials.CancelInvoke("DeadpoolHeal");
            if (current != null) Messenger<Target>.Broadcast("updateHealthManager", current);
        }

        /// <summary>
        /// The base version ignores the collision and the death force; subclasses may override it.
        /// </summary>
        public virtual void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            TakeDamageBase(damageTaken);
        }

        /// <summary>
        /// PunRPC lets Photon call this on networked copies; in the base version the hit point,
        /// normal, force and body index are unused.
        /// </summary>
        [PunRPC]
        public virtual void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce,
            int bodyRBid)
        {
            TakeDamageBase(damageTaken);
        }


        protected void SetHealth(float amount)
        {
            health = amount;
        }


        internal void AddHealth(float amount)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.firstAidPickUp);
            // The number shown is the full amount before clamping: at 90 of 100, healing 25 shows
            // 25 but health ends at 100.
            health += amount;
            HealEffect(Mathf.RoundToInt(amount));

            // Re-arms the low-health teleport once health is back above 20.
            if (specials != null && health > 20 && specials.rickTeleported) specials.rickTeleported = false;
            if (health >= startHealth)
            {
                health = startHealth;
            }
        }

        private void HealEffect(int points)
        {
            GameObject g = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.healEffect);
            g.transform.position = transform.position;
            // Parented to the fighter so the heal number moves with it.
            g.transform.SetParent(transform);
            g.transform.rotation = transform.rotation;
            g.GetComponent<HealingNumbers>().SetNumbers(points);
            g.SetActive(true);
        }

        private void ShowDamageEffect(float damageTaken)
        {
            if (pl == null && bot == null) return;
            // Shows the full hit when health covers it, otherwise only the health that was left:
            // health 10 and a hit of 25 shows 10. Zero damage, or health already at zero or below,
            // shows nothing.
            if (health >= damageTaken && damageTaken != 0)
            {
                DamageEffect(Mathf.RoundToInt(damageTaken));
                return;
            }

            if (health < damageTaken && health > 0)
            {
                DamageEffect(Mathf.RoundToInt(health));
            }
        }

        private void DamageEffect(int points)
        {
            GameObject g = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.damageEffect);
            // Placed at a random point within 1.5 units and not parented, so the number stays
            // where it spawned.
            g.transform.position = transform.position + (Vector3) UnityEngine.Random.insideUnitCircle * 1.5f;
            g.transform.rotation = Quaternion.identity;
            g.GetComponent<HealingNumbers>().SetNumbers(points);
            g.SetActive(true);
        }


        internal void SetShield(BoostData data, ShieldUpgradeData upgradeData, GameObject shield,
            ShieldType type)
        {
            // Clears any water shield and detaches and hides the previous Shield object before the
            // new one takes over.
            DisableShields();
            if (hashedShield != null)
            {
                hashedShield.transform.parent = null;
                hashedShield.gameObject.SetActive(false);
            }

            // If the object has no Shield component, hashedShield is null; SetupShield still sets
            // hp and absorb but skips activation.
            hashedShield = shield.GetComponent<Shield>();
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.shieldPickUp);

            SetupShield(data, upgradeData, type);
        }

        private void SetupShield(BoostData data, ShieldUpgradeData upgradeData, ShieldType type)
        {
            // Each type adds the upgrade's Hp and Resistance to its own base values; a type not
            // listed leaves the previous values in place.
            switch (type)
            {
                case ShieldType.simple:
                    shieldHealth = data.BasicShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.BasicShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.BasicShield.workTime);
                    break;
                case ShieldType.mirror:
                    shieldHealth = data.MirrorShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.MirrorShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.MirrorShield.workTime);
                    break;
                case ShieldType.shock:
                    shieldHealth = data.LightningShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.LightningShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.LightningShield.workTime);
                    break;
                case ShieldType.thorns:
                    shieldHealth = data.SpinesShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.SpinesShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.SpinesShield.workTime);
                    break;
            }
        }


        private void PlayShieldHit()
        {
            if (hashedShield != null)
            {
                // An effect that is already playing is not restarted, so rapid hits do not
                // retrigger it.
                if (!hashedShield.hitEffect.IsPlaying()) hashedShield.PlayHit();
            }
        }

        private void PlayShieldEnd()
        {
            if (hashedShield != null)
            {
                if (!hashedShield.endEffect.IsPlaying()) hashedShield.PlayEnd();
            }
        }


        internal void DisableShields()
        {
            if (specials != null)
            {
                specials.DisableWaterShield();
            }
        }


        internal void SetPoison(GameObject effect)
        {
            // Only one poison runs at a time, and it needs a Target; the effect spawns at
            // deathEffect's position, so deathEffect must be assigned.
            if (poisonEffect == null)
                if (current != null)
                {
                    poisonEffect = ObjectPooler.instance.GetPooledObject(effect);
                    poisonEffect.transform.position = deathEffect.transform.position;
                    poisonEffect.transform.SetParent(transform);
                    poisonEffect.SetActive(true);
                    StartCoroutine(_Poison());
                }
        }


        private IEnumerator _Poison()
        {
            var time = 0f;
            // Ticks every rate seconds, the first one at once, until the summed time reaches
            // timeEnabled: with timeEnabled 3 and rate 1 there are three ticks.
            while (time < GlobalController.instance.gameSettings.specials.timeEnabled)
            {
                time += GlobalController.instance.gameSettings.specials.rate;
                // Goes through the bot's or player's TakeDamage, so their overrides apply to
                // poison ticks.
                if (current.type == TargetType.Bot)
                    bot.TakeDamage(GlobalController.instance.gameSettings.specials.damage, null, 0f);
                else
                    pl.TakeDamage(GlobalController.instance.gameSettings.specials.damage, null, 0f);
                yield return new WaitForSeconds(GlobalController.instance.gameSettings.specials.rate);
            }

            // Clearing the reference lets SetPoison start a new poison.
            poisonEffect = null;
        }


        protected float GetHealth()
        {
            return health;
        }

        protected float GetLastDamage()
        {
            return lastDamage;
        }

        public virtual Target CurrentHealthUser()
        {
            return current != null ? current : null;
        }

        public Rigidbody2D[] BodyRB()
        {
            return bodyRB;
        }

        public Rigidbody2D ChestRb()
        {
            if (current != null)
            {
                // Any type other than Player reads the bot's chest body, so bot must be set for
                // those targets; with no Target the result is null.
                if (current.type == TargetType.Player)
                {
                    return pl.iBalance.chestRb;
                }

                return bot.iBalance.chestRb;
            }

            return null;
        }

        public bool Alive()
        {
            return alive;
        }

        public PhotonView ThisPhotonView()
        {
            return photonView;
        }

        public Target DamageFrom()
        {
            return damageFrom;
        }

        public void SetDamageFrom(Target tg)
        {
            damageFrom = tg;
        }
    }
}
