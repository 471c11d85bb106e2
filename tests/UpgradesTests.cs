// Job 6, upgrades: in the upgrades menu the player taps a weapon's icon and its coin buy button; the menu
// takes the price shown and UpgradesData raises the weapon within its tier and saves it; the tier's last
// level sets the tier's end values and starts the next tier; the last tier's last level shows the weapon
// finished. The game boots into its own menu.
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

        // the last tier's last level finishes the weapon: its buy button is gone; a one-field bonus shows one row
        ClickFirstWeaponAndBuy(menu, weapon.tier2.levelsToEndTier - 1 + weapon.tier3.levelsToEndTier);
        int coins = PlayerGlobalSettings.Instance.Points;
        menu.buyButton.OnPointerClick(null);
        Assert.True(menu.finished.activeInHierarchy);
        Assert.Equal(coins, PlayerGlobalSettings.Instance.Points);
        menu.bonuses.groupRect.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Null(GameObject.Find("Canvas/Upgrades/Panel/Upgrade/Upgrading/Field2"));
    }

    [Fact]
    public void TheGunAndTheShieldInPlayReadTheUpgradedValues()
    {
        Match.Boot();
        UpgradesData.Instance.GetUpgradeData(WeaponType.Pistol, true).Damage = 5f;
        UpgradesData.Instance.GetUpgradeData(ShieldType.simple, true).Hp = 20f;
        Match.Play("Asia 1", booted: true);
        Match.StillBot(new Vector2(8f, 1f));

        Match.Put("BasicShield", Match.Hero.transform.position);
        Match.Put("Pistol", Match.Hero.transform.position);
        Match.Push("Input/RightJoystick", new Vector2(40f, 0f));
        EngineLoop.RunFor(0.5f);

        Assert.Equal(70f, Match.Hero.shieldHealth);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<CollisionEffectsController>(), bullet => bullet.extraDamage == 5f);
        Match.End();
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

    // the game boots into its menu (a save whose tutorials are done, 5000 coins) and the player opens the upgrades
    static UpgradesMenu OpenMenu()
    {
        Match.Boot(Match.Done + ", \"points\": 5000");
        UpgradesMenu menu = UnityEngine.Object.FindObjectOfType<UpgradesMenu>();
        menu.OpenUpgrades();
        return menu;
    }
}
