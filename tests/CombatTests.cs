// Fighting through the game's own classes: the hero aims with the right joystick and fires a gun it
// picked up at a bot; a bot punches the hero; the hero takes a jetpack and a shield. Each test builds
// the few objects it needs as a level holds them: a ragdoll per fighter (the chest as root body with
// Target, GunPosition, PhotonView, a Mark, two arms and the Player or Bot body), the joysticks, the
// pool and the level settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ArtificialIntelligence;
using ButtonCon;
using Managers;
using Person;
using Person.Helpers;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    private static readonly int BodyLayer = LayerMask.NameToLayer("body");
    private static readonly int EnemyLayer = LayerMask.NameToLayer("enemyBody");
    private static readonly int PlayerBulletLayer = LayerMask.NameToLayer("playerBullet");

    [Fact]
    public void HeroTakesGunAndItsBulletLowersBotHealth()
    {
        Level();
        // the health bars of a tutorial (no statistics): the hero's and one bot's
        GameObject bars = GameObject.CreatePrefab("HealthManager");
        HealthDamageManager hdm = bars.AddComponent<HealthDamageManager>();
        hdm.tutorial = true;
        hdm.rightHealths = new List<HealthUI> { new HealthUI() };
        UnityEngine.Object.Instantiate(bars);
        // the layer matrix: a hero's bullets pass through the hero
        Physics2D.IgnoreLayerCollision(PlayerBulletLayer, BodyLayer);

        Player hero = Spawn<Player>(Vector2.zero, 0f);
        Bot bot = Spawn<Bot>(new Vector2(6f, 0f), 0f);
        Gun(damage: 20f).transform.position = hero.transform.position;
        EngineLoop.Frame();
        Assert.True(hero.gunPos.hasGun);

        // the aim joystick pushed right: the gun fires one bullet (fireRate 1 s) at the bot
        Aim(new Vector2(40f, 0f));
        EngineLoop.RunFor(0.6f);

        Assert.Equal(80f, bot.health);
    }

    [Fact]
    public void PunchThrowsTheVictim()
    {
        Level();
        Bot bot = Spawn<Bot>(Vector2.zero, 0f, knuckle: true);
        Player hero = Spawn<Player>(new Vector2(5f, 0f), 0f);
        EngineLoop.Frame();

        // the bot aims its fist at the hero, who then steps into it
        bot.AimAt(hero.transform.position);
        hero.transform.position = new Vector3(1.6f, 0f, 0f);
        EngineLoop.RunFor(0.25f);

        Assert.Equal(100f - 20f, hero.health);
        Assert.True(hero.ChestRB().velocity.x > 10f);
        Assert.True(hero.ChestRB().position.x > 3f);
    }

    [Fact]
    public void JetpackLiftsItsWearerForItsTime()
    {
        Level();
        Player hero = Spawn<Player>(Vector2.zero, 1f);
        Pickup<Boost>(hero.transform.position, boost =>
        {
            BoostData data = ScriptableObject.CreateInstance<BoostData>();
            data.jetWorkTime = 1f;
            Set(boost, "upgradableData", data);
            Set(boost, "type", BoostType.JetPack);
            Set(boost, "trigger", boost.GetComponent<CircleCollider2D>());
        });
        Rigidbody2D chest = hero.ChestRB();

        // while the jet works the chest speeds up upwards; after its second it falls back
        EngineLoop.RunFor(0.3f);
        float early = chest.velocity.y;
        EngineLoop.RunFor(0.5f);
        Assert.True(chest.velocity.y > early && early > 0f);
        EngineLoop.RunFor(0.5f);
        float late = chest.velocity.y;
        EngineLoop.RunFor(0.3f);
        Assert.True(chest.velocity.y < late);
    }

    [Fact]
    public void ShieldAbsorbsItsShareOfAHit()
    {
        LevelSettings settings = Level();
        GameObject effect = GameObject.CreatePrefab("BasicShieldEffect");
        Pool(effect);
        settings.shieldEffects = new ShieldEffects { effects = new[] { new ShieldEffects.Effect { mainEffect = effect } } };

        Bot bot = Spawn<Bot>(Vector2.zero, 0f, knuckle: true);
        Player hero = Spawn<Player>(new Vector2(5f, 0f), 0f);
        // a simple shield of 50 points that takes 40% of each hit
        Pickup<global::Shield>(hero.transform.position, shield =>
        {
            BoostData data = ScriptableObject.CreateInstance<BoostData>();
            data.BasicShield.hp = 50f;
            data.BasicShield.absorb = 40f;
            data.BasicShield.workTime = 10f;
            Set(shield, "boostData", data);
        });
        EngineLoop.Frame();

        bot.AimAt(hero.transform.position);
        hero.transform.position = new Vector3(1.6f, 0f, 0f);
        EngineLoop.RunFor(0.1f);

        // the punch of 20: the shield takes 8, the hero 12
        Assert.Equal(88f, hero.health);
        Assert.Equal(42f, hero.shieldHealth);
    }

    #region Level

    /// <summary>
    /// The parts of a level that fighting needs: saves, settings, upgrades, the level settings,
    /// sound, the pool with its damage numbers, and the joysticks.
    /// </summary>
    private static LevelSettings Level()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N"))).FullName;

        PlayerGlobalSettings.Instance = ScriptableObject.CreateInstance<PlayerGlobalSettings>();
        PlayerGlobalSettings.Instance.ControlsType = (int)InputType.fixedJoysticks;
        UpgradesData.Instance = ScriptableObject.CreateInstance<UpgradesData>();
        // the bots' upgrades (a level's start sets them from the upgrade settings): none
        foreach (string list in new[] { "CheckWeaponList", "CheckShieldList", "CheckBonusList" })
        {
            typeof(UpgradesData).GetMethod(list, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(UpgradesData.Instance, new object[] { true });
        }

        LevelSettings settings = ScriptableObject.CreateInstance<LevelSettings>();
        settings.layerMask.bodyLayerMask = LayerMask.GetMask("body", "enemyBody");
        settings.layerMask.bodyLayer = BodyLayer;
        settings.layerMask.enemyBodyLayer = EnemyLayer;
        settings.layerMask.playerBulletLayer = PlayerBulletLayer;
        settings.layerMask.enemyBulletLayer = LayerMask.NameToLayer("enemyBullet");
        settings.layerMask.walkableLayer = LayerMask.GetMask("walkable");
        settings.punchDamage = 20f;
        settings.punchForce = 15f;
        settings.knuckleRadius = 0.3f;
        settings.meleeCooldown = 0.5f;
        settings.charStopTimer = 1f;
        settings.damageEffect = GameObject.CreatePrefab("DamageNumbers");
        settings.damageEffect.AddComponent<HealingNumbers>();

        // the global controller's settings, without its start-up
        GameObject global = new GameObject("GlobalController");
        global.SetActive(false);
        GlobalController.instance = global.AddComponent<GlobalController>();
        GlobalController.instance.gameSettings = settings;

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.audioFiles.gunAudioList = new GunAudioFiles[0];
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        Pool(settings.damageEffect);

        // the two joysticks and the jump button (InputManager reads them through the controller)
        DualJoystickTouchContoller dual = new GameObject("Joysticks").AddComponent<DualJoystickTouchContoller>();
        dual.leftJoystick = Joystick<LeftJoystick>();
        dual.rightJoystick = Joystick<RightJoystick>();
        dual.jumpButton = new GameObject("Jump").AddComponent<ButtonController>();
        dual.enabled = false;
        return settings;
    }

    private static T Joystick<T>() where T : LeftJoystick
    {
        GameObject background = new GameObject(typeof(T).Name, typeof(RectTransform));
        background.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100f, 100f);
        GameObject knob = new GameObject("Knob", typeof(RectTransform));
        knob.transform.SetParent(background.transform);
        Image knobImage = knob.AddComponent<Image>();
        T joystick = background.AddComponent<T>();
        joystick.joystickKnobImage = knobImage;
        return joystick;
    }

    /// <summary>
    /// A finger on the aim joystick at this point from its centre (its size is 100).
    /// </summary>
    private static void Aim(Vector2 point)
    {
        DualJoystickTouchContoller.Instance.rightJoystick.OnPointerDown(new PointerEventData(null) { position = point });
    }

    private static void Pool(GameObject prefab)
    {
        ObjectPooler.instance.itemsToPool.Add(new ObjectPoolItem { pooledObject = prefab, pooledAmount = 1, willGrow = true });
    }

    #endregion

    #region Fighters and things

    /// <summary>
    /// A fighter as its prefab holds it: the chest is the root body (a 1×2 box tagged Player on the
    /// body or enemy layer), with two arms, a Mark, Target, GunPosition, PhotonView and, for the
    /// hero, the InputManager; a bot may carry a knuckle on its right arm, 1 unit in front.
    /// </summary>
    private static T Spawn<T>(Vector2 at, float gravity, bool knuckle = false) where T : Fighter
    {
        bool hero = typeof(T) == typeof(Player);
        GameObject root = GameObject.CreatePrefab(typeof(T).Name);
        root.tag = "Player";
        root.layer = hero ? BodyLayer : EnemyLayer;
        Rigidbody2D chest = root.AddComponent<Rigidbody2D>();
        chest.gravityScale = gravity;
        root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        root.AddComponent<Target>().type = hero ? TargetType.Player : TargetType.Bot;
        root.AddComponent<PhotonView>();

        GameObject leftArm = Part(root, "LeftArm", Vector2.zero);
        GameObject rightArm = Part(root, "RightArm", new Vector2(1f, 0f));
        GunPosition gunPosition = root.AddComponent<GunPosition>();
        gunPosition.type = hero ? CharacterType.Player : CharacterType.Bot;
        gunPosition.chest = chest;
        gunPosition.leftArm = leftArm.GetComponent<DistanceJoint2D>();
        gunPosition.rightArm = rightArm.GetComponent<DistanceJoint2D>();
        gunPosition.shootingArm = rightArm.GetComponent<Rigidbody2D>();
        if (hero)
        {
            gunPosition.inputManager = root.AddComponent<InputManager>();
        }

        GameObject mark = Part(root, "Mark", Vector2.zero);
        mark.AddComponent<SpriteRenderer>();
        mark.AddComponent<Mark>().target = root.transform;

        if (knuckle)
        {
            GameObject fist = GameObject.CreatePrefab("Knuckle");
            fist.transform.SetParent(rightArm.transform, false);
            CircleCollider2D fistCollider = fist.AddComponent<CircleCollider2D>();
            fistCollider.radius = 0.3f;
            fist.AddComponent<Knuckle>().punchCollider = fistCollider;
        }

        T body = root.AddComponent<T>();
        body.iBalance = new Balance { chestRb = chest };
        body.legs = new LegsAnimation
        {
            rightLeg = new Leg { rb = chest, knee = root.transform },
            leftLeg = new Leg { rb = chest, knee = root.transform }
        };
        body.jetForce = 20f;

        return UnityEngine.Object.Instantiate(root, at, Quaternion.identity).GetComponent<T>();
    }

    /// <summary>
    /// A limb that never moves on its own (joints are data here), on its fighter's layer.
    /// </summary>
    private static GameObject Part(GameObject root, string name, Vector2 at)
    {
        GameObject part = GameObject.CreatePrefab(name);
        part.transform.SetParent(root.transform, false);
        part.transform.localPosition = at;
        part.layer = root.layer;
        if (name.EndsWith("Arm"))
        {
            part.AddComponent<Rigidbody2D>().isKinematic = true;
            part.AddComponent<DistanceJoint2D>();
            part.AddComponent<HingeJoint2D>();
        }
        return part;
    }

    /// <summary>
    /// A one-handed pistol lying in the level and the pool of its bullets (speed 20, fired once a
    /// second).
    /// </summary>
    private static GunController Gun(float damage)
    {
        ImpactEffectsList impact = ScriptableObject.CreateInstance<ImpactEffectsList>();
        impact.damage = damage;
        impact.playAudio = false;
        GameObject bullet = GameObject.CreatePrefab("Bullet");
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.AddComponent<CircleCollider2D>().radius = 0.2f;
        CollisionEffectsController effects = bullet.AddComponent<CollisionEffectsController>();
        effects.effectsList = impact;
        List<BulletsPoolItem> bullets = (List<BulletsPoolItem>)typeof(ObjectPooler)
            .GetField("BulletsToPool", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ObjectPooler.instance);
        bullets.Add(new BulletsPoolItem { pooledBullet = effects, pooledAmount = 2, willGrow = true });

        GunObject asset = ScriptableObject.CreateInstance<GunObject>();
        asset.weaponType = WeaponType.Pistol;
        asset.fireRate = 1f;
        asset.burstAmount = 1;
        asset.bulletSpeed = 20f;
        asset.bullet = effects;

        GameObject gun = GameObject.CreatePrefab("Pistol");
        gun.AddComponent<Rigidbody2D>();
        gun.AddComponent<SpriteRenderer>();
        gun.AddComponent<BoxCollider2D>().isTrigger = true;
        gun.AddComponent<SpringJoint2D>().enabled = false;
        GunController controller = gun.AddComponent<GunController>();
        controller.asset = asset;
        controller.disableAfterSpawn = false;
        return UnityEngine.Object.Instantiate(gun).GetComponent<GunController>();
    }

    /// <summary>
    /// A pickup lying at a point: a trigger circle, set up by the caller.
    /// </summary>
    private static T Pickup<T>(Vector3 at, Action<T> setUp) where T : MonoBehaviour
    {
        GameObject pickup = GameObject.CreatePrefab(typeof(T).Name);
        pickup.AddComponent<CircleCollider2D>().isTrigger = true;
        setUp(pickup.AddComponent<T>());
        return UnityEngine.Object.Instantiate(pickup, at, Quaternion.identity).GetComponent<T>();
    }

    /// <summary>
    /// A private serialized field, as the prefab's inspector sets it.
    /// </summary>
    private static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    #endregion
}
