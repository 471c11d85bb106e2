/*
 * Unity asset that holds a random flag and an array of scene names.
 */
using UnityEngine;
[CreateAssetMenu]
public class LevelPack : ScriptableObject
{
     
    public bool random;
    public string[] sceneNames;

    public LevelPack()
    {
         
        AndroidModel.AdInjectLog("xxz   LevelPack::.ctor");
    }
}
