// Jobs 1, 3, 4, 5, 18, 23, 25 and 26 as a player runs them: the game boots at scene 0 through its own
// start (a fresh install, or a save whose tutorials are done), the player taps the scene's buttons and
// reads the texts and the saved files.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static Match;

/// <summary>
/// Each test boots through Match.Boot, which makes a new temporary data folder unless one is passed
/// in. Tests that pass their folder back to Boot check what survives a restart. Boot writes
/// settings.json only when the file is absent, so a reboot keeps the save the game wrote.
/// </summary>
public class MenuJobsTests
{
    [Fact]
    public void AFreshInstallWaitsForConsentAndAcceptLoadsTheFirstTutorial()
    {
        // A null settings string means no settings.json is written, so the game starts as a fresh
        // install; the folder is kept so the saved file can be read afterwards.
        string data = Boot(null);
        Assert.Equal("Selector", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<GDPR>().panel.scale);

        Tap("GDPR/Panel/Accept");
        EngineLoop.RunFor(2);

        // Accepting loads the first tutorial and saves the consent as gdpr true in settings.json.
        Assert.Equal("Tutorial 1", SceneManager.GetActiveScene().name);
        Assert.True((bool)Saved(data, "settings.json")["gdpr"]);
        // A new boot uses a new folder whose save has tutorials and consent done, so the start
        // goes to Menu instead.
        Boot(Done);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EnergyGrowsByTheServerClockAndTheEnergyShopSellsItForCoins()
    {
        // The save holds 1 energy with its timer started 12 minutes ago; the test expects 3 on
        // screen, so two units have grown since then.
        Boot(Done + ", \"energy\": 1, \"timeEnergy\": \"" + DateTime.Now.AddMinutes(-12).ToString("o") + "\"");
        Assert.Equal("3", Text("Canvas/Energy/Amount"));
        // A time text that starts with 0 but isn't 00:00 means a countdown to the next unit is
        // running.
        Assert.StartsWith("0", Text("Canvas/Energy/Time"));
        Assert.NotEqual("00:00", Text("Canvas/Energy/Time"));

        Tap("Canvas/Energy/Add");
        Tap("Canvas/EnergyShop/Panel/coins");
        // The coin purchase adds one unit, taking energy from 3 to 4, and the coin amount shown
        // becomes 400.
        Assert.Equal("4", Text("Canvas/Energy/Amount"));
        Assert.Equal("400", Text("Canvas/Coins/Amount"));

        // Buying with souls, when the player has none, opens the MiniBank instead and leaves
        // energy at 4.
        Tap("Canvas/EnergyShop/Panel/souls");
        Assert.NotNull(GameObject.Find("Canvas/MiniBank/Banner"));
        Assert.Equal(4, PlayerGlobalSettings.Instance.Energy);
    }

    [Fact]
    public void TooFewCoinsOpenTheMiniBankAndSoulsBuyTheHeroWhoIsSavedAsSelected()
    {
        string data = Boot(Done + ", \"points\": 500, \"souls\": 100");
        Tap("Canvas/Bots1");
        // Scroll position 2 is the store entry the test expects to be titled Ninja.
        UnityEngine.Object.FindObjectOfType<ScrollPositionController>().SetScrollPosition(2);
        Assert.Equal("Ninja", Text("Canvas/Store/Title"));

        // With 500 coins the coin purchase doesn't go through: the MiniBank opens and the points
        // stay at 500.
        Tap("Canvas/Store/BuyCoins");
        Assert.NotNull(GameObject.Find("Canvas/MiniBank/Banner"));
        Assert.Equal(500, PlayerGlobalSettings.Instance.Points);

        Tap("Canvas/Store/BuySouls");
        EngineLoop.RunFor(1.5f);
        // Souls fall from 100 to 20. The hero is saved as selected in its own file under
        // Save/Characters, and Man is saved as not selected.
        Assert.Equal("20", Text("Canvas/Souls/Amount"));
        Assert.NotNull(GameObject.Find("Canvas/Store/Play"));
        Assert.True((bool)Saved(data, "Save/Characters/Ninja.json")["isSelected"]);
        Assert.False((bool)Saved(data, "Save/Characters/Man.json")["isSelected"]);
    }

    [Fact]
    public void ALevelPackBoughtForCoinsStaysOpenedAndThePanelReopens()
    {
        string data = Boot(Done + ", \"points\": 2000");
        Tap("Canvas/OpenPacks");
        // Both coin buttons are tapped, yet only Asia ends up in openedPacks, and the coins fall
        // from 2000 to 500.
        Tap("Canvas/Packs/Panel/Fantasy/BuyCoins");
        Tap("Canvas/Packs/Panel/Asia/BuyCoins");
        EngineLoop.RunFor(1.5f);
        Tap("Canvas/Packs/Panel/Close");

        Assert.Equal("500", Text("Canvas/Coins/Amount"));
        Assert.Equal(new[] { (int)LevelPackType.Asia }, Saved(data, "settings.json")["openedPacks"].ToObject<int[]>());
        Tap("Canvas/OpenPacks");
        // Restarting on the same folder leaves settings.json as the game saved it, so the reopened
        // panel no longer offers Asia for coins.
        Boot(Done, data);
        Tap("Canvas/OpenPacks");
        Assert.Null(GameObject.Find("Canvas/Packs/Panel/Asia/BuyCoins"));
        Assert.Equal("1500", Text("Canvas/Packs/Panel/City/BuyCoins/Price"));
    }

    [Fact]
    public void BillingAnswersUnpaidThroughTheGamesPayCallSoNothingIsGrantedUnlessTheStarterIsPaid()
    {
        string data = Boot(Done);
        Tap("Canvas/OpenShop");
        UnityEngine.Object.FindObjectOfType<PackTransition>().ShowStarterBanner(true);
        string souls = GameObject.Find("Canvas/Shop/Panel/Souls3").GetComponent<UnityEngine.Purchasing.IAPButton>().productId;
        string starter = GameObject.Find("Canvas/Offers/Starter/Banner/Buy").GetComponent<UnityEngine.Purchasing.IAPButton>().productId;
        // Console output is captured while both purchase buttons are tapped.
        string printed = RewardJobsTests.Printed(() =>
        {
            Tap("Canvas/Shop/Panel/Souls3");
            Tap("Canvas/Offers/Starter/Banner/Buy");
            EngineLoop.RunFor(1.5f);
        });

        // the game's failure callback answered each (its line names the reward callback)
        Assert.Contains("AndroidCustomAPI.OnRewardCallback(), adtype is " + souls, printed);
        Assert.Contains("AndroidCustomAPI.OnRewardCallback(), adtype is " + starter, printed);
        Assert.NotNull(GameObject.Find("Canvas/Offers/Starter/Panel/Button"));
        Assert.Equal("0", Text("Canvas/Souls/Amount"));
        Assert.Equal("500", Text("Canvas/Coins/Amount"));
        Assert.False(PlayerGlobalSettings.Instance.NoAds);
        Assert.False(PlayerGlobalSettings.Instance.IsStarterPurchased);

        // the shell's answer to a paid starter (test only): its coins, souls and hero
        GameObject.Find("AndroidCustomAPI").SendMessage("OnRewardCall", starter);
        EngineLoop.RunFor(1.5f);
        // After the paid starter, the points go from 500 to 1500 and the souls from 0 to 100.
        Assert.Equal(1500, PlayerGlobalSettings.Instance.Points);
        Assert.Equal(100, PlayerGlobalSettings.Instance.Souls);
        Assert.True((bool)Saved(data, "Save/Characters/Ninja.json")["isUnlocked"]);
    }

    [Fact]
    public void SettingsHeroesAndUpgradesLoadBackOnTheNextStart()
    {
        string data = Boot(Done + ", \"souls\": 100");
        Tap("Canvas/OpenSettings");
        // One engine frame runs between opening the settings panel and tapping its buttons.
        EngineLoop.Frame();
        Tap("Canvas/Panels/Settings/Music");
        Tap("Canvas/Panels/Settings/Controls2");
        Tap("Canvas/Bots1");
        UnityEngine.Object.FindObjectOfType<ScrollPositionController>().SetScrollPosition(2);
        Tap("Canvas/Store/BuySouls");
        Tap("Canvas/OpenUpgrades");
        Tap("Canvas/Upgrades/Panel/Weapons/Icons/UpgradeIcon(Clone)");
        Tap("Canvas/Upgrades/Panel/Upgrade/Upgrading/BuyCoins");
        EngineLoop.RunFor(1.5f);

        // This restart reuses the folder. The music setting, the controls, the selected Ninja, the
        // souls, the coins and the weapon upgrade level must all load back from the save.
        Boot(Done, data);
        Tap("Canvas/OpenUpgrades");
        Tap("Canvas/Upgrades/Panel/Weapons/Icons/UpgradeIcon(Clone)");
        Assert.False(PlayerGlobalSettings.Instance.Music);
        Assert.Equal((int)InputType.moveAndShoot, PlayerGlobalSettings.Instance.ControlsType);
        Assert.Equal("Ninja", PlayerGlobalSettings.Instance.GetCurrentType().ToString());
        Assert.Equal("20", Text("Canvas/Souls/Amount"));
        Assert.Equal("400", Text("Canvas/Coins/Amount"));
        // The level reads 1/2, which shows the one upgrade bought before the restart.
        Assert.Equal("1/2", Text("Canvas/Upgrades/Panel/Upgrade/Upgrading/Level"));
    }

    [Fact]
    public void AVideoPaysByTheGamesRuleAndNoAdsStopsTheBanner()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Console output is redirected before the boot, so the banner request printed at start is
        // caught.
        Console.SetOut(output);
        string data = Boot(Done + ", \"winCountForAds\": 5");
        Assert.Contains("banner", output.ToString());
        Tap("Canvas/Bots1");
        UnityEngine.Object.FindObjectOfType<ScrollPositionController>().SetScrollPosition(4);
        // With winCountForAds at 5, five taps of WatchAds on store entry 4 leave Potter saved as
        // unlocked.
        for (int i = 0; i < 5; i++)
        {
            Tap("Canvas/Store/WatchAds");
        }

        Assert.True((bool)Saved(data, "Save/Characters/Potter.json")["isUnlocked"]);
        // The output is cleared so that only the second boot, with noAds true, is checked for a
        // banner line.
        output.GetStringBuilder().Clear();
        Boot(Done + ", \"winCountForAds\": 5, \"noAds\": true");
        Console.SetOut(console);
        Assert.DoesNotContain("banner", output.ToString());
    }

