using UnityEngine;

namespace GiftsTransitions
{
    // The roulette's saved state: the next interval index, the index in use and the last spin's time (ticks).
    internal class RoulletteTimeAsset : ScriptableObject
    {
        [SerializeField] internal int nextID;
        [SerializeField] internal int currentUsedTimeID;
        [SerializeField] internal ulong lastGiftTime;
    }
}
