/*
 * Holds one shield's upgrade values (resistance, hp, damage, distance, reflect) plus the progress
 * kept by UpgradeProgressData. The private fields carry JsonProperty and the wrapping properties
 * JsonIgnore, so Newtonsoft.Json writes each value once under its field name. Unity also
 * serializes those fields through SerializeField. AddValue, GetValue and SetValue reach one value
 * by its ShieldUpgradeField. CanUpgradeField compares that value with the three tier end values
 * configured for this shield type.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class ShieldUpgradeData : UpgradeProgressData
    {
        /// <summary>
        /// The shield type selects which tier thresholds CanUpgradeField reads.
        /// </summary>
        [JsonProperty]
        public ShieldType type;
        [JsonProperty]
        [SerializeField]
        float resistance;
        [JsonProperty]
        [SerializeField]
        float hp;
        [JsonProperty]
        [SerializeField]
        float damage;
        [JsonProperty]
        [SerializeField]
        float distance;
        [JsonProperty]
        [SerializeField]
        float reflect;
        [JsonIgnore]
        public float Resistance { get => resistance; set => resistance = value; }
        [JsonIgnore]
        public float Hp { get => hp; set => hp = value; }
        [JsonIgnore]
        public float Damage { get => damage; set => damage = value; }
        [JsonIgnore]
        public float Distance { get => distance; set => distance = value; }
        [JsonIgnore]
        public float Reflect { get => reflect; set => reflect = value; }

        /// <summary>
        /// Adds value to the one named field. A ShieldUpgradeField with no branch here leaves every
        /// value unchanged.
        /// </summary>
        internal void AddValue(ShieldUpgradeField field, float value)
        {
            if (field == ShieldUpgradeField.resistance)
            {
                resistance += value;
            }
            if (field == ShieldUpgradeField.hp)
            {
                hp += value;
            }
            if (field == ShieldUpgradeField.damage)
            {
                damage += value;
            }
            if (field == ShieldUpgradeField.distance)
            {
                distance += value;
            }
            if (field == ShieldUpgradeField.reflect)
            {
                reflect += value;
            }
        }
        /// <summary>
        /// Returns 0 for a field with no branch, which callers cannot tell apart from a stored
        /// zero.
        /// </summary>
        internal float GetValue(ShieldUpgradeField field)
        {
            if (field == ShieldUpgradeField.resistance)
            {
                return resistance;
            }
            if (field == ShieldUpgradeField.hp)
            {
                return hp;
            }
            if (field == ShieldUpgradeField.damage)
            {
                return damage;
            }
            if (field == ShieldUpgradeField.distance)
            {
                return distance;
            }
            if (field == ShieldUpgradeField.reflect)
            {
                return reflect;
            }
            return 0f;
        }
        /// <summary>
        /// Overwrites the named field. Unmatched fields are ignored, as in AddValue.
        /// </summary>
        internal void SetValue(ShieldUpgradeField field, float value)
        {
            if (field == ShieldUpgradeField.resistance)
            {
                resistance = value;
            }
            if (field == ShieldUpgradeField.hp)
            {
                hp = value;
            }
            if (field == ShieldUpgradeField.damage)
            {
                damage = value;
            }
            if (field == ShieldUpgradeField.distance)
            {
                distance = value;
            }
            if (field == ShieldUpgradeField.reflect)
            {
                reflect = value;
            }
        }
        /// <summary>
        /// Zeroes the five values plus the inherited currentTier and level.
        /// </summary>
        internal void ClearAll()
        {
            resistance = 0;
            hp = 0;
            currentTier = 0;
            damage = 0;
            distance = 0;
            reflect = 0;
            level = 0;
        }
        /// <summary>
        /// Requires GlobalController.instance and its upgrade settings. It reads the end values for
        /// tiers 0, 1 and 2 of this type and field, and CheckValue decides from the current value.
        /// Fields with no branch return false.
        /// </summary>
        internal bool CanUpgradeField(ShieldUpgradeField field)
        {
            var tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            var tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            var tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);
            if (field == ShieldUpgradeField.resistance)
            {
                return CheckValue(resistance, tier1, tier2, tier3);
            }
            if (field == ShieldUpgradeField.hp)
            {
                return CheckValue(hp, tier1, tier2, tier3);
            }
            if (field == ShieldUpgradeField.damage)
            {
                return CheckValue(damage, tier1, tier2, tier3);
            }
            if (field == ShieldUpgradeField.distance)
            {
                return CheckValue(distance, tier1, tier2, tier3);
            }
            if (field == ShieldUpgradeField.reflect)
            {
                return CheckValue(reflect, tier1, tier2, tier3);
            }
            return false;
        }
    }
}
