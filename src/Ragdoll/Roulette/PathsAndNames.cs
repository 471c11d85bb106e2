using UnityEngine;

namespace Ragdoll.Roulette
{
    /// <summary>
    /// Folders of the roulette's saved tries and goods: one file per group, one folder per group for
    /// its prizes.
    /// </summary>
    internal static class PathsAndNames
    {
        internal static string RewardFolder()
        {
            return Application.persistentDataPath + "/Save/Roulette/";
        }

        internal static string RewardFolderWithType(GroupType groupType)
        {
            return RewardFolder() + groupType + "/";
        }
    }
}
