// Fighting through the game's own classes: the hero aims with the right joystick and fires a gun it
// picked up at a bot; a bot punches the hero; the hero takes a jetpack and a shield. Each test builds
// the few objects it needs as the level would hold them (a ragdoll per fighter with Target,
// GunPosition, a Mark and the Player or Bot body; the joysticks; the pool; the level settings).
// The game's types are internal, so they are reached by name.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Assembly Game = typeof(GameObject).Assembly;
    private static readonly int BodyLayer = LayerMask.NameToLayer("body");
    private static readonly int EnemyLayer = LayerMask.NameToLayer("enemyBody");
    private static readonly int PlayerBulletLayer = LayerMask.NameToLayer("playerBullet");

    [Fact]
    public void HeroTakesGunAndItsBulletLowersBotHealth()
    {
        object settings = Level();
        // the health bars of a tutorial (no statistics): the hero's and one bot's
        GameObject bars = GameObject.CreatePrefab("HealthManager");
        Component hdm = bars.AddComponent(T("Managers.HealthDamageManager"));
        Set(hdm, "tutorial", true);
        IList right = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(T("Managers.HealthUI")));
        right.Add(Activator.CreateInstance(T("Managers.HealthUI")));
        Set(hdm, "rightHealths", right);
        UnityEngine.Object.Instantiate(bars);
        // the layer matrix: a hero's bullets pass through the hero
        Physics2D.IgnoreLayerCollision(PlayerBulletLayer, BodyLayer);

        GameObject hero = Fighter("Person.Player", Vector2.zero, 0f);
        GameObject bot = Fighter("ArtificialIntelligence.Bot", new Vector2(6f, 0f), 0f);
        GameObject gun = Gun(damage: 20f);
        gun.transform.position = hero.transform.position;
        EngineLoop.Frame();
        Assert.True((bool)Get(hero.GetComponent(T("GunPosition")), "hasGun"));

        // the aim joystick pushed right: the gun fires one bullet (fireRate 1 s) at the bot
        Aim(new Vector2(40f, 0f));
        EngineLoop.RunFor(0.6f);

        Assert.Equal(80f, (float)Get(Body(bot), "health"));
    }

    [Fact]
    public void PunchThrowsTheVictim()
    {
        object settings = Level();
        GameObject bot = Fighter("ArtificialIntelligence.Bot", Vector2.zero, 0f, knuckle: true);
        GameObject hero = Fighter("Person.Player", new Vector2(5f, 0f), 0f);
        EngineLoop.Frame();

        // the bot aims its fist at the hero, who then steps into it
        Call(Body(bot), "AimAt", hero.transform.position);
        hero.transform.position = new Vector3(1.6f, 0f, 0f);
        EngineLoop.RunFor(0.25f);

        Rigidbody2D chest = hero.GetComponent<Rigidbody2D>();
        Assert.Equal(100f - 20f, (float)Get(Body(hero), "health"));
        Assert.True(chest.velocity.x > 10f);
        Assert.True(chest.position.x > 3f);
    }

    [Fact]
    public void JetpackLiftsItsWearerForItsTime()
    {
        object settings = Level();
        GameObject hero = Fighter("Person.Player", Vector2.zero, 1f);
        Pickup("Ragdoll.Boosts.Boost", hero.transform.position, boost =>
        {
            ScriptableObject data = ScriptableObject.CreateInstance(T("Ragdoll.Boosts.BoostData"));
            Set(data, "jetWorkTime", 1f);
            Set(boost, "upgradableData", data);
            Set(boost, "type", Enum.Parse(T("Ragdoll.Boosts.BoostType"), "JetPack"));
            Set(boost, "trigger", boost.GetComponent<CircleCollider2D>());
        });
        Rigidbody2D chest = hero.GetComponent<Rigidbody2D>();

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
        object settings = Level();
        GameObject effect = GameObject.CreatePrefab("BasicShieldEffect");
        Pool(effect);
        object effects = Activator.CreateInstance(T("ShieldEffects"));
        Set(settings, "shieldEffects", effects);
        Array list = Array.CreateInstance(T("ShieldEffects+Effect"), 1);
        object entry = Activator.CreateInstance(T("ShieldEffects+Effect"));
        Set(entry, "mainEffect", effect);
        list.SetValue(entry, 0);
        Set(effects, "effects", list);

        GameObject bot = Fighter("ArtificialIntelligence.Bot", Vector2.zero, 0f, knuckle: true);
        GameObject hero = Fighter("Person.Player", new Vector2(5f, 0f), 0f);
        // a simple shield of 50 points that takes 40% of each hit
        Pickup("Shield", hero.transform.position, shield =>
        {
            ScriptableObject data = ScriptableObject.CreateInstance(T("Ragdoll.Boosts.BoostData"));
            object basic = Get(data, "BasicShield");
            Set(basic, "hp", 50f);
            Set(basic, "absorb", 40f);
            Set(basic, "workTime", 10f);
            Set(data, "BasicShield", basic);
            Set(shield, "boostData", data);
        });
        EngineLoop.Frame();

        Call(Body(bot), "AimAt", hero.transform.position);
        hero.transform.position = new Vector3(1.6f, 0f, 0f);
        EngineLoop.RunFor(0.1f);

        // the punch of 20: the shield takes 8, the hero 12
        Assert.Equal(88f, (float)Get(Body(hero), "health"));
        Assert.Equal(42f, (float)Get(Body(hero), "shieldHealth"));
    }

    #region Level

    /// <summary>
    /// The parts of a level that fighting needs: saves, settings, upgrades, the level settings,
    /// sound, the pool with its damage numbers, and the joysticks. Returns the level settings.
    /// </summary>
    private static object Level()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N"))).FullName;
        Physics2D.gravity = new Vector2(0f, -9.81f);

        ScriptableObject player = ScriptableObject.CreateInstance(T("PlayerGlobalSettings"));
        T("PlayerGlobalSettings").GetProperty("Instance", Any).SetValue(null, player);
        Set(player, "ControlsType", 0);
        ScriptableObject upgrades = ScriptableObject.CreateInstance(T("Ragdoll.Upgrades.UpgradesData"));
        T("Ragdoll.Upgrades.UpgradesData").GetProperty("Instance", Any).SetValue(null, upgrades);
        // the bots' upgrades (the level's start sets them from the upgrade settings): none
        Call(upgrades, "CheckWeaponList", true);
        Call(upgrades, "CheckShieldList", true);
        Call(upgrades, "CheckBonusList", true);

        ScriptableObject settings = ScriptableObject.CreateInstance(T("LevelSettings"));
        object layers = Get(settings, "layerMask");
        Set(layers, "bodyLayerMask", (LayerMask)LayerMask.GetMask("body", "enemyBody"));
        Set(layers, "bodyLayer", BodyLayer);
        Set(layers, "enemyBodyLayer", EnemyLayer);
        Set(layers, "playerBulletLayer", PlayerBulletLayer);
        Set(layers, "enemyBulletLayer", LayerMask.NameToLayer("enemyBullet"));
        Set(layers, "walkableLayer", (LayerMask)LayerMask.GetMask("walkable"));
        Set(settings, "layerMask", layers);
        Set(settings, "punchDamage", 20f);
        Set(settings, "punchForce", 15f);
        Set(settings, "knuckleRadius", 0.3f);
        Set(settings, "meleeCooldown", 0.5f);
        Set(settings, "charStopTimer", 1f);
        GameObject numbers = GameObject.CreatePrefab("DamageNumbers");
        numbers.AddComponent(T("HealingNumbers"));
        Set(settings, "damageEffect", numbers);

        // the global controller's settings, without its start-up
        GameObject global = new GameObject("GlobalController");
        global.SetActive(false);
        Component controller = global.AddComponent(T("GlobalController"));
        Set(controller, "gameSettings", settings);
        T("GlobalController").GetField("instance", Any).SetValue(null, controller);

        Component audio = new GameObject("AudioManager").AddComponent(T("AudioManager"));
        Set(Get(audio, "audioFiles"), "gunAudioList", Array.CreateInstance(T("GunAudioFiles"), 0));
        new GameObject("ObjectPooler").AddComponent(T("ObjectPooler"));
        Pool(numbers);

        // the two joysticks and the jump button (InputManager reads them through the controller)
        Component dual = new GameObject("Joysticks").AddComponent(T("DualJoystickTouchContoller"));
        Set(dual, "leftJoystick", Joystick("LeftJoystick"));
        Set(dual, "rightJoystick", Joystick("RightJoystick"));
        Set(dual, "jumpButton", new GameObject("Jump").AddComponent(T("ButtonCon.ButtonController")));
        ((Behaviour)dual).enabled = false;
        return settings;
    }

    private static Component Joystick(string type)
    {
        GameObject background = new GameObject(type, typeof(RectTransform));
        background.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100f, 100f);
        GameObject knob = new GameObject("Knob", typeof(RectTransform));
        knob.transform.SetParent(background.transform);
        Image knobImage = knob.AddComponent<Image>();
        Component joystick = background.AddComponent(T(type));
        Set(joystick, "joystickKnobImage", knobImage);
        return joystick;
    }

    /// <summary>
    /// A finger on the aim joystick at this point from its centre (its size is 100).
    /// </summary>
    private static void Aim(Vector2 point)
    {
        object dual = T("DualJoystickTouchContoller").GetField("Instance", Any).GetValue(null);
        IPointerDownHandler joystick = (IPointerDownHandler)Get(dual, "rightJoystick");
        joystick.OnPointerDown(new PointerEventData(null) { position = point });
    }

    private static void Pool(GameObject prefab)
    {
        object pooler = T("ObjectPooler").GetField("instance", Any).GetValue(null);
        object item = Activator.CreateInstance(T("ObjectPoolItem"));
        Set(item, "pooledObject", prefab);
        Set(item, "pooledAmount", 1);
        Set(item, "willGrow", true);
        ((IList)Get(pooler, "itemsToPool")).Add(item);
    }

    #endregion

    #region Fighters and things

    /// <summary>
    /// A fighter as its prefab holds it: the chest is the root body (a 1×2 box tagged Player on the
    /// body or enemy layer), with two arms, a Mark, Target, GunPosition, PhotonView and, for the
    /// hero, the InputManager; a bot may carry a knuckle on its right arm, 1 unit in front.
    /// </summary>
    private static GameObject Fighter(string type, Vector2 at, float gravity, bool knuckle = false)
    {
        bool hero = type == "Person.Player";
        GameObject root = GameObject.CreatePrefab(hero ? "Hero" : "Bot");
        root.tag = "Player";
        root.layer = hero ? BodyLayer : EnemyLayer;
        Rigidbody2D chest = root.AddComponent<Rigidbody2D>();
        chest.gravityScale = gravity;
        root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        Set(root.AddComponent(T("Ragdoll.Targets.Target")), "type", Enum.Parse(T("Ragdoll.Targets.TargetType"), hero ? "Player" : "Bot"));
        root.AddComponent<PhotonView>();

        GameObject leftArm = Part(root, "LeftArm", Vector2.zero);
        GameObject rightArm = Part(root, "RightArm", new Vector2(1f, 0f));
        Component gunPosition = root.AddComponent(T("GunPosition"));
        Set(gunPosition, "type", Enum.Parse(T("CharacterType"), hero ? "Player" : "Bot"));
        Set(gunPosition, "chest", chest);
        Set(gunPosition, "leftArm", leftArm.GetComponent<DistanceJoint2D>());
        Set(gunPosition, "rightArm", rightArm.GetComponent<DistanceJoint2D>());
        Set(gunPosition, "shootingArm", rightArm.GetComponent<Rigidbody2D>());
        if (hero)
        {
            Set(gunPosition, "inputManager", root.AddComponent(T("Managers.InputManager")));
        }

        GameObject mark = Part(root, "Mark", Vector2.zero);
        mark.AddComponent<SpriteRenderer>();
        Set(mark.AddComponent(T("Mark")), "target", root.transform);

        if (knuckle)
        {
            GameObject fist = GameObject.CreatePrefab("Knuckle");
            fist.transform.SetParent(rightArm.transform, false);
            CircleCollider2D fistCollider = fist.AddComponent<CircleCollider2D>();
            fistCollider.radius = 0.3f;
            Set(fist.AddComponent(T("Knuckle")), "punchCollider", fistCollider);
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
        Set(body, "jetForce", 20f);

        return UnityEngine.Object.Instantiate(root, at, Quaternion.identity);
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
    private static GameObject Gun(float damage)
    {
        ScriptableObject impact = ScriptableObject.CreateInstance(T("ImpactEffectsList"));
        Set(impact, "damage", damage);
        Set(impact, "playAudio", false);
        GameObject bullet = GameObject.CreatePrefab("Bullet");
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.AddComponent<CircleCollider2D>().radius = 0.2f;
        Component effects = bullet.AddComponent(T("CollisionEffectsController"));
        Set(effects, "effectsList", impact);
        object pooler = T("ObjectPooler").GetField("instance", Any).GetValue(null);
        object item = Activator.CreateInstance(T("BulletsPoolItem"));
        Set(item, "pooledBullet", effects);
        Set(item, "pooledAmount", 2);
        Set(item, "willGrow", true);
        ((IList)Get(pooler, "BulletsToPool")).Add(item);

        ScriptableObject asset = ScriptableObject.CreateInstance(T("GunObject"));
        Set(asset, "weaponType", Enum.Parse(T("WeaponType"), "Pistol"));
        Set(asset, "fireRate", 1f);
        Set(asset, "burstAmount", 1);
        Set(asset, "bulletSpeed", 20f);
        Set(asset, "bullet", effects);

        GameObject gun = GameObject.CreatePrefab("Pistol");
        gun.AddComponent<Rigidbody2D>();
        gun.AddComponent<SpriteRenderer>();
        gun.AddComponent<BoxCollider2D>().isTrigger = true;
        gun.AddComponent<SpringJoint2D>().enabled = false;
        Component controller = gun.AddComponent(T("GunController"));
        Set(controller, "asset", asset);
        Set(controller, "disableAfterSpawn", false);
        return (GameObject)UnityEngine.Object.Instantiate(gun);
    }

    /// <summary>
    /// A pickup of that type lying at a point: a trigger circle, set up by the caller.
    /// </summary>
    private static Component Pickup(string type, Vector3 at, Action<Component> setUp)
    {
        GameObject pickup = GameObject.CreatePrefab(type);
        pickup.AddComponent<CircleCollider2D>().isTrigger = true;
        Component component = pickup.AddComponent(T(type));
        setUp(component);
        return ((GameObject)UnityEngine.Object.Instantiate(pickup, at, Quaternion.identity)).GetComponent(T(type));
    }

    private static Component Body(GameObject fighter)
    {
        return fighter.GetComponent(T("Ragdoll.HealthSystem.Health"));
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
