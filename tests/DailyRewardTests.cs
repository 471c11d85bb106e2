// Job 8, daily reward: the menu's daily banner for a player past the tutorial (server time through
// PlayFab). The ready day is claimed with the banner's claim button; the game credits the gift and saves
// the claim; the next day is ready 24 hours after the saved last-gift time, which the tests write
// earlier into the game's save. The gifts are the asset data (src/Assets/DailyRewardComponent.json).
// The banner's types are internal to the game, so they are reached by name.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Assembly Game = typeof(GlobalController).Assembly;

    [Fact]
    public void AReadyDaysGiftIsCreditedOnceAndSaved()
    {
        Component daily = OpenMenu(NewDataPath(), null);
        Assert.True(ClaimButton(daily).gameObject.activeSelf);
        int coins = PlayerGlobalSettings.Instance.Points;

        long before = DateTime.UtcNow.Ticks;
        Call(daily, "Claim");
        Call(daily, "Claim");
        EngineLoop.RunFor(0.5f);

        Assert.False(ClaimButton(daily).gameObject.activeSelf);
        Assert.Equal(coins + 300, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(coins + 300, (int)JObject.Parse(File.ReadAllText(Application.persistentDataPath + "/settings.json"))["points"]);
        JObject saved = SavedGift();
        Assert.Equal(1, (int)saved["nextGiftID"]);
        Assert.InRange((long)saved["lastGiftTime"], before, DateTime.UtcNow.Ticks);
    }

    [Fact]
    public void TheNextDayWaitsTwentyFourHours()
    {
        string data = NewDataPath();
        Component daily = OpenMenu(data, DateTime.UtcNow.AddHours(-23.9), 1);
        int souls = PlayerGlobalSettings.Instance.Souls;
        Assert.False(ClaimButton(daily).gameObject.activeSelf);
        Call(daily, "Claim");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(souls, PlayerGlobalSettings.Instance.Souls);

        daily = OpenMenu(data, DateTime.UtcNow.AddHours(-24.1), 1);
        Assert.True(ClaimButton(daily).gameObject.activeSelf);
        Call(daily, "Claim");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(souls + 5, PlayerGlobalSettings.Instance.Souls);
        Assert.Equal(2, (int)SavedGift()["nextGiftID"]);
    }

    [Fact]
    public void TheSeventhDaysChestIsPaid()
    {
        Component daily = OpenMenu(NewDataPath(), DateTime.UtcNow.AddHours(-30), 6);
        PlayerGlobalSettings player = PlayerGlobalSettings.Instance;
        int coins = player.Points, souls = player.Souls, energy = player.Energy;

        Call(daily, "Claim");
        EngineLoop.RunFor(0.5f);

        Assert.Equal(coins + 1500, player.Points);
        Assert.Equal(souls + 20, player.Souls);
        Assert.Equal(energy + 3, player.Energy);
        Assert.Equal(0, (int)SavedGift()["nextGiftID"]);
    }

    // A player past the tutorial, signed in; the daily save (if a last time is given) written before the
    // menu opens. The boot scene's and the menu's objects are built as the game's start will build them.
    private static Component OpenMenu(string dataPath, DateTime? lastGiftTime, int nextGiftID = 0)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath;
        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        if (lastGiftTime != null)
        {
            string folder = (string)GameType("DailyReward.Paths").GetMethod("DailyGift", Any).Invoke(null, null);
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "LastDailyRewardGiftAsset.json",
                new JObject { ["nextGiftID"] = nextGiftID, ["lastGiftTime"] = lastGiftTime.Value.Ticks }.ToString());
        }

        Component daily = null;
        Action<Scene, LoadSceneMode> build = (scene, mode) =>
        {
            if (scene.name == "Boot") BuildBoot();
            else daily = BuildMenu();
        };
        SceneManager.buildSceneNames.Clear();
        SceneManager.buildSceneNames.AddRange(new[] { "Boot", "Menu" });
        SceneManager.sceneLoaded += build;
        try
        {
            SceneManager.LoadScene("Boot");
            EngineLoop.Frame();
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "daily", CreateAccount = true }, r => { }, e => { });
            EngineLoop.Frame();
            PlayerGlobalSettings.Instance.CustomMenu = 5;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            SceneManager.LoadScene("Menu");
            EngineLoop.RunFor(0.5f);
        }
        finally
        {
            SceneManager.sceneLoaded -= build;
        }
        return daily;
    }

    private static void BuildBoot()
    {
        GameObject global = new GameObject("GlobalController");
        global.AddComponent<NotificationWrapper>();
        global.AddComponent<DailyQuestList>();
        global.AddComponent<AchievementListData>();
        global.AddComponent<GlobalController>();
    }

    private static Component BuildMenu()
    {
        foreach (string type in new[] { "AudioManager", "PlayFabStats", "CoinsHandler", "SoulsHandler", "EnergyHandler",
            "GameSettingsMenu", "StarterPack", "MasterPack", "PackTransition", "Ragdoll.Roulette.Roulette", "Ragdoll.Menu.Menu" })
        {
            new GameObject(type).AddComponent(GameType(type));
        }

        // the roulette's interval, which the banner's timer also drives
        Component transitions = new GameObject("GiftsUITransitions").AddComponent(GameType("GiftsTransitions.GiftsUITransitions"));
        object times = Activator.CreateInstance(GameType("GiftsTransitions.RouletteTimes"), true);
        ((IList)Get(times, "rouletteTimes")).Add(Activator.CreateInstance(GameType("GiftsTransitions.RouletteTime"), Any, null, new object[] { 10f }, null));
        Set(transitions, "times", times);

        // the banner: seven days, the component with its gifts
        Component customizer = new GameObject("Customizer").AddComponent(GameType("DailyReward.Customizer"));
        for (int i = 0; i < 7; i++)
        {
            ((IList)Get(customizer, "days")).Add(new GameObject("Day " + (i + 1)).AddComponent(GameType("DailyReward.Day")));
        }
        Component daily = new GameObject("DailyReward").AddComponent(GameType("DailyReward.DailyRewardComponent"));
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.dataPath, "DailyRewardComponent.json")), daily);
        return daily;
    }

    private static string NewDataPath()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "daily-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    private static JObject SavedGift()
    {
        string folder = (string)GameType("DailyReward.Paths").GetMethod("DailyGift", Any).Invoke(null, null);
        return JObject.Parse(File.ReadAllText(folder + "LastDailyRewardGiftAsset.json"));
    }

    private static Button ClaimButton(Component daily)
    {
        return (Button)Get(daily, "button");
    }

    private static Type GameType(string name)
    {
        return Game.GetType(name, true);
    }

    private static object Get(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    private static void Set(object o, string name, object value)
    {
        o.GetType().GetField(name, Any).SetValue(o, value);
    }

    private static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, Any).Invoke(o, args);
    }
}
