/*
 * Asset that holds two serialized counts, tries and goods, for the roulette.
 */
using UnityEngine;

namespace Ragdoll.Roulette
{
    internal class RouletteReward : ScriptableObject
    {
        [SerializeField] internal int tries;
        [SerializeField] internal int goods;
    }
}
