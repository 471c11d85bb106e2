using System;
using System.Collections.Generic;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeTier
    {
        public List<WeaponUpgradeFieldData> fields;
        public int levelsToEndTier;

        internal float GetFieldValue(WeaponUpgradeField field)
        {
            WeaponUpgradeFieldData data = fields.Find(x => x.field == field);
            if (data == null)
            {
                return 0f;
            }
            return data.value;
        }
        internal bool ValueNotNull(WeaponUpgradeField field)
        {
            return GetFieldValue(field) != 0f;
        }
        internal bool AllValuesNull()
        {
            foreach (WeaponUpgradeFieldData data in fields)
            {
                if (data.value != 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
