// A roulette prize that the table swaps for coins (energy while the player's energy is full) must pay
// those coins: RouletteTable.GetItem moves it into the coins group and Roulette.GetPrize pays that group.
// The player spins in the menu with full energy; the wheel's pick is set to its one-energy item.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ragdoll.Roulette;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RouletteCoinsTests
{
    [Fact]
    public void EnergyPrizeSwappedForCoinsPaysTheCoins()
    {
        string data = RewardJobsTests.NewPlayer();
        // the daily gift was claimed just now, so the roulette is what is ready
        RewardJobsTests.Save(DailyReward.Paths.DailyGift() + "LastDailyRewardGiftAsset.json", new JObject { ["nextGiftID"] = 1, ["lastGiftTime"] = DateTime.UtcNow.Ticks });
        RewardJobsTests.OpenMenu(data);
        RouletteTable table = Object.FindObjectOfType<Roulette>().table;
        int coins = PlayerGlobalSettings.Instance.Points;

        RewardJobsTests.Tap(GameObject.Find("RouletteButton").GetComponent<Button>());
        table.pickedItem = table.groups.Single(g => g.groupType == GroupType.能量).itemsInGroup.First(i => i.count == 1);
        EngineLoop.RunFor(12f);
        Transform banner = GameObject.Find("PrizeBanner").transform;
        Assert.Equal("获得 150 金币 !", banner.Find("Prize").GetComponent<Text>().text);
        RewardJobsTests.Tap(banner.Find("Claim").GetComponent<Button>());
        EngineLoop.RunFor(3f);

        Assert.Equal(coins + 150, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(5, PlayerGlobalSettings.Instance.Energy);
    }
}
