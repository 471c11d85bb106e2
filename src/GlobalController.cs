/*
 * Persistent singleton that sets up the game's shared data on startup. Awake first claims the
 * static instance. LoadAllData then creates the PlayerGlobalSettings, DailyQuestData and
 * UpgradesData singletons if they are missing, applies the no-ads setting and creates the
 * AdsModel. Awake finishes by fixing vSync, frame rate and screen sleep. IsLocal tells whether an
 * actor id belongs to this player, both with and without a Photon connection.
 */
using System;
using System.IO;
using static DevToDev.Analytics;
using DevToDev.Core.Utils.Debugging;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Ragdoll.Upgrades;
using Random = UnityEngine.Random;

public class GlobalController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Static entry point other scripts reach through GlobalController.instance; the first instance
    /// to run Awake sets it.
    /// </summary>
    public static GlobalController instance = null;
    public PublishReferences publish;
    public bool useAds = false;
    public LevelSettings gameSettings;
    public AchievementListData achievements;
    public DailyQuestList dailyQuest;
    public Screenshot screenshot;
    public NotificationWrapper notifications;
    AdsModel ads;


    #endregion

    #region UnityMethods

    void Awake()
    {
        SingletoneInit();
        LoadAllData();

        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void LoadAllData()
    {
        // LoadGamePrefs must run first, because the NoAds check below reads
        // PlayerGlobalSettings.Instance, which is null until it has been created.
        LoadGamePrefs();
        LoadDailyQuestData();
        LoadUpgradesData();
        // NoAds can only turn ads off here; when it is false, useAds keeps the value set in the
        // inspector.
        if (PlayerGlobalSettings.Instance.NoAds)
        {
            useAds = false;
        }

        InitializeAds();
    }

    private void InitializeAds()
    {
        // The null guard makes a repeated LoadAllData call reuse the existing AdsModel instead of
        // creating another one.
        if (ads == null)
        {
            ads = ScriptableObject.CreateInstance("AdsModel") as AdsModel;
        }
    }

    private void SingletoneInit()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // A later copy destroys its own GameObject, so only the first instance survives scene
            // loads.
            DestroyImmediate(gameObject);
        }
    }

    protected virtual void LoadGamePrefs()
    {
        if (PlayerGlobalSettings.Instance == null)
        {
            PlayerGlobalSettings.Instance = ScriptableObject.CreateInstance("PlayerGlobalSettings") as
                PlayerGlobalSettings;
        }
    }

    private void LoadDailyQuestData()
    {
        if (DailyQuestData.Instance == null)
        {
            DailyQuestData.Instance = ScriptableObject.CreateInstance("DailyQuestData") as DailyQuestData;
        }
    }

    private void LoadUpgradesData()
    {
        if (UpgradesData.Instance == null)
        {
            UpgradesData.Instance = ScriptableObject.CreateInstance("UpgradesData") as UpgradesData;
        }

        // The scene with build index 0 skips SetBotUpgrades; any other active scene applies it
        // whenever data is loaded.
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            UpgradesData.Instance.SetBotUpgrades();
        }
    }

    public void ClearPersistentData()
    {
        // Deletes every file and, recursively, every subdirectory under the persistent data path,
        // but keeps the folder itself. Singletons already loaded in memory are left as they are.
        System.IO.DirectoryInfo persistentData = new DirectoryInfo(Application.persistentDataPath);

        foreach (FileInfo file in persistentData.GetFiles())
            file.Delete();
        foreach (DirectoryInfo subDirectory in persistentData.GetDirectories())
            subDirectory.Delete(true);
    }

    #endregion

    #region Haters

    public bool IsLocal(int id)
    {
        // Online, the id is compared with the local Photon actor number. Offline, id 0 stands for
        // the local player, so IsLocal(0) is true and IsLocal(1) is false.
        if (PhotonNetwork.IsConnected)
        {
            if (id == PhotonNetwork.LocalPlayer.ActorNumber)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (id == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #endregion
}
