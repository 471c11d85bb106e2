/*
 * The weapon form of the generic field/value pair used in weapon tiers.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeFieldData : UpgradeFieldData<WeaponUpgradeField>
    {
    }
}
