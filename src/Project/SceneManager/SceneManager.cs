/*
 * Picks the name of the next bot level and records played levels in PlayerGlobalSettings, keeping
 * separate lists for easy and normal levels. On every call, GetLevel rebuilds the candidates as
 * the configured levels not yet played. When every level of a kind has been played, that kind's
 * played list is cleared and saved, and all its levels become candidates again. Until
 * FirstFiveLevelsEnd returns true, the first unplayed easy level in configured order is returned;
 * after that, a random unplayed normal level is returned. Plays are recorded only through
 * AddScene.
 */
using System.Collections.Generic;
using Utility;
using Random = UnityEngine.Random;

namespace Project.SceneManager
{
    internal class SceneManager
    {
        internal void AddScene(string sceneName, bool isEase)
        {
            if (isEase)
            {
                PlayerGlobalSettings.Instance.EasyLevelsPlays.Add(sceneName);
            }
            else
            {
                PlayerGlobalSettings.Instance.LevelsPlays.Add(sceneName);
            }

            // Saves after every single addition, so the played list persists even if the session
            // ends mid-cycle.
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }

        private void ClearList(bool isEase)
        {
            if (isEase)
            {
                PlayerGlobalSettings.Instance.EasyLevelsPlays.Clear();
                PlayerGlobalSettings.Instance.EasyLevelsPlays = new List<string> ();
            }
            else
            {
                PlayerGlobalSettings.Instance.LevelsPlays.Clear();
                PlayerGlobalSettings.Instance.LevelsPlays = new List<string> ();
            }

            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }
        private List<string> easeLevels = new List<string> ();
        private List<string> normalLevels = new List<string> ();

        private void OnStart()
        {
            easeLevels = new List<string>();
            normalLevels = new List<string>();

            foreach (var level in GlobalController.instance.gameSettings.botLevels.easeLevelNames)
            {
                if (!PlayerGlobalSettings.Instance.EasyLevelsPlays.Contains(level))
                {
                    easeLevels.Add(level);
                }
            }

            foreach (var level in GlobalController.instance.gameSettings.botLevels.levelNames)
            {
                if (!PlayerGlobalSettings.Instance.LevelsPlays.Contains(level))
                {
                    normalLevels.Add(level);
                }
            }


            // For example, with easy levels A and B both recorded as played, the candidate list is
            // empty. The saved history is wiped and both come back, starting the cycle over.
            if (easeLevels.Count == 0)
            {
                ClearList(true);
                easeLevels.AddRange(GlobalController.instance.gameSettings.botLevels.easeLevelNames);
            }

            if (normalLevels.Count == 0)
            {
                ClearList(false);
                normalLevels.AddRange(GlobalController.instance.gameSettings.botLevels.levelNames);
            }
        }
        internal string GetLevel()
        {
            OnStart();

            if (Extensions.FirstFiveLevelsEnd() == false)
            {
                return easeLevels[0];
            }
            else
            {
                // The integer overload of Random.Range excludes the upper bound, so with four
                // candidates the index is 0 to 3.
                var index = Random.Range(0, normalLevels.Count);

                return normalLevels[index];
            }
        }
    }
}
