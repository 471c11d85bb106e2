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
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;
using static Match;
using Object = UnityEngine.Object;

/// <summary>
/// Dispose calls End after every test, so each test starts its own match.
/// </summary>
public class LevelJobsTests : IDisposable
{
    public void Dispose()
    {
        End();
    }

    [Fact]
    public void AModeChosenInTheStoreLoadsAnEasyLevelWithTheHeroAndItsBotsAndCountsDown()
    {
        // The save has no energy, so the first tap on the store's Play opens the energy shop
        // instead of starting a match.
        Boot(Done + ", \"energy\": 0");
        Tap("Canvas/Bots3");
        Tap("Canvas/Store/Play");
        Assert.NotNull(GameObject.Find("Canvas/EnergyShop/Panel"));
        // Energy is bought here with coins; the last check expects one left once the match has
        // started.
        Tap("Canvas/EnergyShop/Panel/coins");
        Tap("Canvas/Store/Play");
        // The Load scene shows after a second, and its launcher brings the level about 3.5 seconds
        // later.
        EngineLoop.RunFor(1);
        Assert.Equal("Load", SceneManager.GetActiveScene().name);

        EngineLoop.RunFor(3.5f);
        Assert.Equal("Asia 1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Object.FindObjectsOfType<Bot>().Length);
        Assert.Equal("Man(Clone)", Player.LocalPlayerInstance.name);
        Assert.Equal("3", Text("HUD/Counter"));
        // The left bar belongs to the hero and the three right bars to the bots, one bar for each
        // of the three bots counted above.
        Assert.Equal(new[] { "100", "100", "100", "100" }, new[] { "LeftHealth", "RightHealth1", "RightHealth2", "RightHealth3" }.Select(bar => Text("HUD/" + bar + "/HP")));
        // The counter starts at 3, so three more seconds are enough for the match to start.
        EngineLoop.RunFor(3);
        Assert.True(StaticSettings.IsGameStarted);
        Assert.Equal(1, PlayerGlobalSettings.Instance.Energy);
    }

    [Fact]
    public void TheHeroTakesEachKindOfGunFiresItAtTheBotAndTheBotsHealthBarDrops()
    {
        Play("Asia 1");
        Bot bot = Object.FindObjectOfType<Bot>();
        // With its AI off and 1000 health, the bot stays where it is and outlives a shot from
        // every kind of gun.
        bot.enabled = false;
        bot.health = 1000f;
        bot.transform.position = new Vector3(5f, 1f, 0f);
        // The aim joystick stays pushed for the whole loop, so each gun the hero takes fires at
        // the bot at once.
        Push("Input/RightJoystick", new Vector2(40f, 0f));
        // Every value of the enum but None is a resource of the same name, loaded below.
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>().Where(w => w != WeaponType.None))
        {
            // The held gun is dropped first so that the new one, put at the hero, is picked up.
            Hero.gunPos.DropGun();
            GameObject gun = (GameObject)Object.Instantiate(Resources.Load(weapon.ToString()), Hero.transform.position, Quaternion.identity);
            EngineLoop.RunFor(0.1f);
            Assert.Same(gun, Hero.gunPos.gunRB.gameObject);
            string bullet = gun.GetComponent<GunController>().asset.bullet.name;
            // A live clone of the gun's bullet asset shows that this gun has fired.
            Assert.Contains(Object.FindObjectsOfType<CollisionEffectsController>(), b => b.name == bullet + "(Clone)");
            EngineLoop.RunFor(1);
        }

        Assert.True(bot.health < 1000f);
        // The bar shows the health rounded and never below zero: 937.6 reads "938", and -3 reads
        // "0".
        Assert.Equal(Mathf.Max(0, Mathf.RoundToInt(bot.health)).ToString(), Text("HUD/RightHealth1/HP"));
    }

