// A roulette prize that the table swaps for coins (energy while the player's energy is full) must pay
// those coins: RouletteTable.GetItem moves it into the coins group and Roulette.GetPrize pays that group.
// The roulette's types are internal to the game, so they are reached by name.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RouletteCoinsTests
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Assembly Game = typeof(GameObject).Assembly;

    [Fact]
    public void EnergyPrizeSwappedForCoinsPaysTheCoins()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "roulette-coins-" + Guid.NewGuid().ToString("N"))).FullName;

        // past the tutorial (CustomMenu 5), no coins yet
        ScriptableObject settings = ScriptableObject.CreateInstance(GameType("PlayerGlobalSettings"));
        GameType("PlayerGlobalSettings").GetProperty("Instance", Any).SetValue(null, settings);
        Set(settings, "CustomMenu", 5);
        Set(settings, "Points", 0);
        new GameObject("AudioManager").AddComponent(GameType("AudioManager"));

        // a table with an energy group and a coins group; one energy swaps for 300 coins
        Component roulette = new GameObject("Roulette").AddComponent(GameType("Ragdoll.Roulette.Roulette"));
        object table = Get(roulette, "table");
        object energy = NewItem("能量", 1);
        ((IList)Get(table, "groups")).Add(NewGroup("能量", energy));
        ((IList)Get(table, "groups")).Add(NewGroup("金币", NewItem("金币", 500)));
        object pricing = Get(table, "exchangePricing");
        Set(pricing, "PriceForOneEnergy", 300);
        Set(table, "exchangePricing", pricing);
        for (int i = 0; i < 2; i++)
        {
            ((IList)Get(table, "allCards")).Add(new GameObject("card").AddComponent<Image>());
        }
        Set(table, "pickedItem", energy);

        // the spin's prize with 5 energy held, then the claim's payment
        object prize = Call(table, "GetItem", 5);
        Call(roulette, "GetPrize", prize, false);

        Assert.Equal(300, (int)Get(settings, "Points"));
    }

    private static object NewItem(string group, int count)
    {
        object item = RuntimeHelpers.GetUninitializedObject(GameType("Ragdoll.Roulette.Item"));
        Set(item, "groupType", Enum.Parse(GameType("Ragdoll.Roulette.GroupType"), group));
        Set(item, "count", count);
        return item;
    }

    private static object NewGroup(string group, object item)
    {
        object g = Activator.CreateInstance(GameType("Ragdoll.Roulette.Group"), true);
        Set(g, "groupType", Enum.Parse(GameType("Ragdoll.Roulette.GroupType"), group));
        ((IList)Get(g, "itemsInGroup")).Add(item);
        return g;
    }

    private static Type GameType(string name)
    {
        return Game.GetType(name, true);
    }

    private static object Get(object o, string name)
    {
        FieldInfo f = o.GetType().GetField(name, Any);
        return f != null ? f.GetValue(o) : o.GetType().GetProperty(name, Any).GetValue(o);
    }

    private static void Set(object o, string name, object value)
    {
        FieldInfo f = o.GetType().GetField(name, Any);
        if (f != null) f.SetValue(o, value);
        else o.GetType().GetProperty(name, Any).SetValue(o, value);
    }

    private static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, Any).Invoke(o, args);
    }
}
