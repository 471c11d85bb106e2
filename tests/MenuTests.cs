// Job 7's odds: after the player watches a video (the energy shop's), the roulette's rare prize
// widens by the share RouletteModManager gives it, in the menu the game's start builds.
using System.Linq;
using Ragdoll.Roulette;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    [Fact]
    public void AfterAnAdTheRoulettesOddsMoveAsRouletteModManagerSays()
    {
        RewardJobsTests.OpenMenu(RewardJobsTests.NewPlayer());
        Roulette roulette = Object.FindObjectOfType<Roulette>();
        RouletteTable table = roulette.table;
        Item rare = table.groups.Single(g => g.groupType == GroupType.金币).itemsInGroup.Single(i => i.itemType == ItemType.rare);
        table.AwakeTable(roulette);
        float before = rare.rangeTo - rare.rangeFrom;

        Match.Tap("Canvas/Energy/Add");
        Match.Tap("Canvas/EnergyShop/Panel/video");
        table.PickItem();

        float bonus = RouletteModManager.instance.AddShowedAdsChanceToRare(GroupType.金币);
        Assert.True(bonus > 0);
        Assert.Equal(before + bonus, rare.rangeTo - rare.rangeFrom, 4);
    }

    [Fact]
    public void TheGuidedGiftsEnergyPrizeIsOneAboveTheLargestOnEveryPick()
    {
        RewardJobsTests.OpenMenu(RewardJobsTests.NewPlayer());
        Roulette roulette = Object.FindObjectOfType<Roulette>();
        PlayerGlobalSettings.Instance.CustomMenu = 3;  // the guided menu's gift step

        roulette.table.AwakeTable(roulette);
        roulette.table.AwakeTable(roulette);
        Assert.Equal(4, roulette.table.pickedItem.count);
        Assert.Equal(3, roulette.table.groups.Single(g => g.groupType == GroupType.能量).itemsInGroup.Max(i => i.count));
    }
}
