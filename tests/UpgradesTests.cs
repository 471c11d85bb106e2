// Job 6, upgrades: in the upgrades menu the player taps a weapon's icon and its coin buy button; the menu
// takes the price shown and UpgradesData raises the weapon within its tier and saves it; the tier's last
// level sets the tier's end values and starts the next tier. The menu is set up as its scene holds it.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradesTests
{
    [Fact]
    public void BuyingForCoinsRaisesOneFieldWithinItsTierCostsItsPriceAndIsSaved()
    {
        UpgradesMenu menu = OpenMenu();
        WeaponUpgradeSetting weapon = menu.upgradeSettings.weaponUpgrades[0];
        int coins = PlayerGlobalSettings.Instance.Points;

        int price = ClickFirstWeaponAndBuy(menu, 1);

        JObject saved = Saved(weapon.type);
        Assert.Same(GlobalController.instance.gameSettings.upgradeSettings, menu.upgradeSettings);
        Assert.InRange(price, 1, coins);
        Assert.Equal(coins - price, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(1, (int)saved["level"]);
        Assert.Equal(0, (int)saved["currentTier"]);
        WeaponUpgradeFieldData raised = Assert.Single(weapon.tier1.fields, f => (float)saved[f.field.ToString()] != 0f);
        float value = (float)saved[raised.field.ToString()];
        Assert.True(Math.Sign(value) == Math.Sign(raised.value) && Math.Abs(value) <= Math.Abs(raised.value));
    }

    [Fact]
    public void TheTiersLastLevelReachesItsEndValuesAndTheNextTierStarts()
    {
        UpgradesMenu menu = OpenMenu();
        WeaponUpgradeSetting weapon = menu.upgradeSettings.weaponUpgrades[0];

        ClickFirstWeaponAndBuy(menu, weapon.tier1.levelsToEndTier);

        JObject saved = Saved(weapon.type);
        Assert.Equal(1, (int)saved["currentTier"]);
        Assert.Equal(0, (int)saved["level"]);
        foreach (WeaponUpgradeFieldData field in weapon.tier1.fields)
        {
            Assert.Equal(field.value, (float)saved[field.field.ToString()], 4);
        }

        menu.buyButton.onClick.Invoke();
        EngineLoop.Frame();

        Assert.Equal(1, (int)Saved(weapon.type)["level"]);
        Assert.Equal("1/" + weapon.tier2.levelsToEndTier, menu.levelText.text);
    }

    // taps the first weapon icon, then the coin buy button that many times; answers the price shown
    static int ClickFirstWeaponAndBuy(UpgradesMenu menu, int times)
    {
        menu.weapons.groupRect.GetChild(0).GetComponent<Button>().onClick.Invoke();
        int price = int.Parse(menu.coinsText.text);
        for (int i = 0; i < times; i++)
        {
            menu.buyButton.onClick.Invoke();
            EngineLoop.Frame();
        }
        return price;
    }

    static JObject Saved(WeaponType type)
    {
        JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "upgradesData.json")));
        return saved["weaponUpgrades"].Cast<JObject>().Single(w => (int)w["type"] == (int)type);
    }

    static UpgradesMenu OpenMenu()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "upgrades-" + Guid.NewGuid().ToString("N"))).FullName;
        UpgradesData.Instance = null;
        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        new GameObject("Achievements").AddComponent<AchievementListData>();
        new GameObject("GlobalController").AddComponent<GlobalController>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("PlayFabStats").AddComponent<PlayFabStats>();
        new GameObject("Coins").AddComponent<CoinsHandler>();

        // the icon prefab (logo and button), the glowing icon and two rows of upgrade fields
        GameObject icon = new GameObject("UpgradeIcon");
        icon.AddComponent<Button>();
        icon.AddComponent<UpgradeIcon>();
        UpgradesMenu menu = new GameObject("UpgradesMenu").AddComponent<UpgradesMenu>();
        menu.weaponIcon = icon;
        menu.iconEffect.AddComponent<Image>();
        menu.iconEffect.AddComponent<SetGlowShaderTexture>();
        menu.upgradeFields = new[] { Row(menu.transform), Row(menu.transform) };
        EngineLoop.Frame();
        menu.OpenUpgrades();
        return menu;
    }

    static MenuUpgradeField Row(Transform parent)
    {
        GameObject row = new GameObject("row");
        row.transform.SetParent(parent);
        GameObject image = new GameObject("image");
        image.transform.SetParent(row.transform);
        return new MenuUpgradeField
        {
            image = image.AddComponent<Image>(),
            amount = new GameObject("amount").AddComponent<Text>(),
            progressBar = new GameObject("progressBar").AddComponent<Image>(),
            desc = new GameObject("desc").AddComponent<Text>()
        };
    }
}
