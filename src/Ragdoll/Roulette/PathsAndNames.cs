using UnityEngine;

namespace Ragdoll.Roulette
{
    /// <summary>
    /// Folders of the roulette's saved tries and goods: one folder for the groups' files (named as
    /// the groups), and one folder per group for its prizes' files.
    /// </summary>
    internal static class PathsAndNames
    {
        internal static string RewardFolder()
        {
            return Application.persistentDataPath + "/Save/Roulette/Groups/";
        }

        internal static string RewardFolderWithType(GroupType groupType)
        {
            return Application.persistentDataPath + "/Save/Roulette/Items/" + groupType + "/";
        }
    }
}
