/*
 * Holds an array of RankValues in an asset created from the editor's asset menu under default
 * names.
 */
using UnityEngine;

[CreateAssetMenu]
public class RankData : ScriptableObject
{
    public RankValues[] data;

}
