// Fighting through the game's own classes in a level as the start puts it in place, with the start's
// prefabs: the hero takes a gun and fires it at a bot, a bot punches the hero, the hero takes a
// jetpack and a shield. The bot's AI is off, so it only does what each test makes it do.
using System;
using ArtificialIntelligence;
using Ragdoll.Upgrades;
using UnityEngine;
using Xunit;
using static Match;

public class CombatTests : IDisposable
{
    public void Dispose()
    {
        End();
    }

    [Fact]
    public void HeroTakesGunAndItsBulletLowersBotHealth()
    {
        Play("Asia 1");
        Bot bot = StillBot(new Vector2(5f, 1f));
        Put("Pistol", Hero.transform.position);
        EngineLoop.RunFor(0.1f);
        Assert.True(Hero.gunPos.hasGun);

        // the aim joystick pushed right: the pistol's first bullet (10) crosses the 15 units
        Push("Input/RightJoystick", new Vector2(40f, 0f));
        EngineLoop.RunFor(0.6f);

        Assert.Equal(90f, bot.health);
    }

    [Fact]
    public void AGunTouchedWhileTheHerosHandsAreOffIsTakenLater()
    {
        // the first tutorial's pistol waits to be taken; the hero first reaches it with his gun
        // holder (GunPosition) off, then steps away and back with it on
        Boot(null);
        Tap("GDPR/Panel/Accept");
        EngineLoop.RunFor(2);
        Vector3 at = GameObject.Find("Pistol(Clone)").transform.position;
        Hero.gunPos.enabled = false;
        Hero.transform.position = at;
        EngineLoop.RunFor(0.1f);
        Hero.gunPos.enabled = true;
        Hero.transform.position = at + Vector3.left * 12f;
        EngineLoop.RunFor(0.1f);
        Hero.transform.position = at;
        EngineLoop.RunFor(0.1f);

        Assert.True(Hero.gunPos.hasGun);
    }

    [Fact]
    public void PunchThrowsTheVictim()
    {
        Play("Asia 1");
        Bot bot = StillBot(new Vector2(0f, 1f));
        bot.AimAt(new Vector3(5f, 1f, 0f));
        EngineLoop.Frame();
        // the hero steps into the bot's fist
        Hero.transform.position = new Vector3(1.6f, 1f, 0f);
        EngineLoop.RunFor(0.5f);

        Assert.Equal(100f - 10f, Hero.health);
        Assert.True(Hero.ChestRB().position.x > 2.6f);
    }

    [Fact]
    public void JetpackLiftsItsWearerForItsTime()
    {
        Play("Asia 1");
        StillBot(new Vector2(15f, 1f));
        Put("JetPack", Hero.transform.position);
        Rigidbody2D chest = Hero.ChestRB();

        // while the jet works (5 s) the chest speeds up upwards; after it, it slows down
        EngineLoop.RunFor(0.1f);
        float early = chest.velocity.y;
        EngineLoop.RunFor(0.7f);
        Assert.True(chest.velocity.y > early && early > 0f);
        EngineLoop.RunFor(4.5f);
        float late = chest.velocity.y;
        EngineLoop.RunFor(0.3f);
        Assert.True(chest.velocity.y < late);
    }

    [Fact]
    public void PickupsKeepTheirWearersTimeAndReachAndALaserPassesTheirZone()
    {
        // the player has bought 5 more seconds of jetpack and a thorns reach 1 longer
        Boot();
        UpgradesData.Instance.GetUpgradeData(BonusType.jetPack, true).Time = 5f;
        UpgradesData.Instance.GetUpgradeData(ShieldType.thorns, true).Distance = 1f;
        Play("Asia 1", booted: true);
        Bot bot = StillBot(new Vector2(8f, 1f));

        // a bot's jetpack keeps the bot's 5 s
        Put("JetPack", bot.transform.position);
        EngineLoop.RunFor(5.5f);
        Assert.False(bot.boostCounter.IsBoosted());

        // the thorns taken three times (the first effect comes back from the pool) reach 2 + 1 by 3 + 1
        for (int i = 0; i < 3; i++)
        {
            Put("SpinesShield", Hero.transform.position);
            EngineLoop.RunFor(0.2f);
        }
        Assert.Equal(new Vector2(3f, 4f), GameObject.Find("SpinesShieldEffect(Clone)").GetComponent<CapsuleCollider2D>().size);

        // the beam of a laser turret 4 to the hero's left goes through that zone (a trigger) to his body
        GameObject turret = Put("LaserTurret", Hero.transform.position + Vector3.left * 4f);
        EngineLoop.RunFor(3.5f);
        Assert.True(UnityEngine.Object.FindObjectOfType<Ragdoll.Guns.Laser.LaserLine>().col.points[1].x > 2.5f);
        UnityEngine.Object.Destroy(turret);

        // at Unity's own fixed step, 0.02 s (as the game sets it after a tutorial), the
        // anti-gravity holds the hero its 8 s
        Time.fixedDeltaTime = 0.02f;
        Put("AntiGravity", Hero.transform.position);
        EngineLoop.RunFor(7.5f);
        Assert.Equal(50f, Hero.ChestRB().mass);
        EngineLoop.RunFor(1f);
        Assert.NotEqual(50f, Hero.ChestRB().mass);
    }

    [Fact]
    public void ShieldAbsorbsItsShareOfAHit()
    {
        Play("Asia 1");
        Bot bot = StillBot(new Vector2(0f, 1f));
        // a simple shield of 50 points that takes 40% of each hit
        Put("BasicShield", Hero.transform.position);
        bot.AimAt(new Vector3(5f, 1f, 0f));
        EngineLoop.Frame();
        Hero.transform.position = new Vector3(1.6f, 1f, 0f);
        EngineLoop.RunFor(0.1f);

        // the punch of 10: the shield takes 4, the hero 6
        Assert.Equal(94f, Hero.health);
        Assert.Equal(46f, Hero.shieldHealth);
    }
}
