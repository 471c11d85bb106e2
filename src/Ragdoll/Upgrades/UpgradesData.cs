/*
 * Keeps weapon, shield and bonus upgrade progress in two UpgradesList objects, one for the local
 * player and one for the opponent, and applies upgrades from the tier settings in the global game
 * settings. Only the local list is read from and written to upgradesData.json under the persistent
 * data path. The opponent list is either passed in or filled with default entries, and it has its
 * own save method. Each Upgrade call picks a random field and adds a share of its tier value until
 * the tier's level count is reached. It then sets the tier's end values, moves to the next tier
 * and saves. RecountUpgrades rebuilds local values from the current settings.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Ragdoll.Upgrades
{
public class UpgradesData : ScriptableObject
{
    static UpgradesData _instance;

    /// <summary>
    /// When nothing is stored, or the stored asset was destroyed (Unity's bool conversion treats
    /// destroyed objects as false), looks one up with FindObjectOfType; the result is null if none
    /// is loaded.
    /// </summary>
    public static UpgradesData Instance
    {
        get
        {


            AndroidModel.AdInjectLog("xxz   UpgradesData::get_Instance");
            if (!_instance)
            {
                _instance = FindObjectOfType<UpgradesData>();
            }

            return _instance;
        }
        set
        {

            AndroidModel.AdInjectLog("xxz   UpgradesData::set_Instance");
            _instance = value;
        }
    }

    /// <summary>
    /// The only list that LoadFromJSON and SaveToJSON touch, and the one every Upgrade and Recount
    /// call changes.
    /// </summary>
    public UpgradesList localPlayer;


    /// <summary>
    /// Filled by SetBotUpgrades or replaced by SetOtherMultiUpgrades; written to disk only by
    /// SaveBotJSON.
    /// </summary>
    public UpgradesList otherPlayer;

    /// <summary>
    /// Both fields get an object here, so LoadFromJSON has something to merge into before any data
    /// is loaded.
    /// </summary>
    public UpgradesData()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::.ctor");
        localPlayer = new UpgradesList();
        otherPlayer = new UpgradesList();
    }


    #region WeaponsUpgrade
    /// <summary>
    /// Returns the first entry of that type in the chosen list, or null when the type has no entry;
    /// the Check*List methods add one entry per type.
    /// </summary>
    public WeaponUpgradeData GetUpgradeData(WeaponType type, bool isLocal)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::GetUpgradeData");
        if(isLocal)
        return localPlayer.weaponUpgrades.Find(x => x.type == type);
        else
        return otherPlayer.weaponUpgrades.Find(x => x.type == type);
    }

    /// <summary>
    /// Sets each listed field to the configured total for the tier instead of adding to it, so
    /// uneven shares from UpgradeK still end exactly on the setting's value. The tier is matched to
    /// tier1, tier2 or tier3 with Equals; a tier equal to none of them leaves the data unchanged.
    /// </summary>
    void SetEndTierValues(WeaponUpgradeTier tier, WeaponUpgradeData data, WeaponType type)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SetEndTierValues"); 
        WeaponUpgradeSetting setting = GlobalController.instance.gameSettings.upgradeSettings.GetUpgradeSettings(type);
        foreach (WeaponUpgradeFieldData fieldData in tier.fields)
        {
            if(tier.Equals(setting.tier1))
            {
                data.SetValue(fieldData.field, setting.GetTier1UpgradeValue(fieldData.field));
            }
            else if(tier.Equals(setting.tier2))
            {
                data.SetValue(fieldData.field, setting.GetTier2UpgradeValue(fieldData.field));
            }
            else if (tier.Equals(setting.tier3))
            {
                data.SetValue(fieldData.field, setting.GetTier3UpgradeValue(fieldData.field));
            }
        }
    }

    public void Upgrade(WeaponType type, out int id)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::Upgrade");
        // id stays 0 when nothing is upgraded.
        id = 0;
        WeaponUpgradeData data = GetUpgradeData(type, true);
        WeaponUpgradeTier tierData = GlobalController.instance.gameSettings.upgradeSettings.GetTierData(type, data.currentTier);

        // Draws an index from 0 up to the count of enum names minus one and casts it, which relies
        // on the enum's values running 0, 1, 2 without gaps.
        WeaponUpgradeField field = (WeaponUpgradeField)Random.Range(0, System.Enum.GetNames(typeof(WeaponUpgradeField)).Length);
        // Both the tier setting and the current data must accept the field; if either refuses, the
        // else branch tries again.
        if (tierData.ValueNotNull(field) && data.CanUpgradeField(field))
        {
            id = (int)field;
            data.level++;
            // Example with levelsToEndTier 5: the upgrades that raise level to 1 through 4 each
            // add one share, and the fifth sets the end values, resets level to 0 and raises
            // currentTier by one.
            if (data.level >= tierData.levelsToEndTier)
            {
                SetEndTierValues(tierData, data, type);
                data.level = 0;
                data.currentTier++;
                UpgradeStatistic(data.currentTier);
            }
            else
            {
                // The tier value is split into UpgradeK shares, so a field that gets more of the
                // tier's levels takes smaller steps.
                data.AddValue(field ,tierData.GetFieldValue(field)/UpgradeK(type, field, tierData));
            }
            // Only an applied upgrade counts toward the daily statistic and triggers a save.
            DailyQuestData.Instance.AddStatistic(DailyStatName.upgrade, 1);
            SaveToDefaultPath();
        }
        else
        {
            // Retries recursively with a new random field while the tier has any non-null value;
            // when all are null it returns with nothing changed.
            if(!tierData.AllValuesNull())
            Upgrade(type, out id);
        }
    }

    /// <summary>
    /// Divides the tier's levelsToEndTier among its fields: each gets levelsToEnd / count shares,
    /// and the remainder gives one extra to the fields with the largest absolute values. Example: 7
    /// levels over values 10, -30 and 20 gives k 2 and rem 1; by magnitude the order is -30, 20,
    /// 10, so -30 returns 3 and the other two return 2. With fewer levels than fields, k is 0 and
    /// the fields past the remainder still get 1. The tier must list at least one field.
    /// </summary>
    int UpgradeK(WeaponType type, WeaponUpgradeField field, WeaponUpgradeTier tierData)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::UpgradeK");
        int len = tierData.fields.Count;
        int levelsToEnd = tierData.levelsToEndTier;
        int k = levelsToEnd / len;
        int rem = levelsToEnd % len;

        List<WeaponUpgradeFieldData> orderedFields = new List<WeaponUpgradeFieldData>();
        orderedFields.AddRange(tierData.fields);
        // List.Sort is not stable, so fields of equal magnitude can come out in either order and
        // change which one gets the extra share.
        orderedFields.Sort((x, y) => Mathf.Abs(x.value).CompareTo(Mathf.Abs(y.value)));
        orderedFields.Reverse();
        if (orderedFields.IndexOf(orderedFields.Find(x => x.field == field)) < rem)
        {
            return k + 1;
        }
        else if (k < 1)
            return 1;
        else
            return k;
    }

    /// <summary>
    /// Adds a zeroed entry for each WeaponType missing from the chosen list and keeps existing
    /// entries in order. Afterwards it saves the local list, even when the bot list was the one
    /// checked.
    /// </summary>
    void CheckWeaponList(bool forBot)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::CheckWeaponList");
        foreach (WeaponType type in (WeaponType[])System.Enum.GetValues(typeof(WeaponType)))
        {
            bool hasntMatches = true;
            List<WeaponUpgradeData> weaponUpgrades;
            if(forBot)
            {
                weaponUpgrades = otherPlayer.weaponUpgrades;
            }
            else
            {
                weaponUpgrades = localPlayer.weaponUpgrades;
            }
            foreach (WeaponUpgradeData weaponData in weaponUpgrades)
            {
                if (weaponData.type == type)
                {
                    hasntMatches = false;
                    break;
                }
            }
            if(hasntMatches)
            {
                WeaponUpgradeData data = new WeaponUpgradeData(0, 0, 0, 0);
                data.type = type;
                weaponUpgrades.Add(data);
            }
        }
        SaveToDefaultPath();
    }

    #endregion

    #region ShieldUpgrade
    /// <summary>
    /// Shield version of the lookup; it also returns null for a type with no entry.
    /// </summary>
    public ShieldUpgradeData GetUpgradeData(ShieldType type, bool isLocal)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::GetUpgradeData");
        if(isLocal)
        return localPlayer.shieldUpgrades.Find(x => x.type == type);
        else
        return otherPlayer.shieldUpgrades.Find(x => x.type == type);
    }

    /// <summary>
    /// Same end-of-tier snapping as for weapons, using the shield settings.
    /// </summary>
    void SetEndTierValues(ShieldUpgradeTier tier, ShieldUpgradeData data, ShieldType type)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SetEndTierValues"); 
        ShieldUpgradeSetting setting = GlobalController.instance.gameSettings.upgradeSettings.GetUpgradeSettings(type);
        foreach (ShieldUpgradeFieldData fieldData in tier.fields)
        {
            if(tier.Equals(setting.tier1))
            {
                data.SetValue(fieldData.field, setting.GetTier1UpgradeValue(fieldData.field));
            }
            else if(tier.Equals(setting.tier2))
            {
                data.SetValue(fieldData.field, setting.GetTier2UpgradeValue(fieldData.field));
            }
            else if (tier.Equals(setting.tier3))
            {
                data.SetValue(fieldData.field, setting.GetTier3UpgradeValue(fieldData.field));
            }
        }
    }

    /// <summary>
    /// Same steps as the weapon Upgrade; id is the chosen ShieldUpgradeField as an int.
    /// </summary>
    public void Upgrade(ShieldType type, out int id)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::Upgrade");
        id = 0;
        ShieldUpgradeData data = GetUpgradeData(type, true);
        ShieldUpgradeTier tierData = GlobalController.instance.gameSettings.upgradeSettings.GetTierData(type, data.currentTier);

        ShieldUpgradeField field = (ShieldUpgradeField)Random.Range(0, System.Enum.GetNames(typeof(ShieldUpgradeField)).Length);
        if (tierData.ValueNotNull(field) && data.CanUpgradeField(field))
        {
            id = (int)field;
            data.level++;
            if (data.level >= tierData.levelsToEndTier)
            {
                SetEndTierValues(tierData, data, type);
                data.level = 0;
                data.currentTier++;
                UpgradeStatistic(data.currentTier);
            }
            else
            {
                data.AddValue(field ,tierData.GetFieldValue(field)/UpgradeK(type, field, tierData));
            }
            DailyQuestData.Instance.AddStatistic(DailyStatName.upgrade, 1);
            SaveToDefaultPath();
        }
        else
        {
            if(!tierData.AllValuesNull())
            Upgrade(type, out id);
        }
    }

    /// <summary>
    /// Same share split as the weapon UpgradeK, applied to shield fields.
    /// </summary>
    int UpgradeK(ShieldType type, ShieldUpgradeField field, ShieldUpgradeTier tierData)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::UpgradeK");
        int len = tierData.fields.Count;
        int levelsToEnd = tierData.levelsToEndTier;
        int k = levelsToEnd / len;
        int rem = levelsToEnd % len;
        List<ShieldUpgradeFieldData> orderedFields = new List<ShieldUpgradeFieldData>();
        orderedFields.AddRange(tierData.fields);
        orderedFields.Sort((x, y) => Mathf.Abs(x.value).CompareTo(Mathf.Abs(y.value)));
        orderedFields.Reverse();
        if (orderedFields.IndexOf(orderedFields.Find(x => x.field == field)) < rem)
        {
            return k + 1;
        }
        else if (k < 1)
            return 1;
        else
            return k;
    }

    /// <summary>
    /// Adds a default-constructed entry for each ShieldType that is missing from the chosen list,
    /// then saves the local list.
    /// </summary>
    void CheckShieldList(bool forBot)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::CheckShieldList");
        foreach (ShieldType type in (ShieldType[])System.Enum.GetValues(typeof(ShieldType)))
        {
            bool hasntMatches = true;
            List<ShieldUpgradeData> shieldUpgrades;
            if(forBot)
            {
                shieldUpgrades = otherPlayer.shieldUpgrades;
            }
            else
            {
                shieldUpgrades = localPlayer.shieldUpgrades;
            }
            foreach (ShieldUpgradeData shieldData in shieldUpgrades)
            {
                if (shieldData.type == type)
                {
                    hasntMatches = false;
                    break;
                }
            }
            if(hasntMatches)
            {
                ShieldUpgradeData data = new ShieldUpgradeData();
                data.type = type;
                shieldUpgrades.Add(data);
            }
        }
        SaveToDefaultPath();
    }


    #endregion



    #region BonusUpgrade
    /// <summary>
    /// Bonus version of the lookup, returning null for an absent type.
    /// </summary>
    public BonusUpgradeData GetUpgradeData(BonusType type, bool isLocal)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::GetUpgradeData");
        if(isLocal)
        return localPlayer.bonusUpgrades.Find(x => x.type == type);
        else
        return otherPlayer.bonusUpgrades.Find(x => x.type == type);
    }

    void SetEndTierValues(BonusUpgradeTier tier, BonusUpgradeData data, BonusType type)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SetEndTierValues"); 
        BonusUpgradeSetting setting = GlobalController.instance.gameSettings.upgradeSettings.GetUpgradeSettings(type);
        foreach (BonusUpgradeFieldData fieldData in tier.fields)
        {
            if(tier.Equals(setting.tier1))
            {
                data.SetValue(fieldData.field, setting.GetTier1UpgradeValue(fieldData.field));
            }
            else if(tier.Equals(setting.tier2))
            {
                data.SetValue(fieldData.field, setting.GetTier2UpgradeValue(fieldData.field));
            }
            else if (tier.Equals(setting.tier3))
            {
                data.SetValue(fieldData.field, setting.GetTier3UpgradeValue(fieldData.field));
            }
        }
    }

    /// <summary>
    /// Same steps as the weapon Upgrade, with bonus fields and settings.
    /// </summary>
    public void Upgrade(BonusType type, out int id)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::Upgrade");
        id = 0;
        BonusUpgradeData data = GetUpgradeData(type, true);
        BonusUpgradeTier tierData = GlobalController.instance.gameSettings.upgradeSettings.GetTierData(type, data.currentTier);

        BonusUpgradeField field = (BonusUpgradeField)Random.Range(0, System.Enum.GetNames(typeof(BonusUpgradeField)).Length);
        if (tierData.ValueNotNull(field) && data.CanUpgradeField(field))
        {
            id = (int)field;
            data.level++;
            if (data.level >= tierData.levelsToEndTier)
            {
                SetEndTierValues(tierData, data, type);
                data.level = 0;
                data.currentTier++;
                UpgradeStatistic(data.currentTier);
            }
            else
            {
                data.AddValue(field ,tierData.GetFieldValue(field)/UpgradeK(type, field, tierData));
            }
            DailyQuestData.Instance.AddStatistic(DailyStatName.upgrade, 1);
            SaveToDefaultPath();
        }
        else
        {
            if(!tierData.AllValuesNull())
            Upgrade(type, out id);
        }
    }

    int UpgradeK(BonusType type, BonusUpgradeField field, BonusUpgradeTier tierData)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::UpgradeK");
        int len = tierData.fields.Count;
        int levelsToEnd = tierData.levelsToEndTier;
        int k = levelsToEnd / len;
        int rem = levelsToEnd % len;
        List<BonusUpgradeFieldData> orderedFields = new List<BonusUpgradeFieldData>();
        orderedFields.AddRange(tierData.fields);
        orderedFields.Sort((x, y) => Mathf.Abs(x.value).CompareTo(Mathf.Abs(y.value)));
        orderedFields.Reverse();
        if (orderedFields.IndexOf(orderedFields.Find(x => x.field == field)) < rem)
        {
            return k + 1;
        }
        else if (k < 1)
            return 1;
        else
            return k;
    }

    /// <summary>
    /// Adds a default-constructed entry for each BonusType that is missing, then saves the local
    /// list.
    /// </summary>
    void CheckBonusList(bool forBot)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::CheckBonusList");
        foreach (BonusType type in (BonusType[])System.Enum.GetValues(typeof(BonusType)))
        {
            bool hasntMatches = true;
            List<BonusUpgradeData> bonusUpgrades;
            if(forBot)
            {
                bonusUpgrades = otherPlayer.bonusUpgrades;
            }
            else
            {
                bonusUpgrades = localPlayer.bonusUpgrades;
            }
            foreach (BonusUpgradeData bonusData in bonusUpgrades)
            {
                if (bonusData.type == type)
                {
                    hasntMatches = false;
                    break;
                }
            }
            if(hasntMatches)
            {
                BonusUpgradeData data = new BonusUpgradeData();
                data.type = type;
                bonusUpgrades.Add(data);
            }
        }
        SaveToDefaultPath();
    }


    #endregion








    /// <summary>
    /// Receives the tier just reached. The upgrade statistic rises once when tier 1 is reached
    /// while it is still below 1, and again on each tier 3 once it is at least 1; tier 2 changes
    /// nothing. Example: a stat of 0 becomes 1 at tier 1, then 2 at a later tier 3.
    /// </summary>
    void UpgradeStatistic(int tier)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::UpgradeStatistic");
        if(tier == 3 && PlayFabStats.instance.GetStatistic(StatName.upgrade) >= 1)
        {
            PlayFabStats.instance.IncrementLocalStat(StatName.upgrade, 1, true);
            PlayFabStats.instance.ShowNewAchievements();
        }
        
        if(tier == 1 && PlayFabStats.instance.GetStatistic(StatName.upgrade) < 1)
        {
            PlayFabStats.instance.IncrementLocalStat(StatName.upgrade, 1, true);
            PlayFabStats.instance.ShowNewAchievements();
        }
    }

    /// <summary>
    /// Rebuilds every local value from the current settings, then saves once more after any saves
    /// made by replayed upgrades.
    /// </summary>
    public void RecountUpgrades()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::RecountUpgrades");
        RecountWeapons();
        RecountBonuses();
        RecountShield();
        SaveToDefaultPath();
        MonoDebug.Log("Recounted", true);
    }

    /// <summary>
    /// For each weapon it clears the values, adds the full field values of every finished tier from
    /// 0 to oldTier-1, and restores the tier. It then replays the old level count through Upgrade.
    /// Upgrade draws fields at random, so replayed levels can land on other fields than before;
    /// only the number of levels is kept.
    /// </summary>
    void RecountWeapons()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::RecountWeapons");
        foreach (WeaponUpgradeData data in localPlayer.weaponUpgrades)
        {
            int oldTier = data.currentTier;
            int oldLevel = data.level;
            data.ClearAll();
            for (int i = 0; i < oldTier; i++)
            {
                foreach (WeaponUpgradeFieldData field in GlobalController.instance.gameSettings.upgradeSettings.GetTierData(data.type, i).fields)
                {
                    data.AddValue(field.field, field.value);
                }
                // Set only when at least one tier was finished, since the loop does not run for
                // oldTier 0.
                data.currentTier = oldTier;
            }
            // Partial levels are replayed only below tier 3. Each replayed call takes the full
            // Upgrade path, including the daily statistic and a save.
            if (oldTier < 3)
            {
                for (int i = 0; i < oldLevel; i++)
                {
                    int id = 0;
                    Upgrade(data.type, out id);
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as RecountWeapons, for bonus entries.
    /// </summary>
    void RecountBonuses()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::RecountBonuses");
        foreach (BonusUpgradeData data in localPlayer.bonusUpgrades)
        {
            int oldTier = data.currentTier;
            int oldLevel = data.level;
            data.ClearAll();
            for (int i = 0; i < oldTier; i++)
            {
                foreach (BonusUpgradeFieldData field in GlobalController.instance.gameSettings.upgradeSettings.GetTierData(data.type, i).fields)
                {
                    data.AddValue(field.field, field.value);
                }
                data.currentTier = oldTier;
            }
            if (oldTier < 3)
            {
                for (int i = 0; i < oldLevel; i++)
                {
                    int id = 0;
                    Upgrade(data.type, out id);
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as RecountWeapons, for shield entries.
    /// </summary>
    void RecountShield()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::RecountShield");
        foreach (ShieldUpgradeData data in localPlayer.shieldUpgrades)
        {
            int oldTier = data.currentTier;
            int oldLevel = data.level;
            data.ClearAll();
            for (int i = 0; i < oldTier; i++)
            {
                foreach (ShieldUpgradeFieldData field in GlobalController.instance.gameSettings.upgradeSettings.GetTierData(data.type, i).fields)
                {
                    data.AddValue(field.field, field.value);
                }
                data.currentTier = oldTier;
            }
            if (oldTier < 3)
            {
                for (int i = 0; i < oldLevel; i++)
                {
                    int id = 0;
                    Upgrade(data.type, out id);
                }
            }
        }
    }

    /// <summary>
    /// Merges the file into the existing localPlayer with Json.NET; if the file is missing, the
    /// data stays as it is. With default settings, Json.NET adds items from the file to lists that
    /// already exist instead of replacing them. Entries already present therefore stay ahead of the
    /// loaded ones.
    /// </summary>
    public void LoadFromJSON(string path)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::LoadFromJSON");
        if (File.Exists(path))
        {
            JsonConvert.PopulateObject(File.ReadAllText(path), localPlayer);
            Debug.Log("Upgrades Data loaded");
        }
    }

    public void SaveToJSON(string path)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SaveToJSON");
        // Overwrites the whole file with the local list as indented JSON.
        File.WriteAllText(path, JsonConvert.SerializeObject(localPlayer, Formatting.Indented));
    }

    /// <summary>
    /// Writes the opponent's list to its own file, apart from the local save.
    /// </summary>
    public void SaveBotJSON()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SaveBotJSON");
        Debug.Log("Saving bot upgrades data");
        File.WriteAllText(Application.persistentDataPath + "/upgradesDataBot.json", JsonConvert.SerializeObject(otherPlayer, Formatting.Indented));
    }

    public void SaveToDefaultPath()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SaveToDefaultPath");
        SaveToJSON(Application.persistentDataPath + "/upgradesData.json");
    }



    /// <summary>
    /// Unity calls Awake on a ScriptableObject when the instance is created or loaded, so local
    /// data is read at that point.
    /// </summary>
    private void Awake()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::Awake");
        Load();
    }

    /// <summary>
    /// The file must be read before the Check calls. Default entries added first would stay ahead
    /// of the merged ones, and GetUpgradeData would return them. The Check calls also rewrite the
    /// file with an entry for every type.
    /// </summary>
    public void Load()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::Load");
        LoadFromJSON(Application.persistentDataPath + "/upgradesData.json");
        CheckWeaponList(false);
        CheckShieldList(false);
        CheckBonusList(false);
    }

    /// <summary>
    /// Gives the opponent list an entry per type before handing over to SetBotSettings; each Check
    /// call also writes the local file.
    /// </summary>
    public void SetBotUpgrades()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SetBotUpgrades");
        CheckWeaponList(true);
        CheckShieldList(true);
        CheckBonusList(true);
        GlobalController.instance.gameSettings.upgradeSettings.SetBotSettings();
    }

    /// <summary>
    /// Swaps in an empty local list without saving, so the file keeps the old data until the next
    /// save. otherPlayer is left as it is.
    /// </summary>
    internal void ClearData()
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::ClearData");
        localPlayer = new UpgradesList();
    }

    /// <summary>
    /// Replaces the opponent's list outright with no Check pass, so lookups on it return null for
    /// types the list lacks.
    /// </summary>
    public void SetOtherMultiUpgrades(UpgradesList list)
    {

        AndroidModel.AdInjectLog("xxz   UpgradesData::SetOtherMultiUpgrades");
        otherPlayer = list;
    }
}
}
