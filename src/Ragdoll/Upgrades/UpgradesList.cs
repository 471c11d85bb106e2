/*
 * Serializable container of the upgrade progress lists, one per upgrade kind. Each list is
 * initialized empty, so a new instance has no null list.
 */
using System;
using System.Collections.Generic;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class UpgradesList
    {
        public List<WeaponUpgradeData> weaponUpgrades = new List<WeaponUpgradeData>();
        public List<ShieldUpgradeData> shieldUpgrades = new List<ShieldUpgradeData>();
        public List<BonusUpgradeData> bonusUpgrades = new List<BonusUpgradeData>();
    }
}
