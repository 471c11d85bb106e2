/*
 * Holds a pack offer's window length in hours, set in the Inspector between 0 and 24 and
 * defaulting to 3; PackTime reads it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Pack/Time/Time Asset")]
public class PackTimeAsset : ScriptableObject
{
    [SerializeField, Range(0, 24)]
    private float lifeTime;

    public PackTimeAsset()
    {
        AndroidModel.AdInjectLog("xxz   PackTimeAsset::.ctor");
        lifeTime = 3f;
    }
    
    internal float GetLifeTime()
    {
        AndroidModel.AdInjectLog("xxz   PackTimeAsset::GetLifeTime");
        return lifeTime;
    }
}
