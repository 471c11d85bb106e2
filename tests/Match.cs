// A player's way into the game for the tests: it boots at scene 0 with a save; a level loads as the
// Load scene's launcher loads it (a match against bots of one look), after its countdown.
using System;
using System.IO;
using Person;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;

static class Match
{
    // a player whose tutorials and guided menu are done
    internal const string Done = "\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true";

    // starts the game at scene 0 (the save, if any, holds these settings) and plays two seconds
    internal static string Boot(string settings = Done, string data = null, bool reset = true)
    {
        if (reset)
        {
            EngineLoop.Reset();
        }

        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        Ragdoll.Upgrades.UpgradesData.Instance = null;
        data = data ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "match-" + Guid.NewGuid().ToString("N"))).FullName;
        if (settings != null && !File.Exists(Path.Combine(data, "settings.json")))
        {
            File.WriteAllText(Path.Combine(data, "settings.json"), "{" + settings + "}");
        }

        EngineLoop.Boot(data, null);
        EngineLoop.RunFor(2);
        return data;
    }

    // a match against bots of that look in that level (after a boot, unless the game is booted)
    internal static void Play(string level, int bots = 1, HeroType look = HeroType.Man, bool booted = false)
    {
        if (!booted)
        {
            Boot();
        }
        UnityEngine.Random.InitState(1);
        StaticSettings.IsThisGameThisBot = true;
        StaticSettings.botCount = bots;
        BotSkinManager.SetRandomBotObject();
        BotSkinManager.GetBotObject().currentBot.characterType = look;
        Ragdoll.Upgrades.UpgradesData.Instance.SetBotUpgrades();
        SceneManager.LoadScene(level);
        EngineLoop.RunFor(3.5f);
    }

    internal static void End()
    {
        StaticSettings.IsGameStarted = false;
        EngineLoop.Reset();
    }

    internal static Player Hero
    {
        get { return Player.LocalPlayerInstance.GetComponent<Player>(); }
    }

    // the level's bot, its AI switched off, standing at that point
    internal static ArtificialIntelligence.Bot StillBot(Vector2 at)
    {
        ArtificialIntelligence.Bot bot = UnityEngine.Object.FindObjectOfType<ArtificialIntelligence.Bot>();
        bot.enabled = false;
        UnityEngine.Object.Destroy(bot.commander);
        bot.transform.position = at;
        return bot;
    }

    // a prefab the start registered, put in the level at that point
    internal static GameObject Put(string prefab, Vector3 at)
    {
        return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), at, Quaternion.identity);
    }

    internal static void Tap(string path)
    {
        GameObject.Find(path).GetComponent<Button>().OnPointerClick(null);
    }

    // a finger on a joystick at this point from its centre (it is 100 across)
    internal static void Push(string joystick, Vector2 at)
    {
        GameObject go = GameObject.Find(joystick);
        go.GetComponent<LeftJoystick>().OnPointerDown(new PointerEventData(null) { position = (Vector2)go.transform.position + at });
    }

    internal static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }
}
