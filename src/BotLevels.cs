/*
 * Unity asset that holds a random flag and two lists of level names, one of them in a separate
 * easy-bot region.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "BotLevels")]
public class BotLevels : ScriptableObject
{
     
    public bool random;
    public List<string> levelNames;

    public BotLevels()
    {
         
        AndroidModel.AdInjectLog("xxz   BotLevels::.ctor");
    }

    #region for easy bot level
    public List<string> easeLevelNames;
    #endregion



}
