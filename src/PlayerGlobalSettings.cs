/*
 * Holds the player's persistent progress, currency, options and purchase flags in one
 * ScriptableObject reached through Instance, and stores it as indented JSON in settings.json under
 * Application.persistentDataPath. On Awake it loads that file, or writes the current values when
 * the file is absent, then applies a gdpr rule and picks the selected character. Only the fields
 * marked JsonProperty are written; the properties wrapping them and the match and PvP fields are
 * JsonIgnore and live only in memory. Character lookups rebuild a list of CharacterObject
 * instances, one per HeroType value, on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using Object = UnityEngine.Object;

public class PlayerGlobalSettings : ScriptableObject
{
    /// <summary>
    /// Cached result of the first lookup in Instance; the setter can replace it directly.
    /// </summary>
    private static PlayerGlobalSettings _instance;

    /// <summary>
    /// These initial values, such as 500 points and 5 energy, are what Load writes to a new
    /// settings.json when none exists.
    /// </summary>
    [JsonProperty] private int points = 500;

    [JsonProperty] private int energy = 5;

    [JsonProperty] private int souls = 0;

    /// <summary>
    /// Starts at DateTime.MaxValue; the TimeEnergy getter only substitutes the current time when
    /// this holds DateTime.MinValue, for example after loading JSON that contains that value.
    /// </summary>
    [JsonProperty] private DateTime timeEnergy = DateTime.MaxValue;

    /// <summary>
    /// May be null after loading; OpenedPacks creates an empty list on first read.
    /// </summary>
    [JsonProperty] private List<int> openedPacks;

    [JsonProperty] private int controlsType = 1;

    [JsonProperty] private bool sound = true;

    [JsonProperty] private bool music = true;

    [JsonProperty] private bool vibro = true;

    [JsonProperty] private int tutorialsFinished;

    [JsonProperty] private int customMenu;

    [JsonProperty] private bool noAds;

    [JsonProperty] private int winCountForAds;

    [JsonProperty] private int winCountForAdsPvP;

    [JsonProperty] private bool premium;

    [JsonProperty] private DateTime premiumTime = DateTime.MinValue;

    [JsonProperty] private bool gdpr = false;

    [JsonProperty] private int EnteringInMenuCount;

    [JsonProperty] private DateTime StarterPackStart;

    [JsonProperty] private bool isStarterShowed;

    [JsonProperty] private bool isStarterPurchased;
    [JsonProperty] private bool isMasterPurchased;

    [JsonProperty] private DateTime MasterPackStart;

    [JsonProperty] private bool isMasterShowed;

    [JsonProperty] private DateTime VIPPackStart;

    [JsonProperty] private DateTime firstPlay;

    [JsonProperty] private bool firstPlayDateSaved;

    [JsonProperty] private bool ShowMasterBannerFirstTimeOnGO;

    [JsonProperty] private bool rateFirstTimeShowed;

    [JsonProperty] private int winCountForStarterPack;

    [JsonProperty] private List<string> easyLevelsPlays = new List<string>();

    [JsonProperty] private List<string> levelsPlays = new List<string>();

    public static PlayerGlobalSettings Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a destroyed
            // cached instance triggers a new search among loaded objects.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerGlobalSettings>();
            }

            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Public and marked JsonProperty, so it is saved with the settings, unlike the JsonIgnore
    /// fields below, which are never written to settings.json.
    /// </summary>
    [JsonProperty] public List<NotificationSettings> notifications = new List<NotificationSettings>();
    [JsonIgnore] public Dictionary<int, int> matchData = new Dictionary<int, int>();
    [JsonIgnore] public int matchPoints;
    [JsonIgnore] public string lastLevel;
    [JsonIgnore] public int botLevel;
    [JsonIgnore] public bool isFromPvp;
    [JsonIgnore] public List<int> pvpPlayedLevels = new List<int>();

    [JsonIgnore]
    public int Points
    {
        get { return points; }
        set { points = value; }
    }

    [JsonIgnore]
    public int Energy
    {
        get { return energy; }
        set
        {
            // Negative values clamp to zero: setting -3 stores 0, while 7 stores 7.
            if (value < 0)
            {
                energy = 0;
            }
            else
            {
                energy = value;
            }
        }
    }

    [JsonIgnore]
    public int Souls
    {
        get { return souls; }
        set { souls = value; }
    }

    [JsonIgnore]
    public DateTime TimeEnergy
    {
        get
        {
            // Reading has a side effect here: a MinValue timestamp is replaced by DateTime.Now and
            // the whole settings object is written to disk before returning.
            if (timeEnergy == DateTime.MinValue)
            {
                timeEnergy = DateTime.Now;
                SaveToDefaultPath();
                return timeEnergy;
            }

            return timeEnergy;
        }
        set { timeEnergy = value; }
    }

    [JsonIgnore]
    public List<int> OpenedPacks
    {
        get
        {
            // Lazy creation lets callers add to the result without a null check, and the new list
            // is then the one serialized.
            if (openedPacks == null)
            {
                openedPacks = new List<int>();
            }

            return openedPacks;
        }
        set { openedPacks = value; }
    }

    [JsonIgnore]
    public int ControlsType
    {
        get { return controlsType; }
        set { controlsType = value; }
    }

    [JsonIgnore]
    public bool Sound
    {
        get { return sound; }
        set { sound = value; }
    }

    [JsonIgnore]
    public bool Music
    {
        get { return music; }
        set { music = value; }
    }

    [JsonIgnore]
    public bool Vibro
    {
        get { return vibro; }
        set { vibro = value; }
    }

    [JsonIgnore]
    public int TutorialsFinished
    {
        get { return tutorialsFinished; }
        set { tutorialsFinished = value; }
    }

    [JsonIgnore]
    public int CustomMenu
    {
        get { return customMenu; }
        set { customMenu = value; }
    }

    [JsonIgnore]
    public bool NoAds
    {
        get { return noAds; }
        set { noAds = value; }
    }

    [JsonIgnore]
    public int WinCountForAds
    {
        get { return winCountForAds; }
        set { winCountForAds = value; }
    }

    [JsonIgnore]
    public int WinCountForAdsPvP
    {
        get { return winCountForAdsPvP; }
        set { winCountForAdsPvP = value; }
    }

    [JsonIgnore]
    public bool Premium
    {
        get { return premium; }
        set { premium = value; }
    }

    [JsonIgnore]
    public DateTime PremiumTime
    {
        get { return premiumTime; }
        set { premiumTime = value; }
    }

    [JsonIgnore]
    public bool Gdpr
    {
        get { return gdpr; }
        set { gdpr = value; }
    }

    [JsonIgnore]
    public int enteringInMenuCount
    {
        get { return EnteringInMenuCount; }
        set { EnteringInMenuCount = value; }
    }

    [JsonIgnore]
    public DateTime starterPackStart
    {
        get { return StarterPackStart; }
        set { StarterPackStart = value; }
    }

    [JsonIgnore]
    public bool IsStarterShowed
    {
        get { return isStarterShowed; }
        set { isStarterShowed = value; }
    }

    [JsonIgnore]
    public bool IsStarterPurchased
    {
        get { return isStarterPurchased; }
        set { isStarterPurchased = value; }
    }
    
    [JsonIgnore]
    public bool IsMasterPurchased
    {
        get { return isMasterPurchased; }
        set { isMasterPurchased = value; }
    }

    [JsonIgnore]
    public DateTime masterPackStart
    {
        get { return MasterPackStart; }
        set { MasterPackStart = value; }
    }

    [JsonIgnore]
    public bool IsMasterShowed
    {
        get { return isMasterShowed; }
        set { isMasterShowed = value; }
    }

    [JsonIgnore]
    public DateTime vIPPackStart
    {
        get { return VIPPackStart; }
        set { VIPPackStart = value; }
    }
    
    [JsonIgnore]
    public DateTime FirstPlay
    {
        get { return firstPlay; }
        set { firstPlay = value; }
    }

    [JsonIgnore]
    public bool FirstPlayDateSaved
    {
        get { return firstPlayDateSaved; }
        set { firstPlayDateSaved = value; }
    }
    
    [JsonIgnore]
    public bool showMasterBannerFirstTimeOnGO
    {
        get { return ShowMasterBannerFirstTimeOnGO; }
        set { ShowMasterBannerFirstTimeOnGO = value; }
    }
    
    [JsonIgnore]
    public bool RateFirstTimeShowed
    {
        get { return rateFirstTimeShowed; }
        set { rateFirstTimeShowed = value; }
    }
    
    [JsonIgnore]
    public int WinCountForStarterPack
    {
        get { return winCountForStarterPack; }
        set { winCountForStarterPack = value; }
    }
    
    [JsonIgnore]
    public List<string> EasyLevelsPlays
    {
        get { return easyLevelsPlays; }
        set { easyLevelsPlays = value; }
    }

    [JsonIgnore]
    public List<string> LevelsPlays
    {
        get { return levelsPlays; }
        set { levelsPlays = value; }
    }

    public void LoadFromJSON(string path)
    {
        // PopulateObject overwrites only the members present in the JSON, so anything missing
        // keeps its current value; with Newtonsoft's default settings existing lists are reused
        // and loaded items are appended to them.
        JsonConvert.PopulateObject(File.ReadAllText(path), this);
        MonoDebug.Log("Player Settings loaded");
    }

    public void SaveToJSON(string path)
    {
        MonoDebug.Log("Saving game settings to " + path);
        // WriteAllText replaces any existing file, so each save writes the complete current state.
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public void SaveToDefaultPath()
    {
        // Same path that Load reads, so saves made here are picked up on the next load.
        SaveToJSON(Application.persistentDataPath + "/settings.json");
    }

    public void Load()
    {
        // A missing file is created from the current in-memory values, so a first run persists the
        // field defaults instead of reading anything.
        if (!File.Exists(Application.persistentDataPath + "/settings.json"))
        {
            File.WriteAllText(Application.persistentDataPath + "/settings.json",
                JsonConvert.SerializeObject(this, Formatting.Indented));
        }
        else
        {
            LoadFromJSON(Application.persistentDataPath + "/settings.json");
        }

        // All three conditions must hold: customMenu 5 and tutorialsFinished 2 with gdpr false
        // sets gdpr and saves at once; customMenu 4 leaves it unchanged, and the block does not
        // run while gdpr stays true.
        if (customMenu >= 5 && tutorialsFinished >= 2 && !gdpr)
        {
            gdpr = true;
            SaveToDefaultPath();
        }
        
        // Comes last so currentData is set whenever Load finishes, whichever branch ran.
        LoadSelectedCharacter();
    }

    private void Awake()
    {
        // Unity calls Awake when the ScriptableObject instance is created or loaded, so settings
        // are read from disk at that point without an explicit call.
        Load();
    }

    //char
    
    [JsonIgnore] private CharacterObject currentData;
    /// <summary>
    /// Takes the first character that is both unlocked and selected, in enum value order; if none
    /// qualifies, currentData becomes null and GetCurrentType falls back to HeroType.Man.
    /// </summary>
    internal void LoadSelectedCharacter()
    {
        currentData = DataSet().Find(a => a.isUnlocked == true && a.isSelected == true);
    }

    internal CharacterObject GetCharacterByType(HeroType heroType)
    {
        // Builds a fresh data set on each call and returns the first entry with the given type, or
        // null if none matches.
        return DataSet().Find(a =>
        {
            return a.characterType == heroType;
        });
    }

    List<CharacterObject> DataSet()
    {
        // Nothing is cached: every caller rebuilds the list, so each lookup method here pays for
        // one load per HeroType value.
        var data = new List<CharacterObject>();

        string path = PathManager.GetCharacterPath();
        
        // Enum.GetValues returns values in ascending numeric order, which fixes the list order and
        // so which entry Find returns first.
        foreach (HeroType value in Enum.GetValues(typeof(HeroType)))
        {
            string name = value.ToString();

            var instance = CreateInstance<CharacterObject>();
            // The type is assigned before LoadManager.Load receives the instance, together with
            // the enum name and the character path.
            instance.characterType = value;
            data.Add(LoadManager.Load(instance, name, path));
            // HideAndDontSave keeps the runtime-created instance out of the hierarchy and out of
            // saved scenes; it is applied after the loaded result is added.
            instance.hideFlags = HideFlags.HideAndDontSave;
        }

        return data;
    }

    internal HeroType GetCurrentType()
    {
        if (currentData == null)
            return HeroType.Man;
        return currentData.characterType;
    }

    internal CharacterObject GetCurrentObject()
    {
        // Matches by name string: GetName returns characterType.ToString(), so an object of type
        // Man matches when GetCurrentType returns Man.
        return DataSet().Find(o => o.GetName() == GetCurrentType().ToString());
    }

    internal bool IsGirl(HeroType hero)
    {
        // Reads isGirl from the first entry whose type matches hero in a newly built data set.
        return DataSet().Find(a => a.characterType == hero).isGirl;
    }
}
