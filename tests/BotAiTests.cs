// Job 15, bot AI, through MainCommander and the bot as a bot level holds them: the level's grid with
// its path requests, the bots' database, a hero to fight, and a bot carrying MainCommander,
// BotTargeting and BotSight. The match is under way, so the commander decides once a second from its
// first second on. Without gravity (no body falls); walls stand on the Default layer, the grid's
// unwalkable one; the floor under the guns is the walkable layer, where a gun reports that it landed.
// The game's types are internal, so they are reached by name.
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using Photon.Pun;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BotAiTests : IDisposable
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Assembly Game = typeof(GameObject).Assembly;
    private static readonly int BodyLayer = LayerMask.NameToLayer("body");
    private static readonly int EnemyLayer = LayerMask.NameToLayer("enemyBody");
    private static readonly int EnemyBulletLayer = LayerMask.NameToLayer("enemyBullet");

    public void Dispose()
    {
        T("Ragdoll.Settings.StaticSettings").GetField("IsGameStarted", Any).SetValue(null, false);
        EngineLoop.Reset();
    }

    [Fact]
    public void PathToTheHeroGoesAroundTheBlockedNodes()
    {
        // a wall from the ground up to y = 2 between the bot and the hero
        Level((new Vector2(0f, -1.5f), new Vector2(1f, 7f)));
        GameObject bot = NewBot(new Vector2(-6f, 0f));
        GameObject hero = NewHero(new Vector2(6f, 0f));

        EngineLoop.RunFor(1.1f);

        // unarmed, with nothing to pick up, the bot chases the hero
        Vector3[] path = (Vector3[])Get(Body(bot), "path");
        Assert.Equal("TargetSearch", Get(Commander(bot), "commandType").ToString());
        Assert.False(Walkable(bot, Vector3.zero));
        Assert.Same(Node(bot, hero.transform.position), Node(bot, path[path.Length - 1]));
        Assert.All(path, point => Assert.True(Walkable(bot, point)));
        Assert.Contains(path, point => Mathf.Abs(point.x) < 1f && point.y > 2f);
    }

    [Fact]
    public void UnarmedBotHeadsForTheClosestGunItKnowsOf()
    {
        Level();
        // two guns land on the floor, the nearer one 4 units from the bot
        Floor(new Vector2(0f, -1.3f), new Vector2(20f, 0.2f));
        GunController near = NewGun(new Vector2(-2f, -0.8f));
        NewGun(new Vector2(5f, -0.8f));
        GameObject bot = NewBot(new Vector2(-6f, 0f));
        NewHero(new Vector2(8f, 3f));

        EngineLoop.RunFor(1.1f);

        Vector3[] path = (Vector3[])Get(Body(bot), "path");
        Assert.Equal("WeaponSearch", Get(Commander(bot), "commandType").ToString());
        Assert.Same(near, Get(Commander(bot), "hashedGun"));
        Assert.Same(Node(bot, near.transform.position), Node(bot, path[path.Length - 1]));
    }

    [Fact]
    public void ArmedBotShootsTheHeroInSightAndUnarmedBotPunchesItWithinReach()
    {
        Level();
        // the gun lies where the bot stands; its bullets (20 damage) pass through the bots
        Physics2D.IgnoreLayerCollision(EnemyBulletLayer, EnemyLayer);
        NewGun(new Vector2(-3f, 0f), 20f);
        GameObject shooter = NewBot(new Vector2(-3f, 0f));
        GameObject hero = NewHero(new Vector2(3f, 0f));
        EngineLoop.RunFor(1.5f);

        Assert.True(shooter.GetComponent<GunPosition>().hasGun);
        Assert.Equal(80f, (float)Get(Body(hero), "health"));

        // without a gun, 3 units away: the bot walks up and punches (20)
        Level();
        GameObject puncher = NewBot(Vector2.zero, knuckle: true);
        hero = NewHero(new Vector2(3f, 0f));
        EngineLoop.RunFor(1.5f);

        Assert.False(puncher.GetComponent<GunPosition>().hasGun);
        Assert.True((float)Get(Body(hero), "health") <= 80f);
    }

    #region Level

    /// <summary>
    /// The parts of a bot level the AI and fighting need: saves, settings, upgrades, the level
    /// settings, sound, the pool, the joysticks the hero reads, the walls, the bots' database and
    /// the grid over 20×10 units with its path requests (it looks at the walls when it wakes).
    /// </summary>
    private static void Level(params (Vector2 at, Vector2 size)[] walls)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "botai-" + Guid.NewGuid().ToString("N"))).FullName;
        Physics2D.gravity = Vector2.zero;
        T("Ragdoll.Settings.StaticSettings").GetField("IsGameStarted", Any).SetValue(null, true);

        PlayerGlobalSettings.Instance = ScriptableObject.CreateInstance<PlayerGlobalSettings>();
        PlayerGlobalSettings.Instance.ControlsType = 0;
        UpgradesData.Instance = ScriptableObject.CreateInstance<UpgradesData>();
        // the bots' upgrades: none
        Call(UpgradesData.Instance, "CheckWeaponList", true);
        Call(UpgradesData.Instance, "CheckShieldList", true);
        Call(UpgradesData.Instance, "CheckBonusList", true);

        LevelSettings settings = ScriptableObject.CreateInstance<LevelSettings>();
        settings.layerMask.bodyLayerMask = LayerMask.GetMask("body", "enemyBody");
        settings.layerMask.bodyLayer = BodyLayer;
        settings.layerMask.enemyBodyLayer = EnemyLayer;
        settings.layerMask.playerBulletLayer = LayerMask.NameToLayer("playerBullet");
        settings.layerMask.enemyBulletLayer = EnemyBulletLayer;
        settings.layerMask.walkableLayer = LayerMask.GetMask("walkable");
        settings.punchDamage = 20f;
        settings.punchForce = 15f;
        settings.knuckleRadius = 0.3f;
        settings.meleeCooldown = 0.5f;
        settings.charStopTimer = 1f;
        GameObject numbers = GameObject.CreatePrefab("DamageNumbers");
        numbers.AddComponent<HealingNumbers>();
        settings.damageEffect = numbers;

        // the global controller's settings, without its start-up
        GameObject global = new GameObject("GlobalController");
        global.SetActive(false);
        GlobalController.instance = global.AddComponent<GlobalController>();
        GlobalController.instance.gameSettings = settings;

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.audioFiles.gunAudioList = new GunAudioFiles[0];
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        Pool(numbers);

        // the joysticks and the jump button that the hero's InputManager reads
        DualJoystickTouchContoller dual = new GameObject("Joysticks").AddComponent<DualJoystickTouchContoller>();
        Set(dual, "leftJoystick", Joystick<LeftJoystick>());
        Set(dual, "rightJoystick", Joystick<RightJoystick>());
        Set(dual, "jumpButton", new GameObject("Jump").AddComponent<ButtonCon.ButtonController>());
        dual.enabled = false;

        foreach ((Vector2 at, Vector2 size) wall in walls)
        {
            Wall(wall.at, wall.size);
        }
        new GameObject("BotDatabase").AddComponent(T("ArtificialIntelligence.BotDatabase.Database"));
        GameObject grid = GameObject.CreatePrefab("A*");
        Component gridPart = grid.AddComponent(T("ArtificialIntelligence.Path.Grid"));
        Set(gridPart, "unwalkableMask", (LayerMask)LayerMask.GetMask("Default"));
        Set(gridPart, "gridWorldSize", new Vector2(20f, 10f));
        grid.AddComponent(T("ArtificialIntelligence.Path.PathRequestManager"));
        UnityEngine.Object.Instantiate(grid);
    }

    private static GameObject Wall(Vector2 at, Vector2 size)
    {
        GameObject wall = new GameObject("Wall");
        wall.transform.position = at;
        wall.AddComponent<BoxCollider2D>().size = size;
        return wall;
    }

    private static void Floor(Vector2 at, Vector2 size)
    {
        Wall(at, size).layer = LayerMask.NameToLayer("walkable");
    }

    private static TJoystick Joystick<TJoystick>() where TJoystick : Component
    {
        GameObject background = new GameObject(typeof(TJoystick).Name, typeof(RectTransform));
        background.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100f, 100f);
        GameObject knob = new GameObject("Knob", typeof(RectTransform));
        knob.transform.SetParent(background.transform);
        Image knobImage = knob.AddComponent<Image>();
        TJoystick joystick = background.AddComponent<TJoystick>();
        Set(joystick, "joystickKnobImage", knobImage);
        return joystick;
    }

    private static void Pool(GameObject prefab)
    {
        ObjectPoolItem item = new ObjectPoolItem();
        item.pooledObject = prefab;
        item.pooledAmount = 1;
        item.willGrow = true;
        ObjectPooler.instance.itemsToPool.Add(item);
    }

    #endregion

    #region Fighters and guns

    /// <summary>
    /// A bot as its prefab holds it: the fighter body with MainCommander (pointing at this bot),
    /// BotTargeting and BotSight.
    /// </summary>
    private static GameObject NewBot(Vector2 at, bool knuckle = false)
    {
        GameObject root = NewFighter("ArtificialIntelligence.Bot", EnemyLayer, knuckle);
        Set(root.AddComponent(T("ArtificialIntelligence.Commands.MainCommander")), "bot", Body(root));
        root.AddComponent(T("ArtificialIntelligence.BotTargeting"));
        root.AddComponent(T("ArtificialIntelligence.BotSight"));
        return UnityEngine.Object.Instantiate(root, at, Quaternion.identity);
    }

    private static GameObject NewHero(Vector2 at)
    {
        return UnityEngine.Object.Instantiate(NewFighter("Person.Player", BodyLayer, false), at, Quaternion.identity);
    }

    /// <summary>
    /// A ragdoll reduced to its chest (the root body, a 1×2 box tagged Player) and two arms, with
    /// Target, PhotonView, GunPosition and the body; the hero's InputManager; a bot may carry a
    /// knuckle on its right arm, 1 unit in front.
    /// </summary>
    private static GameObject NewFighter(string type, int layer, bool knuckle)
    {
        bool hero = type == "Person.Player";
        GameObject root = GameObject.CreatePrefab(hero ? "Hero" : "Bot");
        root.tag = "Player";
        root.layer = layer;
        Rigidbody2D chest = root.AddComponent<Rigidbody2D>();
        root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        Set(root.AddComponent(T("Ragdoll.Targets.Target")), "type", Enum.Parse(T("Ragdoll.Targets.TargetType"), hero ? "Player" : "Bot"));
        root.AddComponent<PhotonView>();

        GameObject leftArm = Part(root, "LeftArm", Vector2.zero);
        GameObject rightArm = Part(root, "RightArm", new Vector2(1f, 0f));
        GunPosition gunPosition = root.AddComponent<GunPosition>();
        Set(gunPosition, "type", Enum.Parse(T("CharacterType"), hero ? "Player" : "Bot"));
        gunPosition.chest = chest;
        gunPosition.leftArm = leftArm.GetComponent<DistanceJoint2D>();
        gunPosition.rightArm = rightArm.GetComponent<DistanceJoint2D>();
        gunPosition.shootingArm = rightArm.GetComponent<Rigidbody2D>();
        if (hero)
        {
            Set(gunPosition, "inputManager", root.AddComponent(T("Managers.InputManager")));
        }

        if (knuckle)
        {
            GameObject fist = GameObject.CreatePrefab("Knuckle");
            fist.transform.SetParent(rightArm.transform, false);
            CircleCollider2D fistCollider = fist.AddComponent<CircleCollider2D>();
            fistCollider.radius = 0.3f;
            fist.AddComponent<Knuckle>().punchCollider = fistCollider;
        }

        Component body = root.AddComponent(T(type));
        object balance = Activator.CreateInstance(T("Person.Helpers.Balance"), true);
        Set(balance, "chestRb", chest);
        Set(body, "iBalance", balance);
        object legs = Activator.CreateInstance(T("Person.Helpers.LegsAnimation"), true);
        foreach (string side in new[] { "rightLeg", "leftLeg" })
        {
            object leg = Activator.CreateInstance(T("Person.Helpers.Leg"), true);
            Set(leg, "rb", chest);
            Set(leg, "knee", root.transform);
            Set(legs, side, leg);
        }
        Set(body, "legs", legs);
        return root;
    }

    private static GameObject Part(GameObject root, string name, Vector2 at)
    {
        GameObject part = GameObject.CreatePrefab(name);
        part.transform.SetParent(root.transform, false);
        part.transform.localPosition = at;
        part.layer = root.layer;
        part.AddComponent<Rigidbody2D>().isKinematic = true;
        part.AddComponent<DistanceJoint2D>();
        part.AddComponent<HingeJoint2D>();
        return part;
    }

    /// <summary>
    /// A one-handed pistol lying at a point, fired once a second, and the pool of its bullets
    /// (speed 20).
    /// </summary>
    private static GunController NewGun(Vector2 at, float damage = 10f)
    {
        ImpactEffectsList impact = ScriptableObject.CreateInstance<ImpactEffectsList>();
        impact.damage = damage;
        impact.playAudio = false;
        GameObject bullet = GameObject.CreatePrefab("Bullet");
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.AddComponent<CircleCollider2D>().radius = 0.2f;
        CollisionEffectsController effects = bullet.AddComponent<CollisionEffectsController>();
        effects.effectsList = impact;
        BulletsPoolItem item = new BulletsPoolItem();
        item.pooledBullet = effects;
        item.pooledAmount = 2;
        item.willGrow = true;
        ((IList)Get(ObjectPooler.instance, "BulletsToPool")).Add(item);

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
        return UnityEngine.Object.Instantiate(gun, at, Quaternion.identity).GetComponent<GunController>();
    }

    private static Component Body(GameObject fighter)
    {
        return fighter.GetComponent(T("Ragdoll.HealthSystem.Health"));
    }

    private static Component Commander(GameObject bot)
    {
        return bot.GetComponent(T("ArtificialIntelligence.Commands.MainCommander"));
    }

    /// <summary>
    /// The bot's grid node under a point.
    /// </summary>
    private static object Node(GameObject bot, Vector3 point)
    {
        return Call(Get(Body(bot), "grid"), "NodeFromWorldPoint", point);
    }

    private static bool Walkable(GameObject bot, Vector3 point)
    {
        return (bool)Get(Node(bot, point), "walkable");
    }

    #endregion

    #region Reflection

    private static Type T(string name)
    {
        return Game.GetType(name, true);
    }

    private static MemberInfo Member(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
            if (f != null) return f;
            PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
            if (p != null) return p;
        }
        throw new MissingMemberException(type.Name, name);
    }

    private static object Get(object o, string name)
    {
        MemberInfo m = Member(o.GetType(), name);
        return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
    }

    private static void Set(object o, string name, object value)
    {
        MemberInfo m = Member(o.GetType(), name);
        if (m is FieldInfo f) f.SetValue(o, value);
        else ((PropertyInfo)m).SetValue(o, value);
    }

    private static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, Any).Invoke(o, args);
    }

    #endregion
}
