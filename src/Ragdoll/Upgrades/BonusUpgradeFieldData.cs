/*
 * Pairs a bonus field with the value that one upgrade tier adds to it.
 */
using System;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public class BonusUpgradeFieldData : UpgradeFieldData<BonusUpgradeField>
    {
    }
}
