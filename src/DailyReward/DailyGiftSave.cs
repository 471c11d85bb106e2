using UnityEngine;

namespace DailyReward
{
    // The daily reward's saved state: the day to give next and when the last gift was taken (ticks).
    internal class DailyGiftSave : ScriptableObject
    {
        [SerializeField] internal int nextGiftID;
        [SerializeField] internal ulong lastGiftTime;
    }
}
