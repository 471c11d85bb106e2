/*
 * Holds an array of ImageData entries in an asset created from the Achievements menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementImages", menuName = "Achievements/Images")]
public class AchievementImages : ScriptableObject
{
    public ImageData[] data;

}
