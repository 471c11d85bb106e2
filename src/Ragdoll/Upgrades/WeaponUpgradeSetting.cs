/*
 * The weapon form of the generic upgrade setting: a weapon type with its three tiers.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeSetting : UpgradeSetting<WeaponType, WeaponUpgradeField, WeaponUpgradeFieldData, WeaponUpgradeTier>
    {
    }
}
