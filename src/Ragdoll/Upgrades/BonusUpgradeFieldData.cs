using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeFieldData
    {
        public BonusUpgradeField field;
        public float value;
    }
}
