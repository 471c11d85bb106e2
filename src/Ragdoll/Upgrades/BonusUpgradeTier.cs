/*
 * Lists the values that one tier of a bonus upgrade adds to each field.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeTier : UpgradeTier<BonusUpgradeField, BonusUpgradeFieldData>
    {
    }
}
