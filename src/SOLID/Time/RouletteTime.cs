/*
 * Serializable list of roulette wait times. The constructor copies the given list into a new one,
 * so later changes to the argument don't affect it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLID.Time
{
    [System.Serializable]
    struct RouletteTime
    {
        [SerializeField, Range(0, 300)]
        internal List<float> times;

        internal RouletteTime(List<float> _times)
        {
            times = new List<float>();

            times.AddRange(_times);
        }
    }
}
