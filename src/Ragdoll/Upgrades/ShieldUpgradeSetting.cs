/*
 * Holds the shop settings for a shield upgrade, keyed by ShieldType, with three tiers.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class ShieldUpgradeSetting : UpgradeSetting<ShieldType, ShieldUpgradeField, ShieldUpgradeFieldData, ShieldUpgradeTier>
    {
    }
}