    // pickups are dropped at the hero; then the hero steps beside each trap that a level holds
    [Fact]
    public void EachPickupAndTrapActsOnTheHeroWhoTouchesIt()
    {
        // Each step resets the hero to 80 health, so any loss below that is damage from the step's
        // thing.
        Func<bool> hurt = () => Hero.health < 80f;
        Func<bool> thrown = () => Hero.ChestRB().position.y > 2f;
        // Each step names its level, the thing, the hero's offset from it, the seconds to wait and
        // the check of its effect.
        var steps = new (string level, string thing, float x, float y, float seconds, Func<GameObject, bool> acted)[]
        {
            ("Asia 1", "JetPack", 0f, 0f, 0.5f, t => Hero.ChestRB().velocity.y > 1f),
            ("Asia 1", "AntiGravity", 0f, 0f, 0.5f, t => Hero.ChestRB().mass == 50f),
            ("Asia 1", "FirstAid", 0f, 0f, 0.2f, t => Hero.health == 100f),
            ("Asia 1", "AmoebaBoost", 0f, 0f, 0.2f, t => Object.FindObjectOfType<Ragdoll.Boosts.SuperAmeba>() != null),
            ("Asia 1", "BasicShield", 0f, 0f, 0.2f, t => Hero.shieldHealth == 50f),
            ("Asia 1", "MirrorShield", 0f, 0f, 0.2f, t => Hero.shieldHealth == 50f),
            ("Asia 1", "LightningShield", 0f, 0f, 0.2f, t => Hero.shieldHealth == 50f),
            ("Asia 1", "SpinesShield", 0f, 0f, 0.2f, t => Hero.shieldHealth == 50f),
            ("City 1", "Turret", 3f, 0f, 3f, t => hurt()),
            ("City 1", "Barrel", -1.5f, 1f, 0f, t => Shot(t) && hurt()),
            ("City 1", "Obstacle", -2f, -0.5f, 0f, t => Shot(t) && !t.activeSelf),
            ("Space 1", "LaserTurret", 3f, 0f, 4.5f, t => hurt()),
            ("Space 1", "MovingPlatform", 0f, -7f, 2f, t => t.transform.Find("Platform").localPosition.x != 0f),
            ("Space 1", "Teleport", 0f, 0f, 1f, t => Hero.ChestRB().position.x < t.transform.position.x - 20f),
            ("Fantasy 1", "Acid", 0f, 1f, 1f, t => hurt()),
            ("Fantasy 1", "Trampoline", 0f, 0.75f, 0.2f, t => thrown()),
            ("Fantasy 1", "Bomb", 1f, 0.5f, 9f, t => hurt() && !t.activeSelf),
        };
        foreach (var step in steps)
        {
            // A level is loaded only when the step's level differs from the current one, and its
            // bot is hidden so that only the thing acts.
            if (SceneManager.GetActiveScene().name != step.level)
            {
                Play(step.level);
                Object.FindObjectOfType<Bot>().gameObject.SetActive(false);
            }
            Hero.health = 80f;
            Hero.ChestRB().velocity = Vector2.zero;
            // A trap already in the level is used where one exists; a pickup is made at the hero.
            GameObject thing = GameObject.Find(step.thing + "(Clone)") ?? (GameObject)Object.Instantiate(Resources.Load(step.thing), Hero.transform.position, Quaternion.identity);
            // Barrel and Obstacle wait no time here; their checks call Shot, which breaks them and
            // then waits.
            Hero.transform.position = thing.transform.position + new Vector3(step.x, step.y, 0f);
            EngineLoop.RunFor(step.seconds);
            Assert.True(step.acted(thing), step.thing);
            // The thing is removed so it cannot go on acting on the hero in later steps.
            Object.Destroy(thing);
        }
    }