    [Fact]
    public void ATabletScreenTurnsOnTheTabletLayoutsSpriteUpgradeCellsCameraAndJoysticks()
    {
        EngineLoop.Reset();
        Screen.SetResolution(1024, 768, true);
        // Boot is told not to reset, so the 1024x768 screen set after the earlier Reset is what
        // the game's start sees.
        Boot(Done, reset: false);

        Assert.NotNull(GameObject.Find("Canvas/Background/Tablet"));
        Assert.Null(GameObject.Find("Canvas/Background/Wide"));
        Assert.Equal("tab", GameObject.Find("Canvas/Background").GetComponent<Image>().sprite.name);
        Tap("Canvas/OpenUpgrades");
        EngineLoop.RunFor(1);
        Assert.Equal(130f, GameObject.Find("Canvas/Upgrades/Panel/Weapons/Icons").GetComponent<GridLayoutGroup>().cellSize.y);

        // in a level: the camera's tablet size and framing, the joysticks by the screen's width, the HUD's tablet anchors
        Play("Asia 1", booted: true);
        Assert.Equal(12f, GameObject.Find("Follow Camera").GetComponent<Cinemachine.CinemachineVirtualCamera>().m_Lens.OrthographicSize);
        Assert.Equal(30f, GameObject.Find("Follow Camera").GetComponent<Cinemachine.CinemachineFramingTransposer>().m_MaximumOrthoSize);
        // The joystick's side is the screen width divided by 19.2, so 1024 / 19.2 ≈ 53.33 units on
        // each side.
        Assert.Equal(new Vector2(1024f / 19.2f, 1024f / 19.2f), ((RectTransform)GameObject.Find("Input/LeftJoystick").transform).sizeDelta);
        Assert.Equal(new Vector2(0.92f, 0.9f), ((RectTransform)GameObject.Find("HUD/Settings").transform).anchorMin);
    }

    #region Player

    /// <summary>
    /// Reads a file under the given data folder and parses it as JSON; a file that was never
    /// written makes the read throw.
    /// </summary>
    static JObject Saved(string data, string file)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(data, file)));
    }

    #endregion
}
