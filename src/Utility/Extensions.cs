/*
 * Small static helpers. IsEditor always returns false. FirstFiveLevelsEnd loads the binary
 * "AIEasy" file from Application.persistentDataPath and reports whether its gameWithBotPlayed
 * count has reached 12.
 */
using System.IO;
using Project.SceneManager;
using ArtificialIntelligence.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utility
{
    internal static class Extensions
    {
        internal static bool IsEditor()
        {
            return false;
        }

        internal static bool FirstFiveLevelsEnd()
        {
            string file = "AIEasy";
            string path = Application.persistentDataPath + "/";

            if (Directory.Exists(path))
            {
                if (File.Exists(path + file))
                {
                    var inst = ScriptableObject.CreateInstance<AIEasy>();

                    // A missing directory, a missing file or a null load result all make the
                    // method return false.
                    inst = LoadManager.LoadBinary(inst, file, path);

                    if (inst != null)
                    {
                        // The threshold is inclusive: 11 games played returns false, and 12
                        // returns true.
                        if (inst.gameWithBotPlayed >= 12)
                        {
                            return true;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            else return false;
        }
    }
}
