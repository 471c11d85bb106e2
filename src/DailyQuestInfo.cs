/*
 * Describes daily quests and their saved progress. DailyQuestInfo holds a quest's definition and
 * looks up its live state in DailyQuestData.Instance: progress from statisticList by statName, and
 * claim and shown flags from statusList by index. The Set methods flip a flag on the matching
 * QuestStatus and save DailyQuestData immediately. QuestStatus is the stored per-quest record, and
 * its IsAchieved asks GlobalController's dailyQuest instead.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class QuestStatus
{
    /// <summary>
    /// Matches DailyQuestInfo.index; the getters and setters find the record through it.
    /// </summary>
    public int questIndex;
    public bool claimed = false;
    public bool claimedMore = false;
    public bool shown = false;

    public bool IsAchieved()
    {
        return GlobalController.instance.dailyQuest.GetIfAchieved(questIndex);
    }
}

[Serializable]
public class DailyQuestInfo
{
    public string desc;
    /// <summary>
    /// Left out of JSON, so the sprite is not part of the serialized quest data.
    /// </summary>
    [JsonIgnore]
    public Sprite icon;
    public DailyQuestType type;
    public int index;
    public DailyStatName statName;
    public int points;
    public int cPrize;
    public int sPrize;

    public bool Achieved()
    {
        // A missing statistic yields -1, which never counts as achieved; otherwise 10 current
        // points against a goal of 10 is achieved.
        if (GetCurrentPoints() >= points && GetCurrentPoints() != -1)
            return true;
        return false;
    }

    public int GetCurrentPoints()
    {
        DailyStatField stat = DailyQuestData.Instance.statisticList.Find(x => x.statName == statName);

        if (stat != null)
            return stat.Value;

        // -1 means no statistic with this statName is recorded.
        return -1;
    }

    public bool IsClaimed()
    {
        // With no status record for this quest, the three flag getters report false.
        QuestStatus status = DailyQuestData.Instance.statusList.Find(x => x.questIndex == index);

        if (status != null)
            return status.claimed;
        return false;
    }

    public bool IsClaimedMore()
    {
        QuestStatus status = DailyQuestData.Instance.statusList.Find(x => x.questIndex == index);

        if (status != null)
            return status.claimedMore;
        return false;
    }

    public bool IsShown()
    {
        QuestStatus status = DailyQuestData.Instance.statusList.Find(x => x.questIndex == index);

        if (status != null)
            return status.shown;
        return false;
    }

    public bool isDaily()
    {
       // A quest is daily only while its index is in today's quest list.
       if(DailyQuestData.Instance.todaysQuests.Contains(index))
            return true;
        return false;
    }

    public void SetClaimed()
    {
        // A status record for index must already exist, since Find would return null and the
        // assignment would fail.
        DailyQuestData.Instance.statusList.Find(x => x.questIndex == index).claimed = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }

    public void SetClaimedMore()
    {
        DailyQuestData.Instance.statusList.Find(x => x.questIndex == index).claimedMore = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }

    public void SetShown()
    {
        DailyQuestData.Instance.statusList.Find(x => x.questIndex == index).shown = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }
}
