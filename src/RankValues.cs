/*
 * One rank's star range and total, with its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public struct RankValues 
{
    public int rank;
    public int minStars;
    public int maxStars;
    public int totalStars;
    public Sprite img;
}
