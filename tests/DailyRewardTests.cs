// Job 8, daily reward: the menu's daily banner for a returning player (server time through PlayFab).
// The ready day is claimed with the banner's claim button; the game credits the gift and saves the
// claim; the next day is ready 24 hours after the saved last-gift time, which the tests write earlier
// into the game's save. The gifts are the asset data (src/Assets/DailyRewardComponent.json).
using System;
using System.IO;
using DailyReward;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class DailyRewardTests
{
    [Fact]
    public void AReadyDaysGiftIsCreditedOnceAndSaved()
    {
        DailyRewardComponent daily = OpenMenu(RewardJobsTests.NewPlayer(), null);
        Assert.True(daily.button.gameObject.activeSelf);
        int coins = PlayerGlobalSettings.Instance.Points;

        long before = DateTime.UtcNow.Ticks;
        daily.Claim();
        daily.Claim();
        EngineLoop.RunFor(0.5f);

        Assert.False(daily.button.gameObject.activeSelf);
        Assert.Equal(coins + 300, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(coins + 300, (int)RewardJobsTests.Saved("/settings.json")["points"]);
        JObject saved = SavedGift();
        Assert.Equal(1, (int)saved["nextGiftID"]);
        Assert.InRange((long)saved["lastGiftTime"], before, DateTime.UtcNow.Ticks);
    }

    [Fact]
    public void TheNextDayWaitsTwentyFourHours()
    {
        string data = RewardJobsTests.NewPlayer();
        DailyRewardComponent daily = OpenMenu(data, DateTime.UtcNow.AddHours(-23.9), 1);
        int souls = PlayerGlobalSettings.Instance.Souls;
        Assert.False(daily.button.gameObject.activeSelf);
        daily.Claim();
        EngineLoop.RunFor(0.5f);
        Assert.Equal(souls, PlayerGlobalSettings.Instance.Souls);

        daily = OpenMenu(data, DateTime.UtcNow.AddHours(-24.1), 1);
        Assert.True(daily.button.gameObject.activeSelf);
        daily.Claim();
        EngineLoop.RunFor(0.5f);
        Assert.Equal(souls + 5, PlayerGlobalSettings.Instance.Souls);
        Assert.Equal(2, (int)SavedGift()["nextGiftID"]);
    }

    [Fact]
    public void TheSeventhDaysChestIsPaid()
    {
        DailyRewardComponent daily = OpenMenu(RewardJobsTests.NewPlayer(), DateTime.UtcNow.AddHours(-30), 6);
        PlayerGlobalSettings player = PlayerGlobalSettings.Instance;
        int coins = player.Points, souls = player.Souls, energy = player.Energy;

        daily.Claim();
        EngineLoop.RunFor(0.5f);

        Assert.Equal(coins + 1500, player.Points);
        Assert.Equal(souls + 20, player.Souls);
        Assert.Equal(energy + 3, player.Energy);
        Assert.Equal(0, (int)SavedGift()["nextGiftID"]);
    }

    [Fact]
    public void TheFifthDaysHeroHasNoDoubleClaim()
    {
        DailyRewardComponent daily = OpenMenu(RewardJobsTests.NewPlayer(), DateTime.UtcNow.AddHours(-30), 4);

        Assert.True(daily.button.gameObject.activeSelf);
        Assert.False(daily.doubleButton.gameObject.activeSelf);
    }

    // The game opened again on the player's data, the daily save (if a last time is given) written first.
    private static DailyRewardComponent OpenMenu(string data, DateTime? lastGiftTime, int nextGiftID = 0)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = data;
        if (lastGiftTime != null)
        {
            RewardJobsTests.Save(Paths.DailyGift() + "LastDailyRewardGiftAsset.json",
                new JObject { ["nextGiftID"] = nextGiftID, ["lastGiftTime"] = lastGiftTime.Value.Ticks });
        }
        RewardJobsTests.OpenMenu(data);
        return UnityEngine.Object.FindObjectOfType<DailyRewardComponent>();
    }

    private static JObject SavedGift()
    {
        return JObject.Parse(File.ReadAllText(Paths.DailyGift() + "LastDailyRewardGiftAsset.json"));
    }
}
