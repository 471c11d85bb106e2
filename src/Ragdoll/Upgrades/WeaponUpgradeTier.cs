/*
 * The weapon form of UpgradeTier, holding weapon field values and the levels each tier takes.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeTier : UpgradeTier<WeaponUpgradeField, WeaponUpgradeFieldData>
    {
    }
}
