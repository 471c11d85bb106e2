using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// What the saved weapon, shield and bonus upgrades share: the level within the current tier, the
    /// tier, and whether a field's value has reached the end of that tier.
    /// </summary>
    [Serializable]
    public abstract class UpgradeProgressData
    {
        [JsonProperty]
        [SerializeField]
        internal int level;
        [JsonProperty]
        internal int currentTier;

        protected bool CheckValue(float value, float tier1, float tier2, float tier3)
        {
            if (currentTier == 0)
            {
                if (Mathf.Abs(Mathf.Abs(value) - Mathf.Abs(tier1)) <= 0.0001f)
                {
                    return false;
                }
            }
            else if (currentTier == 1)
            {
                if (Mathf.Abs(Mathf.Abs(value) - Mathf.Abs(tier1 + tier2)) <= 0.0001f)
                {
                    return false;
                }
            }
            else
            {
                if (Mathf.Abs(Mathf.Abs(value) - Mathf.Abs(tier1 + tier2 + tier3)) <= 0.0001f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
