/*
 * Stores quest sprites, each paired with an integer index, in an asset created from the Daily
 * Quests menu.
 */
using UnityEngine;

[System.Serializable]
public class QuestImageData
{
    public int index;
    public Sprite image;
}

[CreateAssetMenu(fileName = "DailyQuestImages", menuName = "Daily Quests/DailyQuestImages")]
public class DailyQuestImages : ScriptableObject
{
    public QuestImageData[] data;
}
