// Jobs 11 to 16 and 19 as a player runs them: the game boots at scene 0 with a save whose tutorials
// are done; a match starts from the menu (job 11), or its level loads as the Load scene's launcher
// loads it; the player pushes the joysticks, holds keys and taps buttons, and reads the HUD, the game
// over screen and the saves.
using System;
using System.IO;
using System.Linq;
using ArtificialIntelligence;
using Person;
using Ragdoll.HealthSystem;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;
using Object = UnityEngine.Object;

public class LevelJobsTests : IDisposable
{
    const string Done = "\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true";

    public void Dispose()
    {
        StaticSettings.IsGameStarted = false;
        Input.SetKey(KeyCode.RightArrow, false);
        EngineLoop.Reset();
    }

    [Fact]
    public void AModeChosenInTheStoreLoadsAnEasyLevelWithTheHeroAndItsBotsAndCountsDown()
    {
        Boot(Done + ", \"energy\": 0");
        Tap("Canvas/Bots3");
        Tap("Canvas/Store/Play");
        Assert.NotNull(GameObject.Find("Canvas/EnergyShop/Panel"));
        Tap("Canvas/EnergyShop/Panel/coins");
        Tap("Canvas/Store/Play");
        EngineLoop.RunFor(1);
        Assert.Equal("Load", SceneManager.GetActiveScene().name);

        EngineLoop.RunFor(3.5f);
        Assert.Equal("Asia 1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Object.FindObjectsOfType<Bot>().Length);
        Assert.Equal("Man(Clone)", Player.LocalPlayerInstance.name);
        Assert.Equal("3", Text("HUD/Counter"));
        Assert.Equal(new[] { "100", "100", "100", "100" }, new[] { "LeftHealth", "RightHealth1", "RightHealth2", "RightHealth3" }.Select(bar => Text("HUD/" + bar + "/HP")));
        EngineLoop.RunFor(3);
        Assert.True(StaticSettings.IsGameStarted);
        Assert.Equal(1, PlayerGlobalSettings.Instance.Energy);
    }

    [Fact]
    public void TheHeroTakesEachKindOfGunFiresItAtTheBotAndTheBotsHealthBarDrops()
    {
        Play("Asia 1");
        Bot bot = Object.FindObjectOfType<Bot>();
        bot.enabled = false;
        bot.health = 1000f;
        bot.transform.position = new Vector3(5f, 1f, 0f);
        Push("Input/RightJoystick", new Vector2(40f, 0f));
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>().Where(w => w != WeaponType.None))
        {
            Hero.gunPos.DropGun();
            GameObject gun = (GameObject)Object.Instantiate(Resources.Load(weapon.ToString()), Hero.transform.position, Quaternion.identity);
            EngineLoop.RunFor(0.1f);
            Assert.Same(gun, Hero.gunPos.gunRB.gameObject);
            string bullet = gun.GetComponent<GunController>().asset.bullet.name;
            Assert.Contains(Object.FindObjectsOfType<CollisionEffectsController>(), b => b.name == bullet + "(Clone)");
            EngineLoop.RunFor(1);
        }

        Assert.True(bot.health < 1000f);
        Assert.Equal(Mathf.Max(0, Mathf.RoundToInt(bot.health)).ToString(), Text("HUD/RightHealth1/HP"));
    }

    #region Player

    // starts the game at scene 0 with this save and plays two seconds
    static string Boot(string settings)
    {
        EngineLoop.Reset();
        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        Ragdoll.Upgrades.UpgradesData.Instance = null;
        string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "level-jobs-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(data, "settings.json"), "{" + settings + "}");
        EngineLoop.Boot(data, null);
        EngineLoop.RunFor(2);
        return data;
    }

    // a match against bots of that look in that level, as the launcher loads it, after its countdown
    static void Play(string level, int bots = 1, HeroType look = HeroType.Man)
    {
        Boot(Done);
        StaticSettings.IsThisGameThisBot = true;
        StaticSettings.botCount = bots;
        BotSkinManager.SetRandomBotObject();
        BotSkinManager.GetBotObject().currentBot.characterType = look;
        Ragdoll.Upgrades.UpgradesData.Instance.SetBotUpgrades();
        SceneManager.LoadScene(level);
        EngineLoop.RunFor(3.5f);
    }

    static Player Hero
    {
        get { return Player.LocalPlayerInstance.GetComponent<Player>(); }
    }

    static void Tap(string path)
    {
        GameObject.Find(path).GetComponent<Button>().OnPointerClick(null);
    }

    // a finger on a joystick at this point from its centre (it is 100 across)
    static void Push(string joystick, Vector2 at)
    {
        GameObject go = GameObject.Find(joystick);
        go.GetComponent<LeftJoystick>().OnPointerDown(new PointerEventData(null) { position = (Vector2)go.transform.position + at });
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    #endregion
}
