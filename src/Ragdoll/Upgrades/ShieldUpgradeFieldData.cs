using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class ShieldUpgradeFieldData
    {
        public ShieldUpgradeField field;
        public float value;
    }
}