    [Fact]
    public void EachHerosSpecialActsInAFight()
    {
        // each special on a bot that looks like that hero, which the hero fights
        var specials = new (HeroType look, Action<Bot> fight, Func<Bot, bool> acted)[]
        {
            (HeroType.Deadpool, bot => bot.health = 50f, bot => bot.health > 50f),
            (HeroType.Aquaman, bot => { Hit(bot, 55f); Hit(bot, 10f); }, bot => bot.health == 40f && bot.specials.aquaShield.activeSelf),
            (HeroType.WonderWoman, bot => { Hit(bot, 5f); Hit(bot, 5f); Hit(bot, 5f); Hit(bot, 5f); }, bot => bot.health == 85f),
            (HeroType.Rick, bot => Hit(bot, 85f), bot => bot.specials.rickTeleported && bot.transform.position.x != 10f),
            (HeroType.PoisonIvy, bot => { Hero.transform.position = bot.transform.position + Vector3.left * 1.6f; bot.AimAt(Hero.transform.position); }, bot => Hero.poisonEffect != null),
            (HeroType.HarleyQueen, bot => bot.transform.position = Hero.transform.position + Vector3.up * 2.5f, bot => Hero.health < 100f),
            (HeroType.Witcher, bot => Object.Instantiate(Resources.Load("BasicShield"), bot.transform.position, Quaternion.identity), bot => Waited(10f) && bot.shieldHealth > 0f),
        };
        foreach (var special in specials)
        {
            // Each special gets a new match whose bot has that hero's look.
            Play("Asia 1", look: special.look);
            Bot bot = Object.FindObjectOfType<Bot>();
            Assert.Equal(special.look + " Bot(Clone)", bot.name);
            // With the bot's AI off and its commander gone, only the step's fight acts on it.
            bot.enabled = false;
            Object.Destroy(bot.commander);
            // Aquaman's two hits would leave 35, but its check expects 40 with the aqua shield
            // shown; Wonder Woman's four hits of 5 are expected to leave 85, not 80.
            special.fight(bot);
            EngineLoop.RunFor(2.5f);
            Assert.True(special.acted(bot), special.look.ToString());
        }
    }

    [Fact]
    public void TheBotWalksToTheHeroAndPunchesThenTakesTheGunThatFallsAndShoots()
    {
        // the hero stands still; the bot walks over the first aid kit on its way
        Play("Asia 1");
        Bot bot = Object.FindObjectOfType<Bot>();
        // Within a second the bot has walked over the first aid kit and punched the hero once, for
        // 10.
        EngineLoop.RunFor(1f);
        Assert.Null(GameObject.Find("FirstAid(Clone)"));
        Assert.Equal("90", Text("HUD/LeftHealth/HP"));
        Assert.True(bot.gunPos.melee);

        // A second later the bot holds the gun, and its commander still reads WeaponSearch.
        EngineLoop.RunFor(1f);
        Assert.True(bot.IsBotHasGun());
        Assert.Equal("WeaponSearch", bot.commander.commandType.ToString());
        EngineLoop.RunFor(1.5f);
        Assert.True(Hero.health < 90f);
        // The hero's health bar shows the health exactly as the game holds it, with no rounding.
        Assert.Equal(Hero.health.ToString(), Text("HUD/LeftHealth/HP"));
    }

    [Fact]
    public void BestOfThreeWithOneMoreChanceEndsInCoinsAChestTheDoubleClaimAndTheNextLevel()
    {
        Play("Asia 1");
        // The hero dies at once, and 9.5 seconds cover the end of the round and the start of the
        // next.
        Hero.TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9.5f);
        // the bot won a round, so this one is the last chance: its shotgun volley would kill the hero
        Assert.Equal(1, PlayerGlobalSettings.Instance.matchData[2]);
        Hero.health = 2f;
        Bot shooter = Object.FindObjectOfType<Bot>();
        shooter.transform.position = Hero.transform.position + Vector3.right * 6f;
        Put("ShotGun", shooter.transform.position + Vector3.down * 0.8f);
        EngineLoop.RunFor(2f);
        // The game stops at the blow that would kill the hero, with his health untouched, and
        // offers one more chance.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2f, Hero.health);
        Tap("Offers/OneMoreChance/Yes");
        // Taking the offer brings the hero back to full health in the same round.
        Assert.Equal(100f, Hero.health);

