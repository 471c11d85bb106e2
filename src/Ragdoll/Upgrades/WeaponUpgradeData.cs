/*
 * Keeps one weapon type's upgraded stats, along with the inherited tier and level progress. The
 * nine stats are private fields, saved by Newtonsoft through [JsonProperty] and by Unity through
 * [SerializeField], with plain properties for game code. UpgradeSettings.SetBotSettings uses
 * ClearAll and AddValue to rebuild bot data tier by tier. CanUpgradeField asks the global upgrade
 * settings for this type's three tier amounts and passes them, with the current stat, to
 * CheckValue.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeData : UpgradeProgressData
    {
        [JsonProperty]
        public WeaponType type;
        /// <summary>
        /// [JsonProperty] makes Newtonsoft write these private fields. The matching properties
        /// carry [JsonIgnore], so each stat is stored once and not a second time under the property
        /// name.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        float damage;
        [JsonProperty]
        [SerializeField]
        float rate;
        [JsonProperty]
        [SerializeField]
        float spread;
        [JsonProperty]
        [SerializeField]
        float distance;
        [JsonProperty]
        [SerializeField]
        float extraBurst;
        [JsonProperty]
        [SerializeField]
        float extraShot;
        [JsonProperty]
        [SerializeField]
        float cooldown;
        [JsonProperty]
        [SerializeField]
        float bulletLifeTime;
        [JsonProperty]
        [SerializeField]
        float crabSpeed;
        [JsonIgnore]
        public float Damage { get => damage; set => damage = value; }
        [JsonIgnore]
        public float Rate { get => rate; set => rate = value; }
        [JsonIgnore]
        public float Spread { get => spread; set => spread = value; }
        [JsonIgnore]
        public float Distance { get => distance; set => distance = value; }
        [JsonIgnore]
        public float ExtraBurst { get => extraBurst; set => extraBurst = value; }
        [JsonIgnore]
        public float ExtraShot { get => extraShot; set => extraShot = value; }
        [JsonIgnore]
        public float Cooldown { get => cooldown; set => cooldown = value; }
        [JsonIgnore]
        public float BulletLifeTime { get => bulletLifeTime; set => bulletLifeTime = value; }
        [JsonIgnore]
        public float CrabSpeed { get => crabSpeed; set => crabSpeed = value; }

        /// <summary>
        /// Only the four base stats are set here; the other five start at 0. With no parameterless
        /// constructor, Newtonsoft builds deserialized instances through this one, matching
        /// parameters to JSON keys by name, and then fills the remaining fields.
        /// </summary>
        public WeaponUpgradeData(float damage, float rate, float spread, float distance)
        {
            this.damage = damage;
            this.rate = rate;
            this.spread = spread;
            this.distance = distance;
        }

        /// <summary>
        /// Each call adds to one stat, so repeated calls accumulate: damage 5 from tier1 and 3 from
        /// tier2 add 8. The checks are separate ifs, but the enum values differ, so at most one
        /// stat changes. A value outside the enum changes nothing.
        /// </summary>
        internal void AddValue(WeaponUpgradeField field, float value)
        {
            if (field == WeaponUpgradeField.damage)
            {
                damage += value;
            }
            if (field == WeaponUpgradeField.rate)
            {
                rate += value;
            }
            if (field == WeaponUpgradeField.spread)
            {
                spread += value;
            }
            if (field == WeaponUpgradeField.distance)
            {
                distance += value;
            }
            if (field == WeaponUpgradeField.extraBurst)
            {
                extraBurst += value;
            }
            if (field == WeaponUpgradeField.extraShot)
            {
                extraShot += value;
            }
            if (field == WeaponUpgradeField.cooldown)
            {
                cooldown += value;
            }
            if (field == WeaponUpgradeField.bulletLifeTime)
            {
                bulletLifeTime += value;
            }
            if (field == WeaponUpgradeField.crabSpeed)
            {
                crabSpeed += value;
            }
        }
        /// <summary>
        /// This matches fields the same way as AddValue but overwrites the stat instead of adding
        /// to it.
        /// </summary>
        internal void SetValue(WeaponUpgradeField field, float value)
        {
            if (field == WeaponUpgradeField.damage)
            {
                damage = value;
            }
            if (field == WeaponUpgradeField.rate)
            {
                rate = value;
            }
            if (field == WeaponUpgradeField.spread)
            {
                spread = value;
            }
            if (field == WeaponUpgradeField.distance)
            {
                distance = value;
            }
            if (field == WeaponUpgradeField.extraBurst)
            {
                extraBurst = value;
            }
            if (field == WeaponUpgradeField.extraShot)
            {
                extraShot = value;
            }
            if (field == WeaponUpgradeField.cooldown)
            {
                cooldown = value;
            }
            if (field == WeaponUpgradeField.bulletLifeTime)
            {
                bulletLifeTime = value;
            }
            if (field == WeaponUpgradeField.crabSpeed)
            {
                crabSpeed = value;
            }
        }
        /// <summary>
        /// The progress is zeroed as well as the stats. A caller that wants to keep the tier must
        /// set currentTier again after this call, as SetBotSettings does.
        /// </summary>
        internal void ClearAll()
        {
            damage = 0;
            rate = 0;
            spread = 0;
            distance = 0;
            extraBurst = 0;
            extraShot = 0;
            cooldown = 0;
            bulletLifeTime = 0;
            crabSpeed = 0;
            currentTier = 0;
            level = 0;
        }
        /// <summary>
        /// All three tier amounts are read before the field is matched, through
        /// GlobalController.instance. That instance and its upgrade settings must therefore exist,
        /// and a weapon type without an entry throws. Each amount is that tier's own value for the
        /// field, or 0 where the tier leaves the field out.
        /// </summary>
        internal bool CanUpgradeField(WeaponUpgradeField field)
        {
            var tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            var tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            var tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);
            if (field == WeaponUpgradeField.damage)
            {
                return CheckValue(damage, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.rate)
            {
                return CheckValue(rate, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.spread)
            {
                return CheckValue(spread, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.distance)
            {
                return CheckValue(distance, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.extraBurst)
            {
                return CheckValue(extraBurst, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.extraShot)
            {
                return CheckValue(extraShot, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.cooldown)
            {
                return CheckValue(cooldown, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.bulletLifeTime)
            {
                return CheckValue(bulletLifeTime, tier1, tier2, tier3);
            }
            if (field == WeaponUpgradeField.crabSpeed)
            {
                return CheckValue(crabSpeed, tier1, tier2, tier3);
            }
            // An enum value outside the nine stats is never upgradable.
            return false;
        }
    }
}
