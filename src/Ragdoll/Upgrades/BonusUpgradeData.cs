/*
 * Stores the saved progress of one bonus upgrade: the time and first-aid health it has gained,
 * plus the level and tier from UpgradeProgressData. AddValue and SetValue change only the field
 * they are given. CanUpgradeField reads the tier values from the game settings and passes them to
 * CheckValue. Upgrading stops once the field's value equals the total up to the current tier.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeData : UpgradeProgressData
    {
        /// <summary>
        /// Which bonus this progress belongs to. CanUpgradeField uses it to read that bonus's tier
        /// values from the settings.
        /// </summary>
        [JsonProperty]
        public BonusType type;
        /// <summary>
        /// The private fields carry JsonProperty so that Newtonsoft writes them to the save. The
        /// properties below carry JsonIgnore so the same values are not written a second time.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        float time;
        [JsonProperty]
        [SerializeField]
        float hitPointAid;
        [JsonIgnore]
        public float Time { get => time; set => time = value; }
        [JsonIgnore]
        public float HitPointAid { get => hitPointAid; set => hitPointAid = value; }

        internal void AddValue(BonusUpgradeField field, float value)
        {
            if (field == BonusUpgradeField.time)
            {
                time += value;
            }
            if (field == BonusUpgradeField.hitPointAid)
            {
                hitPointAid += value;
            }
        }
        internal void SetValue(BonusUpgradeField field, float value)
        {
            if (field == BonusUpgradeField.time)
            {
                time = value;
            }
            if (field == BonusUpgradeField.hitPointAid)
            {
                hitPointAid = value;
            }
        }
        /// <summary>
        /// Sets the progress back to tier 0 and level 0 with no gained value, so CanUpgradeField
        /// measures against tier 1 again.
        /// </summary>
        internal void ClearAll()
        {
            time = 0;
            hitPointAid = 0;
            currentTier = 0;
            level = 0;
        }
        /// <summary>
        /// Example: tiers of 2, 3 and 5 with currentTier 1. CheckValue compares the value with 2 +
        /// 3, so a time of 5 returns false and a time of 4 returns true.
        /// </summary>
        internal bool CanUpgradeField(BonusUpgradeField field)
        {
            var tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            var tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            var tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);
            if (field == BonusUpgradeField.time)
            {
                return CheckValue(time, tier1, tier2, tier3);
            }
            if (field == BonusUpgradeField.hitPointAid)
            {
                return CheckValue(hitPointAid, tier1, tier2, tier3);
            }
            return false;
        }
    }
}
