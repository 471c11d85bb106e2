/*
 * Keeps a player's daily quest state and saves it as indented JSON in the persistent data folder.
 * That state is the three chosen quest indices, per-quest statuses, per-day statistics and the
 * reset timestamps. Awake loads the file and then adds any missing statistic entries. Assigning
 * ThisLoadTime runs the daily reset check, which wipes statistics and quests, draws a new trio and
 * sends a notification. Most changing methods end by rewriting the whole object to disk, and quest
 * definitions and type checks come from GlobalController.instance.dailyQuest, which must already
 * exist.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.IO;

public class DailyQuestData : ScriptableObject
{
    /// <summary>
    /// Cached instance; the Instance getter falls back to FindObjectOfType only while this is null
    /// or a destroyed Unity object.
    /// </summary>
    private static DailyQuestData _instance;

    [JsonProperty]
    public List<QuestStatus> statusList = new List<QuestStatus>();

    [JsonProperty]
    public List<int> todaysQuests = new List<int>();

    [JsonProperty]
    public bool changed0 = false, changed1 = false, changed2 = false;

    [JsonProperty]
    DateTime thisLoadTime;

    [JsonProperty]
    DateTime lastResetTime;

    public static DailyQuestData Instance
    {
        get
        {
            AndroidModel.AdInjectLog("xxz   DailyQuestData::get_Instance");
            if (!_instance)
            {
                _instance = FindObjectOfType<DailyQuestData>();
            }
            return _instance;
        }
        set
        {
            AndroidModel.AdInjectLog("xxz   DailyQuestData::set_Instance");
            _instance = value;
        }
    }

    /// <summary>
    /// After CheckStatList there is one entry per DailyStatName; the lookups below scan the list
    /// and act on every entry whose name matches.
    /// </summary>
    [JsonProperty]
    public List<DailyStatField> statisticList = new List<DailyStatField>();

    public DailyQuestData()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::.ctor");
    }

    /// <summary>
    /// JsonIgnore means loading from JSON fills the backing field directly; only assigning through
    /// this property runs CheckTime.
    /// </summary>
    [JsonIgnore]
    public DateTime ThisLoadTime
    {
        get
        {
            AndroidModel.AdInjectLog("xxz   DailyQuestData::get_ThisLoadTime");
            return thisLoadTime;
        }
        set
        {
            AndroidModel.AdInjectLog("xxz   DailyQuestData::set_ThisLoadTime");
            thisLoadTime = value;
            CheckTime();
        }
    }

    void CheckTime()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::CheckTime");
        // With a last reset at 08:00, a load at 05:59 the next day is 21.98 hours and does
        // nothing, while 06:00 is 22 hours and resets; the window then starts at that load, not at
        // a fixed clock time.
        if ((thisLoadTime - lastResetTime).TotalHours >= 22f)
        {
            lastResetTime = thisLoadTime;
            ClearData();
            GlobalController.instance.gameSettings.notifications.QuestNotification(1320);
            // Persists the new lastResetTime along with the cleared data.
            SaveToDefaultPath();
        }
    }


    void ClearData()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::ClearData");
        // Entries are kept but emptied and zeroed, so the set of statistic names stays complete
        // after a reset.
        foreach (DailyStatField d in statisticList)
        {
            d.ClearList();
            d.SetIntValue(0);
        }
        statusList.Clear();
        todaysQuests.Clear();

        changed0 = changed1 = changed2 = false;

        // todaysQuests was just cleared, so the Count == 0 guard in SetTodayQuests passes and a
        // new trio is drawn and saved.
        SetTodayQuests();
    }

    //make sure every field is there
    public void CheckStatList()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::CheckStatList");
        // Appends a field for each enum value with no matching entry; existing entries and their
        // values are left as they are.
        foreach (DailyStatName statName in (DailyStatName[])Enum.GetValues(typeof(DailyStatName)))
        {
            bool needToCreate = true;

            foreach (DailyStatField field in statisticList)
            {
                if (field.statName == statName)
                {
                    needToCreate = false;
                    break;
                }
            }
            if (needToCreate)
            {
                DailyStatField newDf = new DailyStatField();
                newDf.statName = statName;
                statisticList.Add(newDf);
            }

        }
        SaveToDefaultPath();
    }

    public void SetStatistic(DailyStatName stat, int value)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::SetStatistic");
        // Statistic changes are ignored while CustomMenu is below 5.
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) return;

        // Only int-typed statistics are accepted here; a mismatch logs an error and changes
        // nothing.
        if (!GlobalController.instance.dailyQuest.IsIntValue(stat))
        {
            MonoDebug.LogError("not int value", true);
            return;
        }

        foreach (DailyStatField field in statisticList)
        {
            if (field.statName == stat)
            {
                field.SetIntValue(value);
            }
        }
        SaveToDefaultPath();
    }

    /// <summary>
    /// String overload: appends the value to the statistic's list and rejects int-typed statistics.
    /// </summary>
    public void AddStatistic(DailyStatName stat, string value)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::AddStatistic");
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) return;

        if (GlobalController.instance.dailyQuest.IsIntValue(stat))
        {
            MonoDebug.LogError("not string value", true);
            return;
        }



        foreach (DailyStatField field in statisticList)
        {
            if (field.statName == stat)
            {
                field.AddListValue(value);
            }
        }
        SaveToDefaultPath();
    }

    /// <summary>
    /// Without an amount, the default of 1 counts a single occurrence.
    /// </summary>
    public void AddStatistic(DailyStatName stat, int value = 1)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::AddStatistic");
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) return;

        if (!GlobalController.instance.dailyQuest.IsIntValue(stat))
        {
            MonoDebug.LogError("not int value", true);
            return;
        }

        foreach (DailyStatField field in statisticList)
        {
            if (field.statName == stat)
            {
                field.AddIntValue(value);
            }
        }
        SaveToDefaultPath();
    }

    /// <summary>
    /// Unlike the set and add methods, this has no CustomMenu gate.
    /// </summary>
    public void ClearListStatistic(DailyStatName stat)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::ClearListStatistic");
        foreach (DailyStatField field in statisticList)
        {
            if (field.statName == stat)
            {
                field.ClearList();
            }
        }
        SaveToDefaultPath();
    }

    public void SetTodayQuests()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::SetTodayQuests");
        // Draws only when no quests are chosen and definitions exist; otherwise it just saves the
        // current state.
        if (todaysQuests.Count == 0 && GlobalController.instance.dailyQuest.questList.Count > 0)
        {
            List<DailyQuestInfo> viralQuest = GlobalController.instance.dailyQuest.questList.FindAll(x =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c'::'<SetTodayQuests>b__22_0'");
                return x.type == DailyQuestType.viral;
            });
            List<DailyQuestInfo> monetizationQuest = GlobalController.instance.dailyQuest.questList.FindAll(x =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c'::'<SetTodayQuests>b__22_1'");
                return x.type == DailyQuestType.monetization;
            });
            List<DailyQuestInfo> genuinuesQuest = GlobalController.instance.dailyQuest.questList.FindAll(x =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c'::'<SetTodayQuests>b__22_2'");
                return x.type == DailyQuestType.retention;
            });

            // The int overload of Random.Range excludes its maximum, so each pick lies in
            // 0..Count-1.
            int viralRng = UnityEngine.Random.Range(0, viralQuest.Count);
            int monetizationRng = UnityEngine.Random.Range(0, monetizationQuest.Count);
            int genuinuesRng = UnityEngine.Random.Range(0, genuinuesQuest.Count);


            todaysQuests.Add(viralQuest[viralRng].index);
            todaysQuests.Add(monetizationQuest[monetizationRng].index);
            todaysQuests.Add(genuinuesQuest[genuinuesRng].index);
        }

        SaveToDefaultPath();
    }

    public void CycleQuest(int index)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::CycleQuest");
        // Position of the given quest index in todaysQuests; the replacement is written there.
        int questIdx = todaysQuests.IndexOf(index);
        DailyQuestInfo newQuest = GlobalController.instance.dailyQuest.questList[UnityEngine.Random.Range(0, GlobalController.instance.dailyQuest.questList.Count)];
        // Accepts the random candidate only if it is not already chosen and has the same type as
        // questList[index]. Otherwise it retries while some unchosen quest of that type exists. If
        // none exists, todaysQuests is left unchanged.
        if (!todaysQuests.Contains(newQuest.index) && GlobalController.instance.dailyQuest.questList[index].type == newQuest.type)
        {

            todaysQuests[questIdx] = newQuest.index;
        }
        else if (GlobalController.instance.dailyQuest.questList.Exists(x => !todaysQuests.Contains(x.index) && x.type == GlobalController.instance.dailyQuest.questList[index].type))
        {
            // Each recursive call also saves, so one cycle may write the file several times.
            CycleQuest(index);
        }


        SaveToDefaultPath();
    }

    public void LoadFromJSON(string path)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::LoadFromJSON");
        // A missing file leaves the current in-memory values in place; PopulateObject fills this
        // existing object rather than creating a new one.
        if (File.Exists(path))
        {
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
            MonoDebug.Log("Daily Quest data loaded", true);
        }


    }
    public void SaveToJSON(string path)
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::SaveToJSON");
        // CreateDirectory does nothing if the folder already exists, so saving works on first run.
        Directory.CreateDirectory(Application.persistentDataPath + "/DailyQuests/");
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public void SaveToDefaultPath()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::SaveToDefaultPath");
        SaveToJSON(Application.persistentDataPath + "/DailyQuests/" + "dailyQuestData" + ".json");
    }

    /// <summary>
    /// Loads first so that CheckStatList adds only the entries absent from the file, then saves the
    /// completed list.
    /// </summary>
    public void Load()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::Load");
        LoadFromJSON(Application.persistentDataPath + "/DailyQuests/" + "dailyQuestData" + ".json");
        CheckStatList();
    }


    /// <summary>
    /// Unity calls Awake when this ScriptableObject instance is created or loaded, so data is read
    /// from disk before first use.
    /// </summary>
    void Awake()
    {
        AndroidModel.AdInjectLog("xxz   DailyQuestData::Awake");
        Load();
    }
}
