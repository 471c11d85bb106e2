using System;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// What an upgrade tier adds to one field (TField: the weapon, shield or bonus field enum).
    /// </summary>
    [Serializable]
    public abstract class UpgradeFieldData<TField>
    {
        public TField field;
        public float value;
    }
}
