/*
 * Loads achievement and daily quest definitions, merges them with the player's statistics and
 * saved achievement status from PlayFab, and then shows a panel of newly earned achievement tiers
 * and completed daily quests. GetPlayerCombinedInfo is the entry point. Its success callback fills
 * the shared AchievementListData asset in a fixed order: definitions, quests, statistics, saved
 * status, then login time. After that it attaches images and runs GetNewAchievements.
 * GetNewAchievements queues at most one tier per achievement and builds hidden icons keyed 1..n in
 * iconList. ShowNewAchievements then fades in the panel, a coroutine reveals the icons one by one,
 * and HideAchievements and HideQuests animate everything out again. The showingAchievemets flag
 * blocks a second run while the panel is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.UI;
using Ragdoll.Upgrades;
using Ragdoll.Settings;
using Ragdoll.Offers;

public class AchievementList : MonoBehaviour
{
    public GameObject slidePlane;
    /// <summary>
    /// Shared data asset taken from GlobalController in Start; every method that reads or fills
    /// achievements works on this one object, so Start must run before GetPlayerCombinedInfo.
    /// </summary>
    AchievementListData dataAsset;
    /// <summary>
    /// Saved per-achievement tier flags read from the AchievementStatus user data; it starts empty,
    /// and that empty list is what SetDefaultAchievements uploads when no saved status exists.
    /// </summary>
    List<AchievementStatus> statusList;
    /// <summary>
    /// Achievements with unseen tiers found in one GetNewAchievements pass, keyed by the
    /// AchievementInfo object and mapped to the tier numbers to show; cleared at the start of each
    /// pass.
    /// </summary>
    Dictionary<AchievementInfo, List<int>> newAchievements;
    /// <summary>
    /// Hidden icon objects keyed by a running number starting at 1; the reveal and hide loops walk
    /// keys 1..Count, so keys must stay consecutive from 1.
    /// </summary>
    Dictionary<int, GameObject> iconList;
    public GameObject redButton;
    public GameObject bronze;
    public GameObject silver;
    public GameObject gold;
    public GameObject iconHolder;
    public GameObject questIcon;
    public HorizontalLayoutGroup questLayout;
    /// <summary>
    /// Row prefabs of the achievements and quests screens and the lists they are made under.
    /// </summary>
    public AchievementConstruct achievementRow;
    public Transform achievementRows;
    public QuestConstruct questRow;
    public Transform questRows;
    public SLayout newAchPanel;
    public SLayout[] tapeS;
    public Transform achLayout;
    /// <summary>
    /// Caps how many tier icons are created in one pass; icons numbered above it are skipped
    /// entirely.
    /// </summary>
    public int maxIconsOnLayout;
    public VerticalLayoutGroup vertGroup;
    /// <summary>
    /// Top padding of vertGroup when only one section (achievements or quests) is shown; twoPadding
    /// is used when both are.
    /// </summary>
    public int onePadding;
    public int twoPadding;
    public float panelAnimTime;
    /// <summary>
    /// Real-time seconds between revealing one achievement icon and the next.
    /// </summary>
    public float waitBetween;
    /// <summary>
    /// True from the moment the panel starts to show until its hide animation completes;
    /// GetNewAchievements does nothing while it is set.
    /// </summary>
    internal bool showingAchievemets;
    private bool newQuests;
    private bool newAch;
    private SLayout layout;

    private GameSettingsMenu gameSettings;
    private string appVersion;
    bool recounted;

    /// <summary>
    /// Collections are created here so they exist before Start or any PlayFab callback touches
    /// them.
    /// </summary>
    public AchievementList()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::.ctor");
        statusList = new List<AchievementStatus>();
        newAchievements = new Dictionary<AchievementInfo, List<int>>();
        iconList = new Dictionary<int, GameObject>();
    }

    // Start is called before the first frame update
    void Start()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::Start");
        this.dataAsset = GlobalController.instance.achievements;
        this.layout = GetComponent<SLayout>();
        this.gameSettings = FindObjectOfType<GameSettingsMenu>();
        // The panel starts fully transparent and inactive, so ShowNewAchievements can fade it in
        // from alpha 0.
        this.newAchPanel.color = new Color(1,1,1,0);
        this.newAchPanel.gameObject.SetActive(false);
        // Both layouts stay hidden until CreateIconObj or CheckNewQuests turns one on.
        SetLayouts(false);
        AndroidModel.InitAndroidCustomAPI();
    }

    /// <summary>
    /// Requests title data, user data, statistics and the profile with last login in one PlayFab
    /// call; the rest of the flow runs from the success callback.
    /// </summary>
    public void GetPlayerCombinedInfo()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::GetPlayerCombinedInfo");
        // Clearing first means the Count check in the callback reflects only what this call loads.
        dataAsset.achievements.Clear();
        var showProfile = new PlayerProfileViewConstraints 
        {
            ShowLastLogin = true,
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request: new GetPlayerCombinedInfoRequest
        {
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetTitleData = true,
                GetUserData = true,
                GetPlayerStatistics = true,
                GetPlayerProfile = true,
                ProfileConstraints = showProfile,
            },
        },
            resultCallback: result =>
            {
                AndroidModel.AdInjectLog("xxz   AchievementList::'<GetPlayerCombinedInfo>b__0_0'");
                // Writes the whole result as indented JSON under persistentDataPath, creating the
                // DailyQuests folder first on a fresh install.
                Directory.CreateDirectory(Application.persistentDataPath + "/DailyQuests");
                File.WriteAllText(Application.persistentDataPath+"/DailyQuests/uestList_.json",JsonConvert.SerializeObject(result, Formatting.Indented));
                // Achievement definitions and the daily quest list are read from the same file;
                // each setter only looks at keys with its own prefix.
                SetTitleData(AndroidModel.readAndroidJsonFile("zalnebex/Achievements.json"));
                SetQuestList(AndroidModel.readAndroidJsonFile("zalnebex/Achievements.json"));
                // Statistics are applied after definitions exist, because SetStatistics writes
                // into the loaded AchievementInfo objects; user data follows for the same reason.
                SetStatistics(result.InfoResultPayload.PlayerStatistics);
                SetUserData(result.InfoResultPayload.UserData);
                SetLoginTime(result.InfoResultPayload.PlayerProfile);
                // An empty list here means no AchievementList key was found, and the whole request
                // is sent again from the start five seconds later.
                if (dataAsset.achievements.Count > 0)
                {
                    PlayFabLogin login =  FindObjectOfType<PlayFabLogin>();
                    SetImagesToAchievements();
                    // The multiplayer button is turned on only once at least two tutorials are
                    // finished and a PlayFabLogin exists in the scene.
                    if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2 && login != null)
                    {
                        login.SetMpButton(true);
                    }
                    FindObjectOfType<GameSettingsMenu>().CheckRedButton();
                    // When the testXP statistic is still 0 and exactly one tutorial is finished,
                    // the first tutorial achievement is marked and uploaded before
                    // GetNewAchievements looks for new tiers.
                    if (PlayFabStats.instance.GetStatistic(StatName.testXP) == 0 && PlayerGlobalSettings.Instance.TutorialsFinished == 1)
                    {
                        PlayFabStats.instance.SetTutorialAchievement(1, true);
                        PlayFabStats.instance.UploadStat(StatName.testXP);
                    }
                    GetNewAchievements();
                    // the rows after the new tiers are counted, so that a reached tier can be claimed
                    CreateAchievementRows();
                }
                else
                {
                    MonoDebug.Log("no achievements loaded, loading again");
                    Invoke("GetPlayerCombinedInfo", 5f);
                }
            },
            errorCallback: error =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c__14'::'<GetPlayerCombinedInfo>b__0_1'");
                MonoDebug.Log("Got error getting request: " + error.GenerateErrorReport());
            });
        
    }

    void SetLoginTime(PlayerProfileModel profile)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetLoginTime");
        if (profile != null)
        {
             GlobalController.instance.achievements.thisLogin = profile.LastLogin.Value;
        }
        else
        {
             GlobalController.instance.achievements.thisLogin = System.DateTime.Now;
        }
    }
    /// <summary>
    /// Matching is by prefix, not equality, so any key beginning with AchievementList replaces the
    /// whole list; with several such keys the last one enumerated wins. appVersion is compared with
    /// the running app version later in SetUserData.
    /// </summary>
    void SetTitleData(Dictionary<string, string> data) 
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetTitleData");
        foreach (KeyValuePair<string, string> kv in data)
        {
            if (kv.Key.StartsWith("AchievementList"))
            {
                // Assigns a new list, so the Clear in GetPlayerCombinedInfo only matters when no
                // key matches.
                dataAsset.achievements = JsonConvert.DeserializeObject<List<AchievementInfo>>(kv.Value);
            }
            if (kv.Key.StartsWith("ApplicationVersion"))
            {
                appVersion = kv.Value;
            }
            if (kv.Key.StartsWith("useCheatForTest"))
            {
                // The value is parsed as JSON, so it must be a JSON boolean such as true or false.
                StaticSettings.UseCheatForTest = JsonConvert.DeserializeObject<bool>(kv.Value);
            }
        }
    }

    /// <summary>
    /// Keeps a fixed order: store the deserialized quests, save them, pick today's quests, then
    /// refresh the red quest button. gameSettings comes from Start, so Start must have run.
    /// </summary>
    void SetQuestList(Dictionary<string, string> data) 
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetQuestList");
        foreach (KeyValuePair<string, string> kv in data)
        {
            if (kv.Key.StartsWith("DailyQuestList"))
            {
                GlobalController.instance.dailyQuest.SetList(JsonConvert.DeserializeObject<List<DailyQuestInfo>>(kv.Value));
                GlobalController.instance.dailyQuest.SaveToDefaultPath();
                DailyQuestData.Instance.SetTodayQuests();
                CreateQuestRows();
                this.gameSettings.CheckRedQuestButton();
            }
        }
    }

    /// <summary>
    /// Statistics are matched to achievements by the string form of statisticName; several
    /// achievements sharing one statistic all receive its value. The statistic named level also
    /// sets rankStars.
    /// </summary>
    void SetStatistics(List<StatisticValue> data)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetStatistics");
        foreach (var statVal in data)
        {
            foreach (AchievementInfo ach in dataAsset.achievements)
            {
                if (ach.statisticName.ToString() == statVal.StatisticName)
                {
                    ach.currentPoints = statVal.Value;
                }
            }   
            if (statVal.StatisticName == "level")
            {
                dataAsset.rankStars = statVal.Value; 
            }                      
        }
    }

    /// <summary>
    /// Copies the got, claimed and watch flags for all three tiers from the status entry whose
    /// achievementIndex equals the achievement's index; achievements with no entry keep their
    /// current flags.
    /// </summary>
    void SetDataToAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetDataToAchievements");
        foreach (AchievementInfo ach in dataAsset.achievements)
        {
            foreach (AchievementStatus status in statusList)
            {
                if (status.achievementIndex == ach.index)
                {
                    ach.t1got = status.t1got;
                    ach.t2got = status.t2got;
                    ach.t3got = status.t3got;
                    ach.t1claimed = status.t1claim;
                    ach.t2claimed = status.t2claim;
                    ach.t3claimed = status.t3claim;
                    ach.t1watch = status.t1watch;
                    ach.t2watch = status.t2watch;
                    ach.t3watch = status.t3watch;
                }                
            }
        }
    }

    /// <summary>
    /// No user data or no AchievementStatus key is treated as a first run: the current statusList
    /// and custom data are uploaded as defaults instead of read. Otherwise saved values are parsed,
    /// and a null value leaves the previous object in place.
    /// </summary>
    void SetUserData(Dictionary<string, UserDataRecord> data)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetUserData");
        if (data == null || !data.ContainsKey("AchievementStatus"))
        {
            SetDefaultAchievements();                   
        }
        else
        {
            foreach (KeyValuePair<string, UserDataRecord> kv in data)
            {
                if (kv.Key == "AchievementStatus" && kv.Value.Value != null)
                {
                    statusList = JsonConvert.DeserializeObject<List<AchievementStatus>>(kv.Value.Value);
                }

                if (kv.Key == "CustomAchievementStatus" && kv.Value.Value != null)
                {
                    GlobalController.instance.achievements.customAchievementData = JsonConvert.DeserializeObject<CustomAchievementData>(kv.Value.Value);
                }
            }
            SetDataToAchievements();
        }
        // When the Recounted key is missing, upgrades are recounted and the flag is stored only if
        // the title-data ApplicationVersion equals the running app version. Otherwise nothing is
        // stored, and the check repeats on the next load.
        if (data == null || !data.ContainsKey("Recounted"))
        {
            recounted = true;
            if (recounted == true)
            {
                if (this.appVersion == Application.version)
                {
                    UpgradesData.Instance.RecountUpgrades();
                    SetRecounted();
                }
            }
        }
    }

    /// <summary>
    /// Stores the recounted flag as JSON (true) under the Recounted key, so later loads find the
    /// key and skip the recount.
    /// </summary>
    void SetRecounted()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetRecounted");
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest() 
        {
            Data = new Dictionary<string, string>() {
            {"Recounted", JsonConvert.SerializeObject(recounted) },
        }},
        result =>
        {
                AndroidModel.AdInjectLog("xxz   '<>c'::'<SetRecounted>b__36_0'");
                MonoDebug.Log("Successfully set need to recount");
        },
        error =>
        {
                AndroidModel.AdInjectLog("xxz   '<>c'::'<SetRecounted>b__36_1'");
                MonoDebug.Log(error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Uploads the current statusList and custom achievement data as the player's starting state;
    /// results are only logged.
    /// </summary>
    void SetDefaultAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetDefaultAchievements");
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest() {
                    Data = new Dictionary<string, string>() {
                        {"AchievementStatus", JsonConvert.SerializeObject(statusList)},
                        {"CustomAchievementStatus", JsonConvert.SerializeObject(GlobalController.instance.achievements.customAchievementData)},
                    }
                }, result => 
                {
                    AndroidModel.AdInjectLog("xxz   '<>c'::'<SetDefaultAchievements>b__37_0'");
                    MonoDebug.Log("Successfully set default achievements");
                },
                error => 
                {
                    AndroidModel.AdInjectLog("xxz   '<>c'::'<SetDefaultAchievements>b__37_1'");
                    MonoDebug.Log(error.GenerateErrorReport());
                });
    }

    /// <summary>
    /// Attaches sprites by matching index against the image table. It runs after every load because
    /// SetTitleData replaces the list with newly deserialized objects. Achievements with no
    /// matching image entry keep their existing sprites.
    /// </summary>
    void SetImagesToAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetImagesToAchievements");
        foreach (AchievementInfo data in dataAsset.achievements)
        {
            foreach (ImageData image in dataAsset.images.data)
            {
                if (data.index == image.index)
                {
                    data.tier1Image = image.tier1Image;
                    data.tier2Image = image.tier2Image;
                    data.tier3Image = image.tier3Image;
                    data.lockedImage = image.lockedImage;
                }
            }
        }
    }

    /// <summary>
    /// Makes the achievements screen's rows anew, one per loaded achievement (where the scene has
    /// that screen).
    /// </summary>
    public void CreateAchievementRows()
    {
        if (achievementRow == null)
        {
            return;
        }
        DestroyChildren(achievementRows.GetComponentsInChildren<Transform>(true));
        CoinsHandler coinsHandler = FindObjectOfType<CoinsHandler>();
        SoulsHandler soulsHandler = FindObjectOfType<SoulsHandler>();
        foreach (AchievementInfo ach in dataAsset.achievements)
        {
            AchievementConstruct row = Instantiate(achievementRow, achievementRows);
            row.currentInfo = ach;
            row.coinsHandler = coinsHandler;
            row.soulsHandler = soulsHandler;
            row.UpdatePanel();
        }
    }

    /// <summary>
    /// Has the daily quest list make the quests screen's rows for today's quests (where the scene
    /// has that screen).
    /// </summary>
    public void CreateQuestRows()
    {
        if (questRow == null)
        {
            return;
        }
        GlobalController.instance.dailyQuest.CreateQuestRows(questRow, questRows);
    }

    public void GetNewAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::GetNewAchievements");
        // Nothing happens while slidePlane is active; a later call has to retry.
        if( this.slidePlane != null)
        {
            if( this.slidePlane.activeInHierarchy)
            {
                return;
            }
        }

        if (!showingAchievemets)
        {    
            // Quests are checked first so newQuests is already set when ShowNewAchievements
            // decides whether to show the panel.
            CheckNewQuests();        
            PlayFabStats.instance.UpdateAchievementStatus();
            newAchievements.Clear();
            iconList.Clear();
            foreach (AchievementInfo ach in dataAsset.achievements)
            {
                // Only the highest unseen, unclaimed tier is queued, yet every unseen tier is
                // marked watched. Example: t1got, t2got and t3got true with nothing watched or
                // claimed gives [3], and all three watch flags become true. Tiers 2 and 3 count
                // only when hasTiers is set.
                List<int> newTiers = new List<int>();
                if (ach.t3got && !ach.t3watch && ach.hasTiers)
                {
                    // A tier already claimed is marked watched without being shown.
                    if (!ach.t3claimed)
                    {
                        newTiers.Add(3);
                    }
                    ach.t3watch = true;
                }
                if (ach.t2got && !ach.t2watch && ach.hasTiers)
                {
                    if (!ach.t2claimed && !newTiers.Contains(3))
                    {
                        newTiers.Add(2);
                    }
                    ach.t2watch = true;
                }
                if (ach.t1got && !ach.t1watch)
                {
                    if (!ach.t1claimed && !newTiers.Contains(3) && !newTiers.Contains(2))
                    {
                        newTiers.Add(1);
                    }
                    ach.t1watch = true;
                }
                if (newTiers.Count > 0)
                {
                    newAchievements.Add(ach, newTiers);
                }
            }
            if (newAchievements.Count > 0) 
            {
                this.newAch = true;
                CreateNewAchievements();
                PlayFabStats.instance.SetUserAchievementData();
            }
            else 
            {
                this.newAch = false;
            }
            // Called even when nothing is new; it does nothing unless newAch or newQuests is set.
            ShowNewAchievements();
        }
    }


    /// <summary>
    /// Numbers icons 1, 2, 3 and so on in dictionary order. Each entry holds a single tier, so each
    /// achievement gives one icon. Example: entries [3] then [1] produce a gold icon 1 and a bronze
    /// icon 2.
    /// </summary>
    private void CreateNewAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::CreateNewAchievements");
        int index = 0;
        foreach (var ach in newAchievements)
        {
            
            if (ach.Value.Contains(1))
            {
                index++;
                CreateIconObj(bronze, ach.Key.tier1Image, index, ach.Key.nameToDisplay);
            }
            if (ach.Value.Contains(2))
            {
                index++;
                CreateIconObj(silver, ach.Key.tier2Image, index, ach.Key.nameToDisplay);
            }
            if (ach.Value.Contains(3))
            {
                index++;
                CreateIconObj(gold, ach.Key.tier3Image, index, ach.Key.nameToDisplay);
            }
        }
    }

    /// <summary>
    /// Numbers above maxIconsOnLayout create nothing and are not added to iconList, so keys stay
    /// 1..Count. Example: with maxIconsOnLayout 4 and six new tiers, icons 1 to 4 are kept. Each
    /// icon is a tier prefab placed in a fresh holder under achLayout and starts inactive.
    /// </summary>
    void CreateIconObj(GameObject prefab, Sprite iconImage, int iconNumber, string name) 
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::CreateIconObj");
        GameObject go;
        if (iconNumber <= maxIconsOnLayout) 
        {       
            if (!achLayout.gameObject.activeSelf) {achLayout.gameObject.SetActive(true);}
            go = Instantiate(iconHolder, achLayout);
            go.transform.localScale  = Vector3.one;
        }
        else
        {
            return;
        }
        AchievementIcon icon = Instantiate(prefab).GetComponent<AchievementIcon>();
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // holder.
        icon.transform.SetParent(go.transform, false);
        icon.SetImage(iconImage, name);
        icon.gameObject.SetActive(false);
        iconList.Add(iconNumber, icon.gameObject);
    }

    /// <summary>
    /// Chooses the top padding, marks the panel as showing, and fades the tapes and the panel in.
    /// Icons appear only after the panel fade finishes.
    /// </summary>
    private void ShowNewAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::ShowNewAchievements");
        if (this.newAch || newQuests)
        {
            if (newAch && newQuests)
            {
                vertGroup.padding.top = twoPadding;
            }
            else
            {
                vertGroup.padding.top = onePadding; 
            }
            // Set before any animation starts, so calls arriving during the fade are ignored.
            this.showingAchievemets = true;
            newAchPanel.gameObject.SetActive(true);
            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].color = new Color(1,1,1,0);
                tapeS[i].Animate(panelAnimTime, ()=>
                {
                    AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass42_0'::'<ShowNewAchievements>b__2'");
                    tapeS[i].color = Color.white;
                },null);
            }
            // The panel fades to 0.8 alpha over panelAnimTime. Only when that finishes does the
            // icon reveal start and quest icons get created, so both appear on a visible panel.
            newAchPanel.Animate(panelAnimTime, ()=>
            {
                AndroidModel.AdInjectLog("xxz   AchievementList::'<ShowNewAchievements>b__42_0'");
                this.newAchPanel.color = new Color(1,1,1,.8f);
            },()=>
            {
                AndroidModel.AdInjectLog("xxz   AchievementList::'<ShowNewAchievements>b__42_1'");
                StartCoroutine(_ShowNewAchievements());
                ShowNewQuests();
            });
        }
    }

    /// <summary>
    /// Activates icons 1..Count in order, waiting waitBetween seconds of unscaled time between
    /// them, so Time.timeScale does not slow it. It then waits 2 seconds if only quests are shown,
    /// otherwise 1 second, before hiding. Example: 3 icons with waitBetween 0.5 take 1.5 s plus 1
    /// s.
    /// </summary>
    private IEnumerator _ShowNewAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::_ShowNewAchievements");
        for( int i = 1; i<= iconList.Count; i++) 
        {
            iconList[i].SetActive(true);
            yield return new WaitForSecondsRealtime(waitBetween);
        }
        if (!newAch && newQuests)
        {
            yield return new WaitForSecondsRealtime(2);
        }
        else
        {
            yield return new WaitForSecondsRealtime(1);
        }
        HideAchievements();
        HideQuests();
    }

    /// <summary>
    /// Any achieved quest sets newQuests and shows the quest layout; with none, the layout keeps
    /// its previous active state.
    /// </summary>
    void CheckNewQuests()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::CheckNewQuests");
        GlobalController.instance.dailyQuest.CheckQuests();
        if (GlobalController.instance.dailyQuest.achievedQuests.Count > 0)
        {
            newQuests = true;
            questLayout.gameObject.SetActive(true);
        }
        else
        {
            newQuests = false;
        }

    }

    /// <summary>
    /// Only daily quests not yet shown get an icon, and each is marked shown, so a quest appears
    /// once across runs.
    /// </summary>
    void ShowNewQuests()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::ShowNewQuests");
        foreach (DailyQuestInfo quest in GlobalController.instance.dailyQuest.achievedQuests)
        {
            if (!quest.IsShown() && quest.isDaily())
            {
                var icon = Instantiate(questIcon, questLayout.transform).GetComponent<AchievementIcon>();
                icon.SetImage(quest.icon, quest.desc);
                quest.SetShown();
            }
        }
        questLayout.padding.left = 1;
        questLayout.padding.left = 0;
    }

    /// <summary>
    /// Every AchievementIcon under questLayout is shrunk and then destroyed.
    /// </summary>
    void HideQuests()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::HideQuests");
        foreach(AchievementIcon icon in questLayout.GetComponentsInChildren<AchievementIcon>())
        {
            AnimateHideIcon(icon.gameObject);
        }
    }

    /// <summary>
    /// Shrinks each achievement icon, then fades the tapes and panel to alpha 0 over panelAnimTime
    /// after a 0.5 s delay. When the panel fade completes, it restores the buttons, hides the panel
    /// and clears both layouts before allowing another run.
    /// </summary>
    void HideAchievements()
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::HideAchievements");
        for( int i = 1; i<= iconList.Count; i++) 
        {
            AnimateHideIcon(iconList[i]);
        }
        for (int i = 0; i < tapeS.Length; i++)
        {
            tapeS[i].Animate(panelAnimTime, 0.5f, ()=>
                {
                    
                    AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass47_0'::'<HideAchievements>b__2'");
                        tapeS[i].color = new Color(1,1,1,0);
                    },null);
        }
        this.newAchPanel.Animate(panelAnimTime, 0.5f, ()=>
        {
            AndroidModel.AdInjectLog("xxz   AchievementList::'<HideAchievements>b__47_0'");
            this.newAchPanel.color = new Color(1,1,1,0);
        }, ()=>
        {
            AndroidModel.AdInjectLog("xxz   AchievementList::'<HideAchievements>b__47_1'");
            this.redButton.SetActive(true);
            this.gameSettings.CheckRedQuestButton();
            newAchPanel.gameObject.SetActive(false);
            // GetComponentsInChildren includes the layout's own Transform, which DestroyChildren
            // skips at index 0.
            DestroyChildren(achLayout.GetComponentsInChildren<Transform>());
            DestroyChildren(questLayout.GetComponentsInChildren<Transform>());
            // Cleared only here, after the hide completes, which is what lets the next
            // GetNewAchievements call run.
            showingAchievemets = false;
            SetLayouts(false);
            // The null-conditional call skips the offer when no CustomOffer instance exists.
            CustomOffer.instance?.ShowRentAndRate();
        });
    }

    /// <summary>
    /// Disables the Animator so it no longer drives the object, and shrinks each child particle
    /// system from its own scale to 0 over 0.5 s. Example: a start scale of 2 is 1.5 at t = 0.25.
    /// The icon's SLayout scale goes to 0 over the same time, and the object is destroyed when that
    /// finishes.
    /// </summary>
    void AnimateHideIcon(GameObject go)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::AnimateHideIcon");
        go.GetComponent<Animator>().enabled = false;
        ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
        for( int i = 0; i<pss.Length; i++) 
        {
            ParticleSystem ps = pss[i];
            // ps and startScale are declared inside the loop, so each animation closure captures
            // its own particle system and starting scale.
            float startScale = ps.transform.localScale.x;
                layout.AnimateCustom(0.5f, t =>
                {
                    AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass48_2'::'<AnimateHideIcon>b__2'");
                    float scale = Mathf.Lerp(startScale, 0, t);
                    ps.transform.localScale = new Vector3(scale, scale, scale);
                }, null);
        }
        SLayout sl = go.GetComponent<SLayout>();
        sl.Animate(0.5f,()=>
        {
            AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass48_0'::'<AnimateHideIcon>b__0'");
            sl.scale = 0;   
        }, ()=>
        {
            AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass48_0'::'<AnimateHideIcon>b__1'");
            Destroy(go);
        });
    }

    /// <summary>
    /// Destroys every entry except index 0; the destruction takes effect at the end of the frame.
    /// </summary>
    void DestroyChildren(Transform[] transforms)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::DestroyChildren");
        for (int i = 0; i<transforms.Length; i++) {
            if (i != 0) 
                Destroy(transforms[i].gameObject);
        }
    }

    /// <summary>
    /// Shows or hides both the achievement and the quest layout together.
    /// </summary>
    void SetLayouts(bool active)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::SetLayouts");
        achLayout.gameObject.SetActive(active);
        questLayout.gameObject.SetActive(active);
    }

    /// <summary>
    /// Writes the achievement as JSON to a file named after nameToDisplay, but only if that file
    /// does not already exist, so an existing file is never overwritten.
    /// </summary>
    void CreateAchJsonFile(AchievementInfo ach)
    {
        AndroidModel.AdInjectLog("xxz   AchievementList::CreateAchJsonFile");
        string persistPath = Application.persistentDataPath;
                
        if (!File.Exists(persistPath + "/" + ach.nameToDisplay +".json") )
        {
            string jsonString = JsonConvert.SerializeObject(ach);
            File.WriteAllText(persistPath + "/" + ach.nameToDisplay +".json", jsonString);
        }
    }
}