        // The next two rounds go to the hero, each bot killed at once with time left for the round
        // to end.
        Object.FindObjectOfType<Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9.5f);
        Object.FindObjectOfType<Bot>().TakeDamage(1000f, null, 0f);
        EngineLoop.RunFor(9f);
        Assert.Equal(2, PlayerGlobalSettings.Instance.matchData[1]);
        // The game over screen shows the reward as "+N"; the points label repeats the same number
        // before its fixed text.
        int points = int.Parse(Text("GameOver/UnderCoins").TrimStart('+'));
        Assert.Equal(points + " 获得金币!", Text("GameOver/Points"));
        Tap("GameOver/ChestBanner/Buttons/ClaimTwice");
        EngineLoop.RunFor(2f);
        // Claiming twice pays the reward twice on top of 500: a reward of 40 leaves "580".
        Assert.Equal((500 + 2 * points).ToString(), Text("GameOver/CoinsHandler/Coins"));
        Assert.Equal(1, DailyQuestData.Instance.statisticList.Find(s => s.statName == DailyStatName.wins).Value);

        Tap("GameOver/Next");
        EngineLoop.RunFor(2f);
        Assert.Equal("City 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ABarrelFinishingTheBotTheHeroShotCountsAsHisTrapKill()
    {
        // the hero's first pistol bullet (10) leaves the bot 5; he stops firing, and a barrel
        // beside the bot goes off
        Play("Asia 1");
        Bot bot = StillBot(new Vector2(5f, 1f));
        Put("Pistol", Hero.transform.position);
        EngineLoop.RunFor(0.1f);
        // The bot is left at 15 health, so one pistol bullet of 10 leaves exactly 5.
        bot.health = 15f;
        Push("Input/RightJoystick", new Vector2(40f, 0f));
        EngineLoop.RunFor(0.45f);
        // Letting go of the joystick stops the fire before a second bullet could kill the bot.
        GameObject.Find("Input/RightJoystick").GetComponent<LeftJoystick>().OnPointerUp(null);
        Assert.Equal(5f, bot.health);
        // The barrel goes off 1.5 units from the bot and kills it; its blast counts as the hero's
        // kill.
        Assert.True(Shot(Put("Barrel", bot.transform.position + Vector3.right * 1.5f)) && !bot.alive);

        Assert.Equal(1, DailyQuestData.Instance.statisticList.Find(s => s.statName == DailyStatName.killWithTrap).Value);
    }

    [Fact]
    public void AGunKillCountsForItsShooterAloneAndATrapThatKillsTheArmedHeroIsNoGunKill()
    {
        // the armed hero is finished by a barrel
        Play("Asia 1");
        Put("Pistol", Hero.transform.position);
        EngineLoop.RunFor(0.1f);
        // With 5 health the armed hero dies to the barrel, and eight seconds bring the next round.
        Hero.health = 5f;
        Assert.True(Shot(Put("Barrel", Hero.transform.position + Vector3.right * 1.5f)) && !Hero.alive);
        EngineLoop.RunFor(8f);

        // next round: the hero's shotgun finishes the bot, who holds a pistol
        Bot bot = StillBot(new Vector2(5f, 1f));
        // The pistol is dropped on the bot so that the bot it kills is armed.
        Put("Pistol", bot.transform.position);
        Put("ShotGun", Hero.transform.position);
        EngineLoop.RunFor(0.1f);
        bot.health = 5f;
        Push("Input/RightJoystick", new Vector2(40f, 0f));
        EngineLoop.RunFor(1f);
        Assert.False(bot.alive);

        // The shotgun kill counts once for the hero; his earlier death to a barrel, though he held
        // a gun, counts as no death by gun.
        Assert.Equal(1, DailyQuestData.Instance.statisticList.Find(s => s.statName == DailyStatName.killWithGun).Value);
        Assert.Equal(0, DailyQuestData.Instance.statisticList.Find(s => s.statName == DailyStatName.killedByGun).Value);
    }

    [Fact]
    public void WhenTheRoundsTimeRunsOutASuddenDeathEndsItAndTheNextRoundStarts()
    {
        // the hero waits far from a bot that stands still
        Play("Asia 1");
        StillBot(new Vector2(15f, 1f));
        // 64 seconds run past the round's time: the timer reads 0 and spiked movers close in.
        EngineLoop.RunFor(64f);
        Assert.Equal("0", Text("HUD/Timer"));
        Assert.Contains(Object.FindObjectsOfType<Mover>(), death => death.name.StartsWith("Spiked"));
        // Eleven more seconds end that round, which is recorded, and start the next one with a new
        // timer.
        EngineLoop.RunFor(11f);
        Assert.Single(PlayerGlobalSettings.Instance.matchData);
        Assert.NotEqual("0", Text("HUD/Timer"));
    }

    [Fact]
    public void InMatchSettingsChooseTheControlsAndSoundsAndFleeingCostsEnergyAndLeaves()
    {
        // Boot returns the folder of the saves, read below for the settings that were written.
        string data = Boot();
        Play("Asia 1", booted: true);
        Tap("HUD/Settings");
        EngineLoop.Frame();
        // The third control scheme swaps the aim joystick for side fire buttons.
        Tap("Settings/Panels/Settings/Controls3");
        Assert.Null(GameObject.Find("Input/RightJoystick"));
        Assert.NotNull(GameObject.Find("Input/SideButtons/SideFire"));
        Tap("Settings/Panels/Settings/Music");
        Tap("Settings/Panels/Settings/Vibration");
        string saved = File.ReadAllText(Path.Combine(data, "settings.json"));
        Assert.Contains("\"controlsType\": 3", saved);
        Assert.Contains("\"music\": false", saved);
        Assert.Contains("\"vibro\": false", saved);

        Tap("Settings/Panels/Settings/Flee");
        EngineLoop.RunFor(0.1f);
        // the refill's start (the server's time) is saved as soon as it comes, before the menu saves
        Assert.DoesNotContain("\"timeEnergy\": \"9999", File.ReadAllText(Path.Combine(data, "settings.json")));
        EngineLoop.RunFor(2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Fleeing costs one energy and leaves for the menu, which then shows 4.
        Assert.Equal("4", Text("Canvas/Energy/Amount"));

        // the second flee of the session costs one energy as well
        Play("Asia 1", booted: true);
        Tap("HUD/Settings");
        EngineLoop.Frame();
        Tap("Settings/Panels/Settings/Flee");
        EngineLoop.RunFor(2f);
        Assert.Equal("3", Text("Canvas/Energy/Amount"));
    }

    #region Player

    // bullets break a breakable thing: its health goes to zero, then it has a second to fall apart
    static bool Shot(GameObject thing)
    {
        // The damage of 100 breaks the thing; the 1.5 seconds give it time to fall apart and act.
        // The result is always true, so the call can sit inside a step's check.
        thing.GetComponentInChildren<Health>().TakeDamage(100f, null, 0f);
        EngineLoop.RunFor(1.5f);
        return true;
    }

    /// <summary>
    /// The result is always true, so a check can wait first and then test the state.
    /// </summary>
    static bool Waited(float seconds)
    {
        EngineLoop.RunFor(seconds);
        return true;
    }

    /// <summary>
    /// A bot can be hit here as a Health; the 0.1 seconds let the game react to the hit.
    /// </summary>
    static void Hit(Health health, float damage)
    {
        health.TakeDamage(damage, null, 0f);
        EngineLoop.RunFor(0.1f);
    }

    #endregion
}
