/*
 * Holds the designer-set upgrade tables for weapons, shields and bonuses, plus an icon and a
 * description for each upgradeable field. Each kind uses the same chain of calls.
 * GetUpgradeSettings finds a type's entry by linear search, GetTierData picks tier 0..2 of that
 * entry through the shared GetTier, and GetTierEndValue reads one field's amount from that tier.
 * SetBotSettings rebuilds the bot upgrade data in UpgradesData.Instance from these tables, so the
 * tables must be filled before it runs.
 */
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    [CreateAssetMenu]
    public class UpgradeSettings : ScriptableObject
    {
        /// <summary>
        /// These are searched by type with Array.Find. If two entries share a type, only the first
        /// is ever used. A type with no entry gives null, and GetTierData then throws a
        /// NullReferenceException inside GetTier.
        /// </summary>
        public WeaponUpgradeSetting[] weaponUpgrades;
        public ShieldUpgradeSetting[] shieldUpgrades;
        public BonusUpgradeSetting[] bonusUpgrades;

        /// <summary>
        /// Each array is indexed by its field enum cast to int, so weaponFieldImages[2] is the
        /// image for WeaponUpgradeField.spread. An array shorter than its enum throws
        /// IndexOutOfRangeException for the fields past its end.
        /// </summary>
        [Header("Fields (in the order of their enums)")]
        public Sprite[] weaponFieldImages;
        public string[] weaponFieldDescs;
        public Sprite[] shieldFieldImages;
        public string[] shieldFieldDescs;
        public Sprite[] bonusFieldImages;
        public string[] bonusFieldDescs;

        /// <summary>
        /// The setting's tier (0..2), null for another number.
        /// </summary>
        static TTier GetTier<TType, TField, TData, TTier>(UpgradeSetting<TType, TField, TData, TTier> setting, int tier)
            where TData : UpgradeFieldData<TField>
            where TTier : UpgradeTier<TField, TData>
        {
            // The index is zero-based: 0 gives tier1. A loop over the first n finished tiers
            // therefore reads tier1 up to tier n.
            if (tier == 0)
            {
                return setting.tier1;
            }
            if (tier == 1)
            {
                return setting.tier2;
            }
            if (tier == 2)
            {
                return setting.tier3;
            }
            // GetTierEndValue and SetBotSettings use the result without a null check, so an index
            // outside 0..2 throws there.
            return null;
        }

        #region Weapons
        public WeaponUpgradeSetting GetUpgradeSettings(WeaponType type)
        {
            return Array.Find(weaponUpgrades, x => x.type == type);
        }

        public WeaponUpgradeTier GetTierData(WeaponType type, int tier)
        {
            return GetTier(GetUpgradeSettings(type), tier);
        }

        public float GetTierEndValue(WeaponType type, WeaponUpgradeField field, int tier)
        {
            // This is the amount this one tier gives the field, not a total over tiers. A field
            // missing from the tier gives 0.
            return GetTierData(type, tier).GetFieldValue(field);
        }

        public Sprite GetTypeImage(WeaponUpgradeField field)
        {
            return weaponFieldImages[(int)field];
        }

        public string GetTypeDesc(WeaponUpgradeField field)
        {
            return weaponFieldDescs[(int)field];
        }
        #endregion

        #region Shields
        /// <summary>
        /// These are the same lookups as the weapon region, over shieldUpgrades and the shield
        /// field arrays.
        /// </summary>
        public ShieldUpgradeSetting GetUpgradeSettings(ShieldType type)
        {
            return Array.Find(shieldUpgrades, x => x.type == type);
        }

        public ShieldUpgradeTier GetTierData(ShieldType type, int tier)
        {
            return GetTier(GetUpgradeSettings(type), tier);
        }

        public float GetTierEndValue(ShieldType type, ShieldUpgradeField field, int tier)
        {
            return GetTierData(type, tier).GetFieldValue(field);
        }

        public Sprite GetTypeImage(ShieldUpgradeField field)
        {
            return shieldFieldImages[(int)field];
        }

        public string GetTypeDesc(ShieldUpgradeField field)
        {
            return shieldFieldDescs[(int)field];
        }
        #endregion

        #region Bonuses
        /// <summary>
        /// These are the same lookups again, over bonusUpgrades and the bonus field arrays.
        /// </summary>
        public BonusUpgradeSetting GetUpgradeSettings(BonusType type)
        {
            return Array.Find(bonusUpgrades, x => x.type == type);
        }

        public BonusUpgradeTier GetTierData(BonusType type, int tier)
        {
            return GetTier(GetUpgradeSettings(type), tier);
        }

        public float GetTierEndValue(BonusType type, BonusUpgradeField field, int tier)
        {
            return GetTierData(type, tier).GetFieldValue(field);
        }

        public Sprite GetTypeImage(BonusUpgradeField field)
        {
            return bonusFieldImages[(int)field];
        }

        public string GetTypeDesc(BonusUpgradeField field)
        {
            return bonusFieldDescs[(int)field];
        }
        #endregion

        /// <summary>
        /// Gives the bots the tiers the local player has finished: each bot upgrade gets the end
        /// values of those tiers.
        /// </summary>
        public void SetBotSettings()
        {
            // For each weapon type, this clears the bot's data, copies the player's tier count and
            // then adds up every field of each finished tier. For example, currentTier 2 with
            // damage 5 in tier1 and 3 in tier2 gives the bot damage 8. A count above 3 makes
            // GetTier return null, and the loop then throws.
            foreach (WeaponUpgradeSetting setting in weaponUpgrades)
            {
                WeaponUpgradeData bot = UpgradesData.Instance.GetUpgradeData(setting.type, false);
                // This must come before the tier copy, because ClearAll also sets currentTier and
                // level to 0.
                bot.ClearAll();
                bot.currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
                for (int i = 0; i < bot.currentTier; i++)
                {
                    foreach (WeaponUpgradeFieldData field in GetTierData(setting.type, i).fields)
                    {
                        bot.AddValue(field.field, field.value);
                    }
                }
            }
            // The same rebuild runs for shields and then for bonuses.
            foreach (ShieldUpgradeSetting setting in shieldUpgrades)
            {
                ShieldUpgradeData bot = UpgradesData.Instance.GetUpgradeData(setting.type, false);
                bot.ClearAll();
                bot.currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
                for (int i = 0; i < bot.currentTier; i++)
                {
                    foreach (ShieldUpgradeFieldData field in GetTierData(setting.type, i).fields)
                    {
                        bot.AddValue(field.field, field.value);
                    }
                }
            }
            foreach (BonusUpgradeSetting setting in bonusUpgrades)
            {
                BonusUpgradeData bot = UpgradesData.Instance.GetUpgradeData(setting.type, false);
                bot.ClearAll();
                bot.currentTier = UpgradesData.Instance.GetUpgradeData(setting.type, true).currentTier;
                for (int i = 0; i < bot.currentTier; i++)
                {
                    foreach (BonusUpgradeFieldData field in GetTierData(setting.type, i).fields)
                    {
                        bot.AddValue(field.field, field.value);
                    }
                }
            }
        }
    }
}
