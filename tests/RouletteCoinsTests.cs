// A roulette prize that the table swaps for coins (energy while the player's energy is full, the hero
// while every regular hero is owned) must pay those coins, as the wheel's landing card shows them:
// RouletteTable.GetItem moves it into the coins group and Roulette.GetPrize pays that group.
// The player spins in the menu with full energy and those heroes; the wheel's pick is set to the item.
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
    [Theory]
    [InlineData("energy1", 150, "coins300")]
    [InlineData("hero", 2700, "coins2000")]
    public void APrizeSwappedForCoinsPaysTheCoinsItsCardShows(string prize, int paid, string card)
    {
        string data = RewardJobsTests.NewPlayer();
        foreach (string hero in new[] { "Joker", "Ninja", "Pirate", "Robot" })
        {
            RewardJobsTests.Save(data + "/Save/Characters/" + hero + ".json", new JObject { ["characterType"] = hero, ["isUnlocked"] = true });
        }
        // the daily gift was claimed just now, so the roulette is what is ready
        RewardJobsTests.Save(DailyReward.Paths.DailyGift() + "LastDailyRewardGiftAsset.json", new JObject { ["nextGiftID"] = 1, ["lastGiftTime"] = DateTime.UtcNow.Ticks });
        RewardJobsTests.OpenMenu(data);
        RouletteTable table = Object.FindObjectOfType<Roulette>().table;
        int coins = PlayerGlobalSettings.Instance.Points;

        RewardJobsTests.Tap(GameObject.Find("RouletteButton").GetComponent<Button>());
        table.pickedItem = table.groups.SelectMany(g => g.itemsInGroup).Single(i => i.sprite.name == prize);
        EngineLoop.RunFor(12f);
        Transform banner = GameObject.Find("PrizeBanner").transform;
        Assert.Equal("获得 " + paid + " 金币 !", banner.Find("Prize").GetComponent<Text>().text);
        Assert.Equal(card, banner.parent.Find("Wheel/Card 5").GetComponent<Image>().sprite.name);
        RewardJobsTests.Tap(banner.Find("Claim").GetComponent<Button>());
        RewardJobsTests.Tap(banner.Find("Claim").GetComponent<Button>());  // again while the banner closes
        EngineLoop.RunFor(3f);

        Assert.Equal(coins + paid, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(5, PlayerGlobalSettings.Instance.Energy);
    }
}
