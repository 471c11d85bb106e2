/*
 * Rank images together with the object that holds them.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public struct RankImageData 
{
    public Image[] images;
    public GameObject holder;
}
