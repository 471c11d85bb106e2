using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class WeaponUpgradeFieldData
    {
        public WeaponUpgradeField field;
        public float value;
    }
}
