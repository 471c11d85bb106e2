/*
 * Keeps the catalogue of daily quests and ties it to the statuses in DailyQuestData. SetList
 * replaces the catalogue, adds and saves a status for each quest index that has none, then
 * attaches icons from images by index. CheckQuests collects quests that are achieved, not yet
 * shown and daily. CreateQuestRows builds one UI row per index in today's quest list. The
 * catalogue is stored as JSON under persistentDataPath/DailyQuests.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DailyQuestList : MonoBehaviour {

    public List<DailyQuestInfo> questList;

    public DailyQuestImages images;

    /// <summary>
    /// Rebuilt from empty by every CheckQuests call.
    /// </summary>
    internal List<DailyQuestInfo> achievedQuests;

    /// <summary>
    /// Stats listed here are reported as non-integer by IsIntValue.
    /// </summary>
    public List<DailyStatName> notInt;

    public DailyQuestList() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::.ctor");
        questList = new List<DailyQuestInfo>();
        achievedQuests = new List<DailyQuestInfo>();
    }

    public void SetList(List<DailyQuestInfo> list) {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::SetList");
        // Clear empties the old list object before the field moves to the new one, so any other
        // holder of the old reference sees it empty.
        questList.Clear();
        questList = list;
        AddQuestStatus();
        SetImagesToQuests();
    }

    private void AddQuestStatus() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::AddQuestStatus");
        List<int> indexes = new List<int>();
        // Existing indexes are gathered first so statuses already saved are kept. The set isn't
        // updated inside the loop, so an index repeated in questList gets one new status per
        // occurrence.
        foreach (QuestStatus status in DailyQuestData.Instance.statusList) {
            indexes.Add(status.questIndex);
        }
        foreach (DailyQuestInfo quest in this.questList) {
            if (!indexes.Contains(quest.index)) {
                QuestStatus status = new QuestStatus();
                status.questIndex = quest.index;
                DailyQuestData.Instance.statusList.Add(status);
            }
        }
        DailyQuestData.Instance.SaveToDefaultPath();
    }

    private void SetImagesToQuests() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::SetImagesToQuests");
        foreach (DailyQuestInfo quest in this.questList) {
            // A later matching image overwrites an earlier one. A quest with no match keeps
            // whatever icon it had.
            foreach (QuestImageData data in this.images.data) {
                if (quest.index == data.index) {
                    quest.icon = data.image;
                }
            }
        }
    }

    public void CheckQuests() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::CheckQuests");
        achievedQuests.Clear();
        foreach (DailyQuestInfo quest in this.questList) {
            if (quest.Achieved() && !quest.IsShown() && quest.isDaily()) {
                this.achievedQuests.Add(quest);
            }
        }
    }

    /// <summary>
    /// Makes the quest rows anew under the given list, one per quest of today.
    /// </summary>
    public void CreateQuestRows(QuestConstruct rowPrefab, Transform rows) {
        // GetComponentsInChildren includes the container's own Transform at index 0, so the loop
        // starts at 1 to keep it. Nested children are in the array too. Destroy takes effect at
        // frame end.
        Transform[] old = rows.GetComponentsInChildren<Transform>(true);
        for (int i = 1; i < old.Length; i++) {
            Destroy(old[i].gameObject);
        }
        // Each handler is looked up once and shared by every new row.
        CoinsHandler coinsHandler = FindObjectOfType<CoinsHandler>();
        SoulsHandler soulsHandler = FindObjectOfType<SoulsHandler>();
        foreach (int index in DailyQuestData.Instance.todaysQuests) {
            QuestConstruct row = Instantiate(rowPrefab, rows);
            // Find gives null when no catalogue quest has this index, and the row then gets a null
            // currentInfo.
            row.currentInfo = questList.Find(x => x.index == index);
            row.coinsHandler = coinsHandler;
            row.soulsHandler = soulsHandler;
            row.UpdateIndex();
            row.UpdatePanel();
        }
    }

    public bool IsIntValue(DailyStatName stat) {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::IsIntValue");
        return !notInt.Contains(stat);
    }

    public bool GetIfAchieved(int index) {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::GetIfAchieved");
        DailyQuestInfo quest = questList.Find(x => {
            AndroidModel.AdInjectLog("xxz   DailyQuestList::'<GetIfAchieved>b__14_0'");
            return (x.index == index);
        });
        // An unknown index counts as not achieved.
        if (quest != null) {
            return quest.Achieved();
        }
        return false;
    }

    #region JSON
    private void SaveToJSON(string path) {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::SaveToJSON");
        // The directory is made before writing (no error if it exists). It is always the default
        // folder, whatever path is passed.
        Directory.CreateDirectory(Application.persistentDataPath + "/DailyQuests/");
        string data = JsonConvert.SerializeObject(this.questList, Formatting.Indented);
        File.WriteAllText(path, data);
    }

    private void LoadFromJSON(string path) {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::LoadFromJSON");
        // A missing file leaves the list as it is. A found one goes through SetList, so statuses
        // and icons are refreshed too.
        if (File.Exists(path)) {
            string data = File.ReadAllText(path);
            SetList(JsonConvert.DeserializeObject<List<DailyQuestInfo>>(data));
            MonoDebug.Log("Daily Quest list loaded", true);
        }
    }

    public void LoadFromDefaultPath() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::LoadFromDefaultPath");
        LoadFromJSON(Application.persistentDataPath + "/DailyQuests/" + "dailyQuestList" + ".json");
    }

    public void SaveToDefaultPath() {
        AndroidModel.AdInjectLog("xxz   DailyQuestList::SaveToDefaultPath");
        SaveToJSON(Application.persistentDataPath + "/DailyQuests/" + "dailyQuestList" + ".json");
    }
    #endregion
}
