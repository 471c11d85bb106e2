using System.IO;
using UnityEngine;

namespace Ragdoll.Roulette
{
    /// <summary>
    /// Keeps the tries and goods of the roulette's groups and prizes. Each file is named exactly as
    /// its asset (no extension), which is the name Group and Item look for before loading.
    /// </summary>
    internal static class SaveAndLoad
    {
        internal static RouletteReward SaveRewardAsset(RouletteReward data)
        {
            return Save(data, PathsAndNames.RewardFolder());
        }

        internal static RouletteReward SaveRewardAsset(RouletteReward data, GroupType groupType)
        {
            return Save(data, PathsAndNames.RewardFolderWithType(groupType));
        }

        internal static RouletteReward LoadRewardAsset(RouletteReward data)
        {
            return Load(data, PathsAndNames.RewardFolder());
        }

        internal static RouletteReward LoadRewardAsset(RouletteReward data, GroupType groupType)
        {
            return Load(data, PathsAndNames.RewardFolderWithType(groupType));
        }

        private static RouletteReward Save(RouletteReward data, string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllText(path + data.name, JsonUtility.ToJson(data, true));
            return data;
        }

        private static RouletteReward Load(RouletteReward data, string path)
        {
            if (File.Exists(path + data.name))
                JsonUtility.FromJsonOverwrite(File.ReadAllText(path + data.name), data);

            return data;
        }
    }
}
