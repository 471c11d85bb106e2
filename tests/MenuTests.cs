// Jobs 7 and 16 through the game's own code: a watched ad moves the roulette's odds as
// RouletteModManager says; the one-more-chance offer stops the hit that would lose the last round.
// (Jobs 3 and 4 boot the game's own menu: MenuJobsTests; job 10's sign-in: RewardJobsTests.) Each test here builds the few objects it
// needs. Most of the game's types are internal, so they are reached by name.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Assembly Game = typeof(GlobalController).Assembly;

    [Fact]
    public void AfterAnAdTheRoulettesOddsMoveAsRouletteModManagerSays()
    {
        Boot();
        PlayerGlobalSettings.Instance.CustomMenu = 5;
        Component mods = new GameObject("RouletteModManager").AddComponent(GameType("Ragdoll.Roulette.RouletteModManager"));
        object coins = Enum.Parse(GameType("Ragdoll.Roulette.GroupType"), "金币");
        object common = NewItem(coins, "common", 300);
        object rare = NewItem(coins, "rare", 2000);
        object table = Activator.CreateInstance(GameType("Ragdoll.Roulette.RouletteTable"));
        ((IList)Get(table, "groups")).Add(NewGroup(coins, common, rare));
        Call(table, "InitializeAllGroups");
        Call(table, "PickItem");
        float rareBefore = Width(rare);
        float commonBefore = Width(common);

        Call(AdsModel.Instance, "ShowVideoForReward", (Action)(() => { }));
        Call(table, "PickItem");

        float bonus = (float)Call(mods, "AddShowedAdsChanceToRare", coins);
        Assert.True(bonus > 0);
        Assert.Equal(rareBefore + bonus, Width(rare), 4);
        Assert.Equal(commonBefore, Width(common), 4);
    }

    [Fact]
    public void TheOneMoreChanceOfferStopsTheHitThatLosesTheLastRound()
    {
        Boot();
        Component offer = new GameObject("CustomOffer").AddComponent(GameType("Ragdoll.Offers.CustomOffer"));
        GameObject banner = (GameObject)Get(Get(offer, "moreChanceProperty"), "banner");
        banner.SetActive(false);
        Component hero = NewHero();
        Delegate roundStarts = (Delegate)Get(null, GameType("ResultsHandler"), "onLastRoundEvent");
        object oneMoreChance = Activator.CreateInstance(GameType("Ragdoll.Offers.OneMoreChance"));
        object[] lethalHit = { null, Get(hero, "current"), 150f, null, 0f, null, hero };

        roundStarts.DynamicInvoke(false);
        Assert.False((bool)Call(oneMoreChance, "GetOneMoreChanse", lethalHit));

        roundStarts.DynamicInvoke(true);
        Assert.True((bool)Call(oneMoreChance, "GetOneMoreChanse", lethalHit));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(banner.activeSelf);
        Assert.True((bool)Call(offer, "IsOneMoreChance"));
        Assert.Equal(100f, (float)Get(hero, "health"));
    }

    #region Scene parts
    // what the boot scene leaves behind: the global objects, the audio and the wallet
    private static void Boot()
    {
        EngineLoop.Reset();
        Time.timeScale = 1;
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"))).FullName;
        PlayerGlobalSettings.Instance = null;
        DailyQuestData.Instance = null;
        Ragdoll.Upgrades.UpgradesData.Instance = null;
        new GameObject("Achievements").AddComponent<AchievementListData>();
        new GameObject("DailyQuests").AddComponent<DailyQuestList>();
        new GameObject("GlobalController").AddComponent<GlobalController>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("PlayFabStats").AddComponent<PlayFabStats>();
        new GameObject("Coins").AddComponent<CoinsHandler>();
        new GameObject("Souls").AddComponent<SoulsHandler>();
        PlayerGlobalSettings.Instance.CustomMenu = 5;
        EngineLoop.Frame();
    }

    // the player's hero: its Target says Player before either wakes
    private static Component NewHero()
    {
        GameObject body = new GameObject("Hero");
        body.SetActive(false);
        body.AddComponent<Rigidbody2D>();
        Component target = body.AddComponent(GameType("Ragdoll.Targets.Target"));
        Set(target, "type", Enum.Parse(GameType("Ragdoll.Targets.TargetType"), "Player"));
        Component hero = body.AddComponent(GameType("Person.Player"));
        body.SetActive(true);
        return hero;
    }

    private static object NewItem(object group, string itemType, int count)
    {
        object item = RuntimeHelpers.GetUninitializedObject(GameType("Ragdoll.Roulette.Item"));
        Set(item, "groupType", group);
        Set(item, "itemType", Enum.Parse(GameType("Ragdoll.Roulette.ItemType"), itemType));
        Set(item, "count", count);
        Set(item, "max", 2f);
        Set(item, "length", 5);
        Set(item, "k", 1f);
        return item;
    }

    private static object NewGroup(object group, params object[] items)
    {
        object g = Activator.CreateInstance(GameType("Ragdoll.Roulette.Group"), true);
        Set(g, "groupType", group);
        Set(g, "max", 2f);
        Set(g, "k", 1f);
        foreach (object item in items)
        {
            ((IList)Get(g, "itemsInGroup")).Add(item);
        }
        return g;
    }

    private static float Width(object item)
    {
        return (float)Get(item, "rangeTo") - (float)Get(item, "rangeFrom");
    }
    #endregion

    #region Reflection
    private static Type GameType(string name)
    {
        return Game.GetType(name, true);
    }

    private static object Get(object o, string name)
    {
        return Get(o, o.GetType(), name);
    }

    private static object Get(object o, Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any);
            if (f != null) return f.GetValue(o);
            PropertyInfo p = t.GetProperty(name, Any);
            if (p != null) return p.GetValue(o);
        }
        throw new MissingMemberException(type.Name, name);
    }

    private static void Set(object o, string name, object value)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any);
            if (f != null)
            {
                f.SetValue(o, value);
                return;
            }
        }
        throw new MissingMemberException(o.GetType().Name, name);
    }

    private static object Call(object o, string name, params object[] args)
    {
        foreach (MethodInfo m in o.GetType().GetMethods(Any))
        {
            if (m.Name == name && m.GetParameters().Length == args.Length)
            {
                return m.Invoke(o, args);
            }
        }
        throw new MissingMethodException(o.GetType().Name, name);
    }
    #endregion
}
