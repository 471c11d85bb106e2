/*
 * Lists the values that one tier of a shield upgrade adds to each field.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class ShieldUpgradeTier : UpgradeTier<ShieldUpgradeField, ShieldUpgradeFieldData>
    {
    }
}
