using System;
using System.Collections.Generic;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class ShieldUpgradeTier
    {
        public List<ShieldUpgradeFieldData> fields;
        public int levelsToEndTier;

        internal float GetFieldValue(ShieldUpgradeField field)
        {
            ShieldUpgradeFieldData data = fields.Find(x => x.field == field);
            if (data == null)
            {
                return 0f;
            }
            return data.value;
        }
        internal bool ValueNotNull(ShieldUpgradeField field)
        {
            return GetFieldValue(field) != 0f;
        }
        internal bool AllValuesNull()
        {
            foreach (ShieldUpgradeFieldData data in fields)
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
