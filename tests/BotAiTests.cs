// Job 15, bot AI, through MainCommander and the bot as a level holds them (the start's level and
// prefabs): the level's grid with its path requests, the bots' database, the hero to fight, and the
// bot deciding once a second.
using System;
using System.Reflection;
using ArtificialIntelligence;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Match;
using Object = UnityEngine.Object;

public class BotAiTests : IDisposable
{
    public void Dispose()
    {
        End();
    }

    [Fact]
    public void PathToTheHeroGoesAroundTheBlockedNodes()
    {
        // the hero floats over the middle of the platform (x -5 to 5, y 5.5 to 6.5), the bot below it
        Play("Asia 2");
        Bot bot = Object.FindObjectOfType<Bot>();
        Hero.transform.position = new Vector3(0f, 8f, 0f);
        bot.transform.position = new Vector3(0f, 1f, 0f);
        EngineLoop.RunFor(1.1f);

        // unarmed, with nothing to pick up, the bot chases the hero
        Vector3[] path = (Vector3[])typeof(Bot).GetField("path", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bot);
        Assert.Equal("TargetSearch", bot.commander.commandType.ToString());
        Assert.False(bot.grid.NodeFromWorldPoint(Vector3.up * 6f).walkable);
        Assert.Same(bot.grid.NodeFromWorldPoint(Hero.transform.position), bot.grid.NodeFromWorldPoint(path[path.Length - 1]));
        Assert.All(path, point => Assert.True(bot.grid.NodeFromWorldPoint(point).walkable));
        Assert.Contains(path, point => Mathf.Abs(point.x) > 5f && point.y > 5f);
    }

    [Fact]
    public void UnarmedBotHeadsForTheClosestGunItKnowsOf()
    {
        // two guns land on the floor behind the bot, the nearer one 4 units from it
        Play("Asia 1");
        Bot bot = Object.FindObjectOfType<Bot>();
        bot.transform.position = new Vector3(5f, 1f, 0f);
        GunController near = Put("Pistol", new Vector3(9f, 0.2f, 0f)).GetComponent<GunController>();
        Put("ShotGun", new Vector3(15f, 0.2f, 0f));
        EngineLoop.RunFor(1.1f);

        Assert.Equal("WeaponSearch", bot.commander.commandType.ToString());
        Assert.Same(near, bot.commander.hashedGun);
        Vector3[] path = (Vector3[])typeof(Bot).GetField("path", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bot);
        Assert.Same(bot.grid.NodeFromWorldPoint(near.transform.position), bot.grid.NodeFromWorldPoint(path[path.Length - 1]));
    }

    [Fact]
    public void ArmedBotShootsTheHeroInSightAndUnarmedBotPunchesItWithinReach()
    {
        // the gun lies where the bot stands, 6 units from the hero
        Play("Asia 1");
        Bot shooter = Object.FindObjectOfType<Bot>();
        shooter.transform.position = Hero.transform.position + Vector3.right * 6f;
        Put("Pistol", shooter.transform.position + Vector3.down * 0.8f);
        EngineLoop.RunFor(1.5f);
        Assert.True(shooter.IsBotHasGun());
        Assert.True(Hero.health < 100f);

        // without a gun, 3 units away: the bot walks up and punches
        Play("Asia 1");
        Bot puncher = Object.FindObjectOfType<Bot>();
        puncher.transform.position = Hero.transform.position + Vector3.right * 3f;
        EngineLoop.RunFor(1.5f);
        Assert.False(puncher.IsBotHasGun());
        Assert.Equal(90f, Hero.health);
    }

    [Fact]
    public void TheTutorialsArmedBotOfTheCustomSetupComesAtTheHeroWithoutShooting()
    {
        // the punch tutorial's bot holds a gun; its commander has the first custom setup only
        Boot();
        SceneManager.LoadScene("Tutorial_3.1");
        EngineLoop.RunFor(4f);
        Bot bot = Object.FindObjectOfType<Bot>();
        Assert.True(bot.IsBotHasGun());
        Assert.Equal("TargetSearch", bot.commander.commandType.ToString());
        Assert.Same(Hero.transform, bot.commander.targetForMovement);
        Assert.Equal(100f, Hero.health);
    }
}
