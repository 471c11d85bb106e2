using System;
using System.Collections.Generic;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeTier
    {
        public List<BonusUpgradeFieldData> fields;
        public int levelsToEndTier;

        internal float GetFieldValue(BonusUpgradeField field)
        {
            BonusUpgradeFieldData data = fields.Find(x => x.field == field);
            if (data == null)
            {
                return 0f;
            }
            return data.value;
        }
        internal bool ValueNotNull(BonusUpgradeField field)
        {
            return GetFieldValue(field) != 0f;
        }
        internal bool AllValuesNull()
        {
            foreach (BonusUpgradeFieldData data in fields)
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
