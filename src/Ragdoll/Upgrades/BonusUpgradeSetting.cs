/*
 * Holds the shop settings for a bonus upgrade: its three tiers and its prices.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeSetting : UpgradeSetting<BonusType, BonusUpgradeField, BonusUpgradeFieldData, BonusUpgradeTier>
    {
    }
}
