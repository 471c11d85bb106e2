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
using System.Reflection;
using ArtificialIntelligence;
using ArtificialIntelligence.Commands;
using ButtonCon;
using Cinemachine;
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
        public Vector2 guns = new Vector2(0f, 0.2f);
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
        GameOver(Values(game.GetComponent<ResultsHandler>()), timer);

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

        Offers();
        foreach (Thing thing in layout.things)
        {
            Object.Instantiate(prefabs[thing.prefab], thing.at, Quaternion.identity);
        }
    }

    /// <summary>
    /// The project's 2D physics settings for a match: no gravity (see the header) and the layer
    /// matrix: a fighter's parts don't touch each other, its bullets pass through its own body,
    /// bullets pass through bullets and shields through the level.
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
        foreach (string level in new[] { "Default", "walkable", "Ignore Raycast" })
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("shield"), LayerMask.NameToLayer(level));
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
        // the virtual camera over the arena: its lens and its framing's size limits by the screen's
        // shape (Assets/CameraSizeChanger.json, Assets/CameraSize.json)
        GameObject follow = Add("Follow Camera", null, typeof(CinemachineVirtualCamera), typeof(CinemachineFramingTransposer), typeof(CameraSizeChanger), typeof(CameraSize));
        Values(follow.GetComponent<CameraSizeChanger>());
        CameraSize size = Values(follow.GetComponent<CameraSize>());
        size.cam = follow.GetComponent<CinemachineVirtualCamera>();
        size.levelWidth = layout.size.x;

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

        // the joysticks' size by the screen's width: the scaler runs in the editor (ExecuteInEditMode),
        // so the scene holds the sizes its Scale gives for the screen (Assets/JoystickScaler.json)
        JoystickScaler scaler = Values(canvas.gameObject.AddComponent<JoystickScaler>());
        scaler.bigRects = new[] { (RectTransform)leftJoystick.transform, (RectTransform)rightJoystick.transform };
        scaler.handles = new[] { leftJoystick.joystickKnobImage.rectTransform, rightJoystick.joystickKnobImage.rectTransform };
        scaler.Scale();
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

        // the anchors of the HUD's parts on tablet, wide and ultrawide screens
        // (Assets/UIElementsReseter.json; an element's Description names its object on the HUD)
        UIElementsReseter reseter = Values(canvas.gameObject.AddComponent<UIElementsReseter>());
        foreach (UIElement element in (List<UIElement>)typeof(UIElementsReseter).GetField("elements", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(reseter))
        {
            element.UI = (RectTransform)canvas.Find(element.Description);
        }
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
        EnergyHandler energy = Add("Energy", null, typeof(EnergyHandler)).GetComponent<EnergyHandler>();
        energy.currentEnergy = new[] { Label("Energy", canvas) };
        energy.timeToEnergy = Label("EnergyTime", canvas);
        energy.noInternet = Add("NoInternet", canvas);
        energy.noInternet.SetActive(false);
        Add("PlayFabStats", null, typeof(PlayFabStats));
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
    /// The offers around a match against bots (one more chance, hero rent, rate the game): one
    /// object that lives through the scenes, made by the first level that finds none, each offer a
    /// banner with its two buttons.
    /// </summary>
    internal static void Offers()
    {
        if (CustomOffer.instance != null)
        {
            return;
        }
        GameObject canvas = Add("Offers", null, typeof(Canvas), typeof(CustomOffer));
        CustomOffer offer = canvas.GetComponent<CustomOffer>();
        offer.current = canvas.GetComponent<Canvas>();
        offer.moreChanceProperty = new CustomOffer.OfferProperty { banner = Banner("OneMoreChance", canvas.transform, "One more chance?", offer.AcceptOneMoreChance, offer.DeclineOneMoreChance) };
        offer.characterRentProperty = new CustomOffer.OfferProperty { banner = Banner("RentHero", canvas.transform, "Play the next match with this hero?", offer.AcceptRent, offer.DeclineRent) };
        offer.rateGameProperty = new CustomOffer.OfferProperty { banner = Banner("RateGame", canvas.transform, "Do you like the game?", offer.RateGame, offer.RateLater) };
    }

    private static GameObject Banner(string name, Transform parent, string text, UnityAction yes, UnityAction no)
    {
        GameObject banner = Add(name, parent, typeof(Image));
        Label("Text", banner.transform).text = text;
        Tap("Yes", banner.transform, yes);
        Tap("No", banner.transform, no);
        banner.SetActive(false);
        return banner;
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
        foreach (string effect in new[] { "PunchEffect", "BodyImpact", "WallImpact", "Explosion", "Shell",
            "Poison", "AquaShieldHit", "HarleyGround", "HarleyHit", "RickTeleport", "RickPortal" })
        {
            Register(Effect(effect));
        }
        Register(SpecialShield("WonderShield", typeof(WonderShield)));
        Register(SpecialShield("WitcherShield", typeof(WitcherShield)));
        Register(SpecialShield("AquaShield", null));

        Register(Acid("Acid"));
        Register(Acid("AcidPool"));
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

        Register(Bullet("TurretBullet"));
        Register(TurretLaser("TurretLaser"));
        Register(Jet("JetSprite"));
        Register(Amoeba("Amoeba"));
        foreach (ShieldType shield in Enum.GetValues(typeof(ShieldType)))
        {
            Register(ShieldEffect(shield));
            Register(ShieldPickup(shield));
        }
        Register(Boost("JetPack", BoostType.JetPack));
        Register(Boost("AmoebaBoost", BoostType.Ameba));
        Register(AntiGravity("AntiGravity"));
        Register(FirstAid("FirstAid"));

        foreach (GameObject trap in new[] { Turret("Turret"), LaserTurret("LaserTurret"), Bomb("Bomb"), Barrel("Barrel"), Obstacle("Obstacle"),
            MovingPlatform("MovingPlatform"), Trampoline("Trampoline"), Teleport("Teleport") })
        {
            Register(trap);
        }
        Register(SuddenDeath("SpikedCeiling", new Vector2(0f, 21f), new Vector2(40f, 1f)));
        Register(SuddenDeath("SpikedWall", new Vector2(-21f, 10f), new Vector2(1f, 20f)));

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
        chest.drag = 10f;
        root.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        root.GetComponent<Target>().type = isBot ? TargetType.Bot : TargetType.Player;

        MeleeHand leftHand = Arm("Left", root, -1f);
        MeleeHand rightHand = Arm("Right", root, 1f);
        GameObject mark = Part("Mark", root, Vector2.zero, typeof(SpriteRenderer), typeof(Mark));
        mark.GetComponent<Mark>().target = root.transform;
        GameObject head = Part("Head", root, new Vector2(0f, 1.3f), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D));
        head.tag = "head";
        head.GetComponent<Rigidbody2D>().isKinematic = true;
        head.GetComponent<HingeJoint2D>().connectedBody = chest;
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
        if (special == SpecialType.PoisonIvy)
        {
            leftHand.punchCon.buffEffect = prefabs["Poison"];
            rightHand.punchCon.buffEffect = prefabs["Poison"];
        }
        if (special == SpecialType.HarleyQueen)
        {
            gunPosition.harleyHammer = Hammer(root, gunPosition);
        }

        Fighter body = isBot ? (Fighter)root.AddComponent<Bot>() : root.AddComponent<Player>();
        body.deathEffect = center;
        body.jumpForce = 5f;
        body.jetForce = 20f;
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
        arm.GetComponent<HingeJoint2D>().connectedBody = root.GetComponent<Rigidbody2D>();
        GameObject fist = Part(side + "Fist", arm, new Vector2(x * 0.6f, 0f),
            typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(CircleCollider2D), typeof(Knuckle));
        fist.GetComponent<Rigidbody2D>().isKinematic = true;
        fist.GetComponent<HingeJoint2D>().connectedBody = root.GetComponent<Rigidbody2D>();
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

    /// <summary>
    /// Harley Queen's hammer: hidden in her hands until she stands over a head, then thrown at it.
    /// </summary>
    private static GameObject Hammer(GameObject root, GunPosition gunPosition)
    {
        GameObject hammer = Part("HarleyHammer", root, new Vector2(0f, 1.5f), typeof(Rigidbody2D), typeof(BoxCollider2D));
        hammer.GetComponent<Rigidbody2D>().gravityScale = 0f;
        hammer.AddComponent<CollisionEffectsController>().effectsList = Asset<ImpactEffectsList>("HarleyHammer");
        HarleyHammer throwing = Values(hammer.AddComponent<HarleyHammer>(), "HarleyHammer");
        throwing.rb = hammer.GetComponent<Rigidbody2D>();
        throwing.gp = gunPosition;
        throwing.forcePoint = Part("ForcePoint", hammer, Vector2.zero).transform;
        hammer.SetActive(false);
        return hammer;
    }

    /// <summary>
    /// A shield that a hero's special puts around its body (on the shield layer), with its glow; a
    /// component (WonderShield, WitcherShield) or none (Aquaman's water shield, only the glow).
    /// </summary>
    private static GameObject SpecialShield(string name, Type component)
    {
        GameObject shield = Part(name, null, Vector2.zero);
        ParticleSystem glow = Part("Glow", shield, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        if (component != null)
        {
            shield.layer = LayerMask.NameToLayer("shield");
            shield.AddComponent<CircleCollider2D>().radius = 1.5f;
            Component special = shield.AddComponent(component);
            if (special is WonderShield wonder)
            {
                wonder.hitsToDisable = 3;
            }
            else
            {
                ((WitcherShield)special).hitPS = glow;
            }
        }
        return shield;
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

    #region Pickups

    /// <summary>
    /// A pickup lying in the level: a body that stays where it spawns (on a layer that neither
    /// blocks paths nor sight) with the trigger that a fighter touches, and its data
    /// (Assets/BoostData/Boosts.json).
    /// </summary>
    private static GameObject Pickup(string name, Type component)
    {
        GameObject pickup = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(PhotonView));
        pickup.layer = LayerMask.NameToLayer("Ignore Raycast");
        pickup.GetComponent<Rigidbody2D>().drag = 3f;
        CircleCollider2D trigger = pickup.GetComponent<CircleCollider2D>();
        trigger.radius = 0.5f;
        trigger.isTrigger = true;
        pickup.AddComponent(component);
        return pickup;
    }

    /// <summary>
    /// One of the four shields to pick up (ShieldType): it puts its effect (ShieldEffect) around
    /// the fighter that touches it.
    /// </summary>
    private static GameObject ShieldPickup(ShieldType type)
    {
        GameObject pickup = Pickup(ShieldName(type), typeof(global::Shield));
        global::Shield shield = pickup.GetComponent<global::Shield>();
        shield.type = type;
        Set(shield, "boostData", Asset<BoostData>("Boosts"));
        return pickup;
    }

    private static string ShieldName(ShieldType type)
    {
        return new[] { "BasicShield", "MirrorShield", "LightningShield", "SpinesShield" }[(int)type];
    }

    /// <summary>
    /// A shield's effect around its wearer (LevelSettings.shieldEffects names them), on the shield
    /// layer: the simple one only absorbs; the mirror throws bullets back; the lightning and thorns
    /// ones hurt who comes near; each plays its hit, attack, end and body-hit effects.
    /// </summary>
    private static GameObject ShieldEffect(ShieldType type)
    {
        GameObject effect = Part(ShieldName(type) + "Effect", null, Vector2.zero);
        effect.layer = LayerMask.NameToLayer("shield");
        Type component = new[] { typeof(Ragdoll.HealthSystem.BasicShield), typeof(MirrorShield), typeof(LightningShield), typeof(SpinesShield) }[(int)type];
        if (type == ShieldType.mirror)
        {
            effect.tag = "mirrorShield";
            effect.AddComponent<Rigidbody2D>().isKinematic = true;
            effect.AddComponent<CircleCollider2D>().radius = 1.5f;
        }
        else if (type == ShieldType.shock)
        {
            CircleCollider2D zone = effect.AddComponent<CircleCollider2D>();
            zone.radius = 2f;
            zone.isTrigger = true;
        }
        else if (type == ShieldType.thorns)
        {
            CapsuleCollider2D zone = effect.AddComponent<CapsuleCollider2D>();
            zone.size = new Vector2(2f, 3f);
            zone.isTrigger = true;
        }
        Ragdoll.HealthSystem.Shield shield = (Ragdoll.HealthSystem.Shield)effect.AddComponent(component);
        shield.hitEffect = Part("Hit", effect, Vector2.zero, typeof(SOLID.Effects.EffectPlayer)).GetComponent<SOLID.Effects.EffectPlayer>();
        shield.attackEffect = Part("Attack", effect, Vector2.zero, typeof(SOLID.Effects.EffectPlayer)).GetComponent<SOLID.Effects.EffectPlayer>();
        shield.endEffect = Part("End", effect, Vector2.zero, typeof(SOLID.Effects.EffectPlayer)).GetComponent<SOLID.Effects.EffectPlayer>();
        shield.charHit = Part("CharHit", effect, Vector2.zero, typeof(SOLID.Effects.EffectPlayer)).GetComponent<SOLID.Effects.EffectPlayer>();
        if (shield is SpinesShield)
        {
            Set(shield, "capsule", effect.GetComponent<CapsuleCollider2D>());
        }
        return effect;
    }

    /// <summary>
    /// A jetpack (lifts its wearer for its time, its jet shown on the chest) or an amoeba (sets an
    /// amoeba hunting the others).
    /// </summary>
    private static GameObject Boost(string name, BoostType type)
    {
        GameObject pickup = Pickup(name, typeof(Ragdoll.Boosts.Boost));
        Ragdoll.Boosts.Boost boost = pickup.GetComponent<Ragdoll.Boosts.Boost>();
        Set(boost, "type", type);
        Set(boost, "upgradableData", Asset<BoostData>("Boosts"));
        Set(boost, "trigger", pickup.GetComponent<CircleCollider2D>());
        Set(boost, "propertyes", new BoostsPropertyes
        {
            JetSpritePrefab = (RectTransform)prefabs["JetSprite"].transform,
            JetSpritePrefabLocalPosition = new Vector3(0f, -0.5f, 0f),
            amoeba = prefabs["Amoeba"].GetComponent<SuperAmeba>()
        });
        return pickup;
    }

    private static GameObject Jet(string name)
    {
        return Part(name, null, Vector2.zero, typeof(RectTransform), typeof(SpriteRenderer));
    }

    private static GameObject Amoeba(string name)
    {
        GameObject amoeba = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(PhotonView), typeof(SuperAmeba));
        amoeba.GetComponent<Rigidbody2D>().gravityScale = 0f;
        amoeba.GetComponent<CircleCollider2D>().radius = 0.4f;
        return amoeba;
    }

    /// <summary>
    /// Anti-gravity: a body touching its box opens a zone where fighters fly for its time.
    /// </summary>
    private static GameObject AntiGravity(string name)
    {
        GameObject pickup = Part(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        pickup.layer = LayerMask.NameToLayer("Ignore Raycast");
        CircleCollider2D zone = pickup.AddComponent<CircleCollider2D>();
        zone.isTrigger = true;
        zone.radius = 6f;
        AntiGrav antiGrav = pickup.AddComponent<AntiGrav>();
        Set(antiGrav, "data", Asset<BoostData>("Boosts"));
        Set(antiGrav, "trigger", zone);
        Set(antiGrav, "col", pickup.GetComponent<BoxCollider2D>());
        Set(antiGrav, "rb", pickup.GetComponent<Rigidbody2D>());
        Set(antiGrav, "sRenderer", pickup.GetComponent<SpriteRenderer>());
        Set(antiGrav, "effect", Part("Effect", pickup, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return pickup;
    }

    private static GameObject FirstAid(string name)
    {
        GameObject pickup = Pickup(name, typeof(FirstAid));
        FirstAid aid = pickup.GetComponent<FirstAid>();
        aid.type = Ragdoll.Upgrades.BonusType.firstAid;
        aid.bdata = Asset<BoostData>("Boosts");
        return pickup;
    }

    #endregion

    #region Traps

    /// <summary>
    /// A part of a trap on a layer that neither blocks the bots' paths nor their sight: without
    /// gravity a bot can't jump over it, but it walks through it.
    /// </summary>
    private static GameObject TrapPart(string name, GameObject parent, Vector2 at, params Type[] components)
    {
        GameObject part = Part(name, parent, at, components);
        part.layer = LayerMask.NameToLayer("Ignore Raycast");
        return part;
    }

    /// <summary>
    /// A turret on the left wall: it swings along its curve and fires turret bullets to the right
    /// (Assets/Turret.json).
    /// </summary>
    private static GameObject Turret(string name)
    {
        GameObject turret = TrapPart(name, null, Vector2.zero, typeof(SpriteRenderer), typeof(PhotonView));
        Turret gun = Values(turret.AddComponent<Turret>());
        gun.curve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f), new Keyframe(2f, -1f));
        gun.shootPoint = Part("ShootPoint", turret, new Vector2(0.5f, 0f)).transform;
        gun.shootPoint.localRotation = Quaternion.Euler(0f, 0f, -90f);
        gun.shellPosition = gun.shootPoint;
        gun.flash = Part("Flash", turret, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return turret;
    }

    /// <summary>
    /// A laser turret on the left wall: it rests, then holds a laser beam to the right for a while
    /// (Assets/LaserTurret.json).
    /// </summary>
    private static GameObject LaserTurret(string name)
    {
        GameObject turret = TrapPart(name, null, Vector2.zero, typeof(SpriteRenderer), typeof(PhotonView));
        Ragdoll.Guns.Laser.LaserTurret laser = Values(turret.AddComponent<Ragdoll.Guns.Laser.LaserTurret>());
        Transform shootPoint = Part("ShootPoint", turret, new Vector2(0.5f, 0f)).transform;
        shootPoint.localRotation = Quaternion.Euler(0f, 0f, -90f);
        Set(laser, "shootPoint", shootPoint);
        return turret;
    }

    /// <summary>
    /// The laser turret's beam: it casts past its own layer (Assets/LaserLine.json), so it never
    /// stops at itself.
    /// </summary>
    private static GameObject TurretLaser(string name)
    {
        GameObject beam = TrapPart(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(LineRenderer), typeof(EdgeCollider2D), typeof(PhotonView));
        beam.GetComponent<Rigidbody2D>().isKinematic = true;
        beam.GetComponent<EdgeCollider2D>().points = new[] { Vector2.zero, Vector2.right };
        beam.AddComponent<CollisionEffectsController>().effectsList = Asset<ImpactEffectsList>(name);
        Ragdoll.Guns.Laser.LaserLine line = Values(beam.AddComponent<Ragdoll.Guns.Laser.LaserLine>());
        Set(line, "line", beam.GetComponent<LineRenderer>());
        line.col = beam.GetComponent<EdgeCollider2D>();
        Set(line, "system", Part("Particles", beam, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return beam;
    }

    /// <summary>
    /// A bomb: it goes off its time after it appears, hurting the bodies in its blast.
    /// </summary>
    private static GameObject Bomb(string name)
    {
        GameObject bomb = TrapPart(name, null, Vector2.zero, typeof(SpriteRenderer), typeof(PhotonView));
        Bomb fuse = Values(bomb.AddComponent<Bomb>());
        fuse.effectsList = Asset<ImpactEffectsList>(name);
        fuse.explosionCol = Part("Blast", bomb, Vector2.zero, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        fuse.explosionCol.radius = 3f;
        fuse.explosionCol.isTrigger = true;
        return bomb;
    }

    /// <summary>
    /// A barrel: shot to pieces, it explodes and hurts what stands around.
    /// </summary>
    private static GameObject Barrel(string name)
    {
        GameObject holder = TrapPart(name, null, Vector2.zero);
        GameObject barrel = TrapPart("Body", holder, new Vector2(0f, 0.75f), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator));
        barrel.GetComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
        Ragdoll.Obstacle.BarrelHealth health = Values(barrel.AddComponent<Ragdoll.Obstacle.BarrelHealth>());
        health.deathEffect = prefabs["Explosion"];
        CircleCollider2D blast = Part("Blast", barrel, Vector2.zero, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        blast.radius = 3f;
        blast.isTrigger = true;
        Set(health, "explosionCol", blast);
        Set(health, "anim", barrel.GetComponent<Animator>());
        return holder;
    }

    /// <summary>
    /// A breakable obstacle (glass): it blocks paths until it is shot to pieces, then frees them.
    /// </summary>
    private static GameObject Obstacle(string name)
    {
        GameObject obstacle = TrapPart(name, null, Vector2.zero, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D));
        obstacle.GetComponent<BoxCollider2D>().size = new Vector2(1f, 3f);
        Values(obstacle.AddComponent<Ragdoll.Obstacle.ObjectHealth>()).deathEffect = prefabs["WallImpact"];
        return obstacle;
    }

    /// <summary>
    /// A platform going back and forth between two waypoints, carrying who stands on it.
    /// </summary>
    private static GameObject MovingPlatform(string name)
    {
        GameObject holder = Part(name, null, Vector2.zero, typeof(PhotonView));
        GameObject platform = Part("Platform", holder, Vector2.zero, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MovingPlatform));
        platform.layer = LayerMask.NameToLayer("walkable");
        platform.GetComponent<Rigidbody2D>().isKinematic = true;
        platform.GetComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);
        WaypointMover mover = Values(holder.AddComponent<WaypointMover>());
        mover.platform = platform;
        // the platform whose breaking would start this one: none here, as if already broken
        mover.platformToDestroy = Part("PlatformToDestroy", holder, Vector2.zero);
        mover.platformToDestroy.SetActive(false);
        mover.myWaypoints = new List<Transform> { Part("From", holder, new Vector2(-4f, 0f)).transform, Part("To", holder, new Vector2(4f, 0f)).transform };
        return holder;
    }

    /// <summary>
    /// A trampoline: a body landing on it is thrown up once per cooldown.
    /// </summary>
    private static GameObject Trampoline(string name)
    {
        GameObject trampoline = TrapPart(name, null, Vector2.zero, typeof(BoxCollider2D), typeof(Animator));
        trampoline.tag = "trampoline";
        trampoline.GetComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
        Values(trampoline.AddComponent<TrampAnim>());
        return trampoline;
    }

    /// <summary>
    /// A teleport on the right: it pulls a body in and throws it out far to the left.
    /// </summary>
    private static GameObject Teleport(string name)
    {
        GameObject teleport = Part(name, null, Vector2.zero, typeof(BoxCollider2D));
        BoxCollider2D box = teleport.GetComponent<BoxCollider2D>();
        box.size = new Vector2(1.5f, 2.5f);
        box.isTrigger = true;
        DoodleJump jump = Values(teleport.AddComponent<DoodleJump>());
        Set(jump, "teleportBox", box);
        Set(jump, "destinationPoint", Part("Destination", teleport, new Vector2(-25f, 0f)).transform);
        return teleport;
    }

    /// <summary>
    /// Acid: a pool that burns and pushes the bodies touching it (the acid gun leaves small ones).
    /// </summary>
    private static GameObject Acid(string name)
    {
        GameObject acid = TrapPart(name, null, Vector2.zero, typeof(BoxCollider2D), typeof(AudioSource), typeof(AudioForAcidPool), typeof(PhotonView));
        acid.GetComponent<BoxCollider2D>().size = name == "Acid" ? new Vector2(4f, 0.5f) : new Vector2(1f, 0.3f);
        NonBulletCon burn = acid.AddComponent<NonBulletCon>();
        burn.effectsList = Asset<ImpactEffectsList>("Acid");
        burn.damageCooldown = 0.5f;
        burn.nonBulletImpactForce = 3f;
        if (name != "Acid")
        {
            acid.AddComponent<LifeTime>();
        }
        return acid;
    }

    /// <summary>
    /// A sudden death (ResultsHandler.suddenDeath, when the round's time is out): spikes across the
    /// arena that sweep it there and back (Assets/Mover/&lt;name&gt;.json), hurting the bodies they
    /// cross (Assets/NonBulletCon/Spikes.json).
    /// </summary>
    private static GameObject SuddenDeath(string name, Vector2 at, Vector2 size)
    {
        GameObject spikes = TrapPart(name, null, at, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PhotonView));
        spikes.GetComponent<BoxCollider2D>().size = size;
        Values(spikes.AddComponent<Mover>(), name);
        Values(spikes.AddComponent<NonBulletCon>(), "Spikes");
        return spikes;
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
