using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// The shop's settings of one upgradable weapon, shield or bonus (TType): its three tiers and prices.
    /// </summary>
    [Serializable]
    public abstract class UpgradeSetting<TType, TField, TData, TTier>
        where TData : UpgradeFieldData<TField>
        where TTier : UpgradeTier<TField, TData>
    {
        public int index;
        public UpgradeMenuInfo info;
        public TType type;
        public TTier tier1;
        public TTier tier2;
        public TTier tier3;
        [SerializeField]
        int coinPrice;
        [SerializeField]
        int soulsPrice;

        internal int GetCoinPrice()
        {
            return coinPrice;
        }
        internal int GetSoulsPrice()
        {
            return soulsPrice;
        }
        internal float GetTier1UpgradeValue(TField field)
        {
            return tier1.GetFieldValue(field);
        }
        internal float GetTier2UpgradeValue(TField field)
        {
            return GetTier1UpgradeValue(field) + tier2.GetFieldValue(field);
        }
        internal float GetTier3UpgradeValue(TField field)
        {
            return GetTier2UpgradeValue(field) + tier3.GetFieldValue(field);
        }
        /// <summary>
        /// The field's value at the end of the given tier (0..2) as the shop shows it, and its share
        /// of the value at the end of the last tier.
        /// </summary>
        internal (string, float) GetShopUpgradeValue(TField field, int level)
        {
            float value = GetTier1UpgradeValue(field);
            if (level == 1)
            {
                value = GetTier2UpgradeValue(field);
            }
            else if (level == 2)
            {
                value = GetTier3UpgradeValue(field);
            }
            float max = GetTier3UpgradeValue(field);
            float share = max == 0f ? 0f : Mathf.Abs(value / max);
            return (value.ToString("+0.##;-0.##;0"), share);
        }
    }
}
