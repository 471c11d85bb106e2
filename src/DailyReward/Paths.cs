/*
 * Builds the daily gift's save folder under the persistent data path.
 */
using UnityEngine;

namespace DailyReward
{
    internal static class Paths
    {
        internal static string DailyGift()
        {
            return Application.persistentDataPath + "/Save/DailyGift/";
        }
    }
}
