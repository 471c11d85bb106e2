/*
 * The level scenes and the prefabs their jobs instantiate. A level's layout (floor, walls,
 * platforms, spawn points, what lies or stands in it) is a file Assets/Levels/<name>.json; the
 * scene around it is the same for every level: camera, the HUD (countdown, round timer, health
 * bars, settings), the joysticks and buttons of the four control schemes, the game over screen,
 * the fader, the game's managers (MultiplayerManager and ResultsHandler, BotCustomizer,
 * HealthDamageManager, InputSelector, ObjectPooler, the gun spawner, the bots' database and path
 * grid) and the menu parts the game over screen uses.
 *
 * The prefabs are built once when the game starts (so that asset files can name them) and
 * registered under their names: the heroes by HeroType name, the bots, each gun (its data in
 * Assets/GunObject/<gun>.json) and bullet (Assets/ImpactEffectsList/<bullet>.json), pickups,
 * traps and pooled effects; the values of their components are in Assets/<Type>.json. Art is
 * blank. The physics stand-in has no collision response, so in a level nothing would hold a
 * body up on the floor: levels have no gravity, and bodies keep the height they reach (drag
 * slows them).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArtificialIntelligence;
using ArtificialIntelligence.Commands;
using ButtonCon;
using Managers;
using Person;
using Person.Helpers;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Settings;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using Object = UnityEngine.Object;

public static partial class GameStart
{
    #region Level data

    /// <summary>
    /// A level as the editor laid it out: its theme, the arena (floor top at y 0, centred on x 0),
    /// platforms, the spawn points and what lies or stands in it.
    /// </summary>
    [Serializable]
    private class LevelLayout
    {
        public LevelSetting setting;
        public Vector2 size = new Vector2(40f, 20f);
        public Box[] platforms = new Box[0];
        public Vector2 hero = new Vector2(-10f, 1f);
        public Vector2[] bots = { new Vector2(10f, 1f), new Vector2(5f, 1f), new Vector2(15f, 1f) };
        public Vector2 guns = new Vector2(0f, 0.5f);
        public float gunsWidth = 20f;
        public Thing[] things = new Thing[0];
    }

    [Serializable]
    private class Box
    {
        public Vector2 at;
        public Vector2 size;
    }

    /// <summary>
    /// A prefab placed in the level.
    /// </summary>
    [Serializable]
    private class Thing
    {
        public string prefab;
        public Vector2 at;
    }

    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private static readonly Dictionary<HeroType, Bot> bots = new Dictionary<HeroType, Bot>();

    #endregion

    #region Level

    static partial void Level(string name)
    {
        string file = System.IO.Path.Combine(Application.dataPath, "Levels", name + ".json");
        if (!System.IO.File.Exists(file))
        {
            return;
        }
        LevelLayout layout = JsonUtility.FromJson<LevelLayout>(System.IO.File.ReadAllText(file));

        LevelPhysics();
        Add("Level", null, typeof(LevelSettingInfo)).GetComponent<LevelSettingInfo>().levelSetting = layout.setting;
        Arena(layout);
        Values(Add("ObjectPooler", null, typeof(ObjectPooler)).GetComponent<ObjectPooler>());

        Transform[] spawns = layout.bots.Select((at, i) => Point("BotSpawn" + (i + 1), at)).ToArray();
        InputSelector selector = Controls();
        GameSettingsMenu settingsMenu = Settings();
        GameObject blocker = Add("InputBlocker", null, typeof(Canvas));
        Hud(out Text counter, out GameObject clock, out Text timer, out HealthUI left, out List<HealthUI> right, settingsMenu);

        GameObject game = Add("Game", null, typeof(PhotonView), typeof(MultiplayerManager), typeof(ResultsHandler));
        MultiplayerManager mm = game.GetComponent<MultiplayerManager>();
        mm.left = Point("HeroSpawn", layout.hero);
        mm.right = spawns[0];
        mm.inputBlocker = blocker;
        mm.counter = counter;
        mm.clock = clock;
        mm.ping = Add("Ping", null);
        GameOver(game.GetComponent<ResultsHandler>(), timer);

        BotCustomizer customizer = Add("BotCustomizer", null, typeof(BotCustomizer)).GetComponent<BotCustomizer>();
        Set(customizer, "points", spawns);
        Set(customizer, "allBots", bots.Select(b => new BotStruct { heroType = b.Key, botPrefab = b.Value }).ToList());

        HealthDamageManager hdm = Values(Add("HealthDamageManager", null, typeof(PhotonView), typeof(HealthDamageManager)).GetComponent<HealthDamageManager>());
        hdm.leftHealth = left;
        hdm.rightHealths = right;

        GunSpawner spawner = Values(Add("GunSpawner", null, typeof(PhotonView), typeof(GunSpawner)).GetComponent<GunSpawner>());
        spawner.transform.position = layout.guns;
        spawner.boundingBox = new Vector2(layout.gunsWidth, 1f);
        Add("BotDatabase", null, typeof(ArtificialIntelligence.BotDatabase.Database));
        GameObject grid = Add("A*", null, typeof(ArtificialIntelligence.Path.Grid), typeof(ArtificialIntelligence.Path.PathRequestManager));
        grid.transform.position = new Vector2(0f, layout.size.y / 2f);
        Set(grid.GetComponent<ArtificialIntelligence.Path.Grid>(), "unwalkableMask", (LayerMask)LayerMask.GetMask("Default"));
        Set(grid.GetComponent<ArtificialIntelligence.Path.Grid>(), "gridWorldSize", layout.size);

        foreach (Thing thing in layout.things)
        {
            Object.Instantiate(prefabs[thing.prefab], thing.at, Quaternion.identity);
        }
    }

    /// <summary>
    /// The project's 2D physics settings for a match: no gravity (see the header) and the layer
    /// matrix: a fighter's parts don't touch each other, its bullets pass through its own body and
    /// bullets pass through bullets.
    /// </summary>
    internal static void LevelPhysics()
    {
        Physics2D.gravity = Vector2.zero;
        string[] bodies = { "body", "enemyBody", "secondBody", "secondEnemyBody" };
        string[] bullets = { "playerBullet", "enemyBullet", "secondPlayerBullet", "secondEnemyBullet", "turretBullet" };
        for (int i = 0; i < bodies.Length; i++)
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(bodies[i]), LayerMask.NameToLayer(bodies[i]));
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(bullets[i]), LayerMask.NameToLayer(bodies[i]));
        }
        foreach (string a in bullets)
        {
            foreach (string b in bullets)
            {
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(a), LayerMask.NameToLayer(b));
            }
        }
    }

    /// <summary>
    /// The camera, the floor (walkable), the side walls (the grid's unwalkable layer), the
    /// platforms and the level's bounds (for Rick's teleport points).
    /// </summary>
    private static void Arena(LevelLayout layout)
    {
        GameObject cam = Add("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, layout.size.y / 2f, -10f);
        cam.GetComponent<Camera>().orthographicSize = layout.size.y / 2f;

        float w = layout.size.x;
        float h = layout.size.y;
        Wall("Floor", new Vector2(0f, -0.5f), new Vector2(w, 1f)).layer = LayerMask.NameToLayer("walkable");
        Wall("LeftWall", new Vector2(-w / 2f - 0.5f, h / 2f), new Vector2(1f, h));
        Wall("RightWall", new Vector2(w / 2f + 0.5f, h / 2f), new Vector2(1f, h));
        foreach (Box box in layout.platforms)
        {
            Wall("Platform", box.at, box.size);
        }

        GameObject bounds = Add("LevelBounds", null, typeof(PolygonCollider2D));
        bounds.tag = "levelBounds";
        PolygonCollider2D polygon = bounds.GetComponent<PolygonCollider2D>();
        polygon.points = new[] { new Vector2(-w / 2f, 0f), new Vector2(w / 2f, 0f), new Vector2(w / 2f, h), new Vector2(-w / 2f, h) };
        polygon.enabled = false;
    }

    private static GameObject Wall(string name, Vector2 at, Vector2 size)
    {
        GameObject wall = Add(name, null, typeof(BoxCollider2D));
        wall.transform.position = at;
        wall.GetComponent<BoxCollider2D>().size = size;
        return wall;
    }

    private static Transform Point(string name, Vector2 at)
    {
        Transform point = Add(name, null).transform;
        point.position = at;
        return point;
    }

    #endregion

    #region Level UI

    /// <summary>
    /// The controls of the four schemes (InputSelector shows one set): the move and aim joysticks
    /// and the jump button of the two-joystick schemes, the move-and-shoot button, and the jump
    /// and fire buttons of the joystick-and-buttons scheme.
    /// </summary>
    private static InputSelector Controls()
    {
        Transform canvas = Add("Input", null, typeof(Canvas)).transform;
        LeftJoystick leftJoystick = Joystick<LeftJoystick>("LeftJoystick", canvas, new Vector2(-300f, -150f));
        RightJoystick rightJoystick = Joystick<RightJoystick>("RightJoystick", canvas, new Vector2(300f, -150f));

        DualJoystickTouchContoller dual = Add("Joysticks", canvas, typeof(DualJoystickTouchContoller)).GetComponent<DualJoystickTouchContoller>();
        dual.leftJoystick = leftJoystick;
        dual.rightJoystick = rightJoystick;
        dual.jumpButton = HoldButton("Jump", canvas);
        LeftJoystickTouchContoller leftCon = Add("LeftTouch", canvas, typeof(LeftJoystickTouchContoller)).GetComponent<LeftJoystickTouchContoller>();
        leftCon.leftJoystickBackgroundImage = leftJoystick.GetComponent<Image>();
        RightJoystickTouchContoller rightCon = Add("RightTouch", canvas, typeof(RightJoystickTouchContoller)).GetComponent<RightJoystickTouchContoller>();
        rightCon.leftJoystickBackgroundImage = rightJoystick.GetComponent<Image>();

        Transform side = Add("SideButtons", canvas).transform;
        InputSelector selector = Values(Add("InputSelector", null, typeof(InputSelector)).GetComponent<InputSelector>());
        selector.dualController = dual;
        selector.leftJoyCon = leftCon;
        selector.rightCon = rightCon;
        selector.leftJoystick = leftJoystick;
        selector.rightJoystick = rightJoystick;
        selector.leftRect = (RectTransform)leftJoystick.transform;
        selector.rightRect = (RectTransform)rightJoystick.transform;
        selector.leftJoyObj = leftJoystick.gameObject;
        selector.rightJoyObj = rightJoystick.gameObject;
        selector.jumpButton = dual.jumpButton.gameObject;
        selector.rightSideButton = HoldButton("MoveAndShootJump", canvas);
        selector.rightSideButObj = selector.rightSideButton.gameObject;
        selector.sideButtons = side.gameObject;
        selector.sideJump = HoldButton("SideJump", side);
        selector.sideFire = HoldButton("SideFire", side);
        selector.sideButImages = new[] { selector.sideJump.GetComponent<Image>(), selector.sideFire.GetComponent<Image>() };
        selector.images = new InputImages { fireImage = selector.sideFire.GetComponent<Image>() };
        return selector;
    }

    /// <summary>
    /// A joystick: its background image (100 across) carries the joystick, its knob image is the
    /// first child.
    /// </summary>
    private static T Joystick<T>(string name, Transform parent, Vector2 at) where T : LeftJoystick
    {
        GameObject background = Add(name, parent, typeof(Image));
        ((RectTransform)background.transform).sizeDelta = new Vector2(100f, 100f);
        background.transform.localPosition = at;
        Image knob = Add("Knob", background.transform, typeof(Image)).GetComponent<Image>();
        T joystick = background.AddComponent<T>();
        joystick.joystickKnobImage = knob;
        return joystick;
    }

    /// <summary>
    /// A button held down by a finger (ButtonController through its event trigger).
    /// </summary>
    internal static ButtonController HoldButton(string name, Transform parent)
    {
        GameObject go = Add(name, parent, typeof(Image), typeof(EventTrigger), typeof(ButtonController));
        ButtonController button = go.GetComponent<ButtonController>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        Trigger(trigger, EventTriggerType.PointerDown, button.DownState);
        Trigger(trigger, EventTriggerType.PointerUp, button.UpState);
        return button;
    }

    private static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// The top of the screen: the countdown and its clock, the round timer, the hero's health bar
    /// on the left and up to three bots' on the right, and the settings button.
    /// </summary>
    private static void Hud(out Text counter, out GameObject clock, out Text timer, out HealthUI left, out List<HealthUI> right, GameSettingsMenu settingsMenu)
    {
        Transform canvas = Add("HUD", null, typeof(Canvas)).transform;
        counter = Label("Counter", canvas);
        clock = Add("Clock", canvas, typeof(Image));
        timer = Label("Timer", canvas);
        left = HealthBar("LeftHealth", canvas);
        right = new List<HealthUI> { HealthBar("RightHealth1", canvas), HealthBar("RightHealth2", canvas), HealthBar("RightHealth3", canvas) };
        Tap("Settings", canvas, () => settingsMenu.blocker.SetActive(true), () => settingsMenu.settingsBanner.SetActive(true),
            settingsMenu.settingsBanner.GetComponent<GameSettings>().DrawMenu);
    }

    /// <summary>
    /// A health bar: its fill over its background, the fighter's icon, two round-win marks and the
    /// health in figures.
    /// </summary>
    private static HealthUI HealthBar(string name, Transform parent)
    {
        Transform bar = Add(name, parent).transform;
        Image icon = Picture("Icon", bar);
        icon.enabled = false;
        Image fill = Picture("Fill", bar);
        fill.enabled = false;
        Image win1 = Picture("Win1", bar);
        win1.enabled = false;
        Image win2 = Picture("Win2", bar);
        win2.enabled = false;
        Text hp = Label("HP", bar);
        return new HealthUI
        {
            fillGBImage = Picture("Background", bar),
            fillImage = fill,
            healthIcon = icon,
            win1Icon = win1,
            win2Icon = win2,
            hp = hp,
            hpS = hp.gameObject.AddComponent<SLayout>()
        };
    }

    /// <summary>
    /// The in-match settings: the menu's settings banner (music, sound and vibration toggles, the
    /// four control schemes, the privacy statement and flee) over its blocker, on its own canvas.
    /// </summary>
    private static GameSettingsMenu Settings()
    {
        return Panels(Add("Settings", null, typeof(Canvas)).transform);
    }

    /// <summary>
    /// The end of a round and of the match: the slide between rounds, the game over screen (coins
    /// won, the chest, claim, claim twice for a video, next level, menu) and the menu parts it
    /// uses (coins, energy, rank, achievements), and the fader.
    /// </summary>
    private static void GameOver(ResultsHandler results, Text timer)
    {
        Set(results, "timerText", timer);
        results.gameCam = Camera.main;
        results.settingsCanvas = GameObject.Find("Settings").GetComponent<Canvas>();
        results.gameSettings = results.settingsCanvas.gameObject;
        results.inputCanvas = GameObject.Find("Input").GetComponent<Canvas>();
        results.HUDCanvas = GameObject.Find("HUD").GetComponent<Canvas>();
        results.endGameCamera = Add("EndGameCamera", null, typeof(Camera)).GetComponent<Camera>();

        GameObject slide = Add("Slide", null, typeof(Canvas), typeof(SlidePanelMiddle), typeof(ClipEvents));
        ClipEvents clip = slide.GetComponent<ClipEvents>();
        clip.events = new[] { "ResetTimeScale", "Middle", "End" };
        clip.times = new[] { 0f, 0.5f, 1f };
        slide.SetActive(false);
        results.slidePanel = slide;

        Transform canvas = Add("GameOver", null, typeof(Canvas)).transform;
        results.gameOverCanvas = canvas.GetComponent<Canvas>();
        results.pointsNum = Label("Points", canvas);
        results.underCoinsPoints = Label("UnderCoins", canvas);
        results.mpStatusText = Label("Status", canvas);
        results.screenshotThumb = Picture("Screenshot", canvas);
        results.coins = Add("Coins", canvas);
        results.rightPanelСoinsText = Label("Won", results.coins.transform);
        CoinsHandler coins = Add("CoinsHandler", canvas, typeof(CoinsHandler)).GetComponent<CoinsHandler>();
        coins.coinsText = Label("Coins", coins.transform);
        results.coinsHandle = coins;
        results.chest = Add("Chest", canvas);
        results.sideButtons = Add("SideButtons", canvas);
        Add("Energy", canvas, typeof(EnergyHandler)).GetComponent<EnergyHandler>().currentEnergy = new[] { Label("EnergyText", canvas) };
        Add("EnergyShop", canvas, typeof(BuyCoinsEnergy));
        RankBadge rank = Add("RankBadge", canvas, typeof(RankBadge)).GetComponent<RankBadge>();
        rank.badge = Picture("Badge", rank.transform);
        rank.r25_21 = Stars("Ranks25To21", rank.transform);
        rank.r20_16 = Stars("Ranks20To16", rank.transform);
        rank.r15_11 = Stars("Ranks15To11", rank.transform);
        rank.r10_6 = Stars("Ranks10To6", rank.transform);
        rank.r5_1 = Stars("Ranks5To1", rank.transform);
        Add("Achievements", canvas, typeof(AchievementList));

        GameObject banner = Add("ChestBanner", canvas, typeof(SLayout));
        results.chestBanner = banner.GetComponent<SLayout>();
        results.chestOpenButton = Tap("OpenChest", banner.transform, results.ChestOpen);
        results.chestBanChest = Add("ChestShine", banner.transform, typeof(Animator), typeof(ParticleSystem), typeof(GameOverSWCallBack));
        ParticleSystem.MainModule shine = results.chestBanChest.GetComponent<ParticleSystem>().main;
        shine.loop = false;
        shine.duration = 1f;
        shine.stopAction = ParticleSystemStopAction.Callback;
        GameObject buttons = Add("Buttons", banner.transform);
        results.buttons = buttons;
        results.claimButton = Tap("Claim", buttons.transform, results.Claim);
        results.claim2Button = Tap("ClaimTwice", buttons.transform, results.Claim2);
        results.nextButton = Tap("Next", canvas, results.Next);
        results.mainBut = Tap("Menu", canvas, results.ExitGame);
        Tap("Share", results.sideButtons.transform, results.Share);
        banner.SetActive(false);
        results.Packs = prefabs["Packs"];

        Transform transitions = Add("Transitions", null, typeof(Canvas)).transform;
        Fader(transitions);
        results.fader = transitions.GetComponentInChildren<FaderToLevel>();
    }

    /// <summary>
    /// The five stars of a group of ranks on the rank badge.
    /// </summary>
    private static RankImageData Stars(string name, Transform badge)
    {
        GameObject holder = Add(name, badge);
        return new RankImageData { holder = holder, images = Enumerable.Range(1, 5).Select(i => Picture("Star" + i, holder.transform)).ToArray() };
    }

    internal static Image Picture(string name, Transform parent)
    {
        return Add(name, parent, typeof(Image)).GetComponent<Image>();
    }

    /// <summary>
    /// An animation clip's events: while the object is active, its methods named in events are
    /// called at their times (seconds after it became active), as the clip would.
    /// </summary>
    private sealed class ClipEvents : MonoBehaviour
    {
        internal string[] events;
        internal float[] times;

        private void OnEnable()
        {
            StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            float time = 0f;
            for (int i = 0; i < events.Length; i++)
            {
                yield return new WaitForSeconds(times[i] - time);
                time = times[i];
                gameObject.SendMessage(events[i], null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    #endregion

    #region Prefabs

    /// <summary>
    /// Builds every prefab once (they outlive scene loads) and registers it under its name.
    /// </summary>
    static partial void Prefabs()
    {
        prefabs.Clear();
        bots.Clear();
        foreach (string effect in new[] { "DamageNumbers", "HealNumbers" })
        {
            Register(Numbers(effect));
        }
        foreach (string effect in new[] { "PunchEffect", "BodyImpact", "WallImpact", "Explosion", "Shell" })
        {
            Register(Effect(effect));
        }

        GameObject packs = Part("Packs", null, Vector2.zero, typeof(Canvas), typeof(PackTransition));
        Register(packs);

        foreach (string bullet in new[] { "PistolBullet", "MachineGunBullet", "ShotGunBullet", "SawBullet", "AcidBullet", "FlareBullet", "DragonBullet" })
        {
            Register(Bullet(bullet));
        }
        Register(LaserBullet("LaserBullet"));
        Register(Grenade("Grenade"));
        Register(Crab("Crab"));
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)))
        {
            if (weapon != WeaponType.None)
            {
                Register(Gun(weapon.ToString()));
            }
        }

        foreach (HeroType hero in Enum.GetValues(typeof(HeroType)))
        {
            Register(Fighter(hero, false));
            bots[hero] = Fighter(hero, true).GetComponent<Bot>();
        }
    }

    private static GameObject Register(GameObject prefab)
    {
        prefabs[prefab.name] = prefab;
        Resources.Register(prefab.name, prefab);
        return prefab;
    }

    /// <summary>
    /// A part of a prefab (a template that never runs), with its components, on its parent's layer.
    /// </summary>
    internal static GameObject Part(string name, GameObject parent, Vector2 at, params Type[] components)
    {
        GameObject part = GameObject.CreatePrefab(name);
        if (parent != null)
        {
            part.transform.SetParent(parent.transform, false);
            part.layer = parent.layer;
        }
        part.transform.localPosition = at;
        foreach (Type type in components)
        {
            part.AddComponent(type);
        }
        return part;
    }

    /// <summary>
    /// The asset of that type and name (Assets/&lt;Type&gt;/&lt;name&gt;.json), as a field naming it.
    /// </summary>
    internal static T Asset<T>(string name) where T : ScriptableObject
    {
        return JsonUtility.FromJson<AssetField<T>>("{\"asset\":\"" + name + "\"}").asset;
    }

    private class AssetField<T> where T : ScriptableObject
    {
        public T asset;
    }

    /// <summary>
    /// The values the editor kept for this component of this prefab (Assets/&lt;Type&gt;/&lt;prefab&gt;.json).
    /// </summary>
    private static T Values<T>(T component, string prefab) where T : Component
    {
        JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.dataPath, typeof(T).Name, prefab + ".json")), component);
        return component;
    }

    #endregion

    #region Fighters

    /// <summary>
    /// A hero (named after its HeroType) or a bot: a ragdoll reduced to its chest, the root body
    /// (a 1×2 box tagged Player on the body or enemy layer) with Target, PhotonView, GunPosition,
    /// MeleeCon and the Player or Bot body; two arms with shoulder joints and fists (a Knuckle on
    /// each, shown while punching); a Mark above the head; the hero's InputManager; the bot's
    /// MainCommander, BotTargeting and BotSight; the hero's special, if it has one.
    /// </summary>
    internal static GameObject Fighter(HeroType hero, bool isBot)
    {
        GameObject root = Part(isBot ? hero + " Bot" : hero.ToString(), null, Vector2.zero,
            typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Target), typeof(PhotonView));
        root.tag = "Player";
        root.layer = LayerMask.NameToLayer(isBot ? "enemyBody" : "body");
        Rigidbody2D chest = root.GetComponent<Rigidbody2D>();
        chest.drag = 5f;
        root.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        root.GetComponent<Target>().type = isBot ? TargetType.Bot : TargetType.Player;

        MeleeHand leftHand = Arm("Left", root, -1f);
        MeleeHand rightHand = Arm("Right", root, 1f);
        GameObject mark = Part("Mark", root, Vector2.zero, typeof(SpriteRenderer), typeof(Mark));
        mark.GetComponent<Mark>().target = root.transform;
        GameObject head = Part("Head", root, new Vector2(0f, 1.3f), typeof(CircleCollider2D));
        head.tag = "head";
        head.GetComponent<CircleCollider2D>().radius = 0.3f;
        GameObject center = Part("DeathEffect", root, Vector2.zero);

        GunPosition gunPosition = root.AddComponent<GunPosition>();
        gunPosition.type = isBot ? CharacterType.Bot : CharacterType.Player;
        gunPosition.chest = chest;
        gunPosition.leftArm = leftHand.shoulder.GetComponent<DistanceJoint2D>();
        gunPosition.rightArm = rightHand.shoulder.GetComponent<DistanceJoint2D>();
        gunPosition.shootingArm = rightHand.shoulder.GetComponent<Rigidbody2D>();
        gunPosition.oneHandDefaultPos = new Vector2(1f, 0f);
        gunPosition.gunDefaultPosition = new Vector2(1f, 0f);
        gunPosition.joystickMod = Vector2.one;
        MeleeCon melee = root.AddComponent<MeleeCon>();
        melee.leftHand = leftHand;
        melee.rightHand = rightHand;
        if (!isBot)
        {
            gunPosition.inputManager = root.AddComponent<InputManager>();
        }

        SpecialType special;
        if (Enum.TryParse(hero.ToString(), out special))
        {
            root.AddComponent<SpecialsCon>().specialType = special;
        }

        Fighter body = isBot ? (Fighter)root.AddComponent<Bot>() : root.AddComponent<Player>();
        body.deathEffect = center;
        body.iBalance = new Balance { chestRb = chest };
        body.iAnimation = new ArmsAnimation { elbowJoints = new[] { leftHand.elbow, rightHand.elbow } };
        body.legs = new LegsAnimation
        {
            rightLeg = new Leg { rb = chest, knee = root.transform },
            leftLeg = new Leg { rb = chest, knee = root.transform }
        };
        if (isBot)
        {
            Set(root.AddComponent<MainCommander>(), "bot", body);
            root.AddComponent<BotTargeting>();
            root.AddComponent<BotSight>();
        }
        return root;
    }

    /// <summary>
    /// An arm beside the chest (side -1 left, 1 right): the shoulder joint and the joint that
    /// holds a gun, and the fist a little further out, with its elbow joint and Knuckle.
    /// </summary>
    private static MeleeHand Arm(string side, GameObject root, float x)
    {
        GameObject arm = Part(side + "Arm", root, new Vector2(x * 0.5f, 0.5f),
            typeof(Rigidbody2D), typeof(DistanceJoint2D), typeof(HingeJoint2D));
        arm.GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject fist = Part(side + "Fist", arm, new Vector2(x * 0.6f, 0f),
            typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(CircleCollider2D), typeof(Knuckle));
        fist.GetComponent<Rigidbody2D>().isKinematic = true;
        fist.GetComponent<CircleCollider2D>().radius = 0.3f;
        Knuckle knuckle = fist.GetComponent<Knuckle>();
        knuckle.punchCollider = fist.GetComponent<CircleCollider2D>();
        return new MeleeHand
        {
            shoulder = arm.GetComponent<HingeJoint2D>(),
            elbow = fist.GetComponent<HingeJoint2D>(),
            knuckle = fist.GetComponent<Rigidbody2D>(),
            punchCon = knuckle
        };
    }

    #endregion

    #region Guns

    /// <summary>
    /// A gun lying in the level, named after its WeaponType, with its data
    /// (Assets/GunObject/&lt;name&gt;.json): a body that falls (here: stays) where it spawns, a
    /// trigger to be taken by a body touching it, the joint that holds it in the hands (a distance
    /// joint for the two-handed ones, tagged twoHandGun), its shoot point, the aim line and the
    /// effect that shows it is not taken yet.
    /// </summary>
    internal static GameObject Gun(string name)
    {
        GunObject data = Asset<GunObject>(name);
        bool twoHands = data.weaponType == WeaponType.MachineGun || data.weaponType == WeaponType.ShotGun
            || data.weaponType == WeaponType.LaserGun || data.weaponType == WeaponType.GrenadeLauncher;
        GameObject gun = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D),
            twoHands ? typeof(DistanceJoint2D) : typeof(SpringJoint2D), typeof(LineRenderer), typeof(PhotonView));
        gun.layer = LayerMask.NameToLayer("Gun");
        if (twoHands)
        {
            gun.tag = "twoHandGun";
        }
        gun.GetComponent<Rigidbody2D>().drag = 3f;
        BoxCollider2D trigger = gun.GetComponent<BoxCollider2D>();
        trigger.size = new Vector2(1.2f, 0.5f);
        trigger.isTrigger = true;
        gun.GetComponent<Joint2D>().enabled = false;

        GunController controller = gun.AddComponent<GunController>();
        controller.asset = data;
        controller.shootPoint = Part("ShootPoint", gun, new Vector2(0.8f, 0f)).transform;
        controller.shellPosition = Part("ShellPosition", gun, Vector2.zero).transform;
        controller.notTakenEffect = Part("NotTaken", gun, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return gun;
    }

    /// <summary>
    /// A bullet: a small body without gravity that its gun sets flying, its damage and effects
    /// (Assets/ImpactEffectsList/&lt;name&gt;.json), switched off at its first hit or after its life
    /// time; a homing one (DragonGunBullet) turns to the target.
    /// </summary>
    internal static GameObject Bullet(string name)
    {
        GameObject bullet = Projectile(name, typeof(CollisionEffectsController));
        BulletDestroy destroy = bullet.AddComponent<BulletDestroy>();
        destroy.type = BulletDestroy.disableType.lifeTimeAndCollision;
        destroy.lifeTime = 3f;
        if (name == "DragonBullet")
        {
            DragonGunBullet homing = bullet.AddComponent<DragonGunBullet>();
            homing.force = 30f;
            homing.distance = 10f;
        }
        return bullet;
    }

    private static GameObject Projectile(string name, Type controller)
    {
        GameObject bullet = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(PhotonView));
        bullet.GetComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.GetComponent<CircleCollider2D>().radius = 0.2f;
        CollisionEffectsController effects = (CollisionEffectsController)bullet.AddComponent(controller);
        effects.effectsList = Asset<ImpactEffectsList>(name);
        return bullet;
    }

    /// <summary>
    /// The laser's shot: a line drawn along the aim at once, pushing and hurting what its edge
    /// touches.
    /// </summary>
    private static GameObject LaserBullet(string name)
    {
        GameObject bullet = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(EdgeCollider2D), typeof(LineRenderer), typeof(SpriteRenderer), typeof(PhotonView));
        bullet.GetComponent<Rigidbody2D>().isKinematic = true;
        bullet.GetComponent<Rigidbody2D>().useFullKinematicContacts = true;
        bullet.GetComponent<EdgeCollider2D>().points = new[] { Vector2.zero, Vector2.right };
        Values(bullet.AddComponent<LineDrawer>(), name);
        bullet.AddComponent<CollisionEffectsController>().effectsList = Asset<ImpactEffectsList>(name);
        return bullet;
    }

    /// <summary>
    /// A grenade: it explodes when it touches a body or when its fuse ends, hurting every body in
    /// its blast circle.
    /// </summary>
    private static GameObject Grenade(string name)
    {
        GameObject grenade = Projectile(name, typeof(ExplosionCon));
        ExplosionCon explosion = Values(grenade.GetComponent<ExplosionCon>(), name);
        explosion.explosionCol = Part("Blast", grenade, Vector2.zero, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        explosion.explosionCol.radius = 3f;
        explosion.explosionCol.isTrigger = true;
        return grenade;
    }

    /// <summary>
    /// The crab: it runs along the ground toward the target and explodes by it.
    /// </summary>
    private static GameObject Crab(string name)
    {
        GameObject crab = Grenade(name);
        crab.AddComponent<TrailRenderer>();
        ProjectileRotation rotation = crab.AddComponent<ProjectileRotation>();
        rotation.rb = crab.GetComponent<Rigidbody2D>();
        CrabController controller = Values(crab.AddComponent<CrabController>(), name);
        controller.rb = crab.GetComponent<Rigidbody2D>();
        controller.trigger = crab.GetComponent<CircleCollider2D>();
        controller.endAnim = Part("EndAnimation", crab, Vector2.zero, typeof(Animator)).GetComponent<Animator>();
        controller.moveAnim = Part("MoveAnimation", crab, Vector2.zero, typeof(Animator)).GetComponent<Animator>();
        return crab;
    }

    #endregion

    #region Effects

    /// <summary>
    /// A pooled effect: a particle system that plays once and switches its object off.
    /// </summary>
    internal static GameObject Effect(string name)
    {
        GameObject effect = Part(name, null, Vector2.zero, typeof(ParticleSystem));
        ParticleSystem.MainModule main = effect.GetComponent<ParticleSystem>().main;
        main.loop = false;
        main.duration = 1f;
        main.stopAction = ParticleSystemStopAction.Disable;
        return effect;
    }

    /// <summary>
    /// Floating damage or healing figures: two digits, each a particle system.
    /// </summary>
    private static GameObject Numbers(string name)
    {
        GameObject numbers = Effect(name);
        HealingNumbers figures = numbers.AddComponent<HealingNumbers>();
        figures.left = Part("Tens", numbers, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        figures.right = Part("Ones", numbers, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return numbers;
    }

    #endregion
}
