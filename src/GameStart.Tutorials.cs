/*
 * The tutorial scenes and the online restart scene, as the editor's scenes held them. A tutorial is a
 * level (Level: arena, controls, HUD, game over, managers; its file Assets/Levels/<name>.json) whose
 * health manager is in tutorial mode, with no bot spawner, gun spawner, countdown or round timer; the
 * hero and the bot stand in the scene, and the steps' scripts lie along the way to the right:
 *   "Tutorial 1": the control hints (move, jump, fire), a gun, a bot to shoot, the wall that lowers
 *                 and the saw at the end;
 *   "Tutorial 2": a gun, a bot, the floor switch, a bomb, the trampoline and the thorns; the hero's
 *                 fall ends it;
 *   "Tutorial_3.1": an armed bot to punch the gun from, the hero can't die;
 *   "Tutorial_3.2": the control scheme panel, a teleport, a bot; the game over screen holds the
 *                 upgrades with their arrows.
 * The skip button comes after a while. "MultiReset": the restart of an online match and its fader.
 * A level played online (or against the bot the game puts in when nobody comes) also gets the emote
 * buttons (OnlineMatch).
 */
using ArtificialIntelligence.Commands;
using Cinemachine;
using Managers;
using Person;
using Ragdoll.HealthSystem;
using Ragdoll.Settings;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using Object = UnityEngine.Object;

public static partial class GameStart
{
    #region Tutorials

    // the height of a hero who jumped up from the floor (levels have no gravity: it stays there)
    private const float Ledge = 2f;

    static partial void Tutorial(string name)
    {
        Level(name);
        Object.DestroyImmediate(Object.FindObjectOfType<BotCustomizer>().gameObject);
        Object.DestroyImmediate(Object.FindObjectOfType<GunSpawner>().gameObject);
        Object.FindObjectOfType<HealthDamageManager>().tutorial = true;
        MultiplayerManager mm = Object.FindObjectOfType<MultiplayerManager>();
        mm.skipCounter = true;
        Set(Object.FindObjectOfType<ResultsHandler>(), "useTimer", false);
        // the statistics the rewards of the tutorials count (a fresh install has not seen the menu)
        Add("PlayFabStats", null, typeof(PlayFabStats));

        // the hero stands in the scene (the selected one), so the manager spawns none
        GameObject hero = Object.Instantiate(prefabs[PlayerGlobalSettings.Instance.GetCurrentType().ToString()], mm.left.position, Quaternion.identity);
        Transform canvas = Add("Tutorial", null, typeof(Canvas)).transform;
        switch (name)
        {
            case "Tutorial 1":
                Tutorial1(canvas);
                break;
            case "Tutorial 2":
                Tutorial2(canvas, hero);
                break;
            case "Tutorial_3.1":
                Tutorial31(canvas);
                break;
            case "Tutorial_3.2":
                Tutorial32(canvas, hero);
                break;
        }
    }

    /// <summary>
    /// Move, jump, take the gun, shoot the bot; the saw at the end.
    /// </summary>
    private static void Tutorial1(Transform canvas)
    {
        TutorialJoystick joystick = Add("Steps", canvas, typeof(TutorialJoystick)).GetComponent<TutorialJoystick>();
        joystick.firstDelay = 1f;
        joystick.secondDelay = 1f;
        Text move = Label("Move", canvas);
        move.text = "Move";
        joystick.moveJumpText = move.gameObject;
        joystick.jumpText = Label("Jump", canvas);
        joystick.jumpText.text = "Jump";
        joystick.fireText = Label("Fire", canvas);
        joystick.fireText.text = "Shoot";
        joystick.jumpAnim = Hint("JumpHint", canvas);
        joystick.fireAnim = Hint("FireHint", canvas);
        LeftJoystick left = GameObject.Find("Input/LeftJoystick").GetComponent<LeftJoystick>();
        RightJoystick right = GameObject.Find("Input/RightJoystick").GetComponent<RightJoystick>();
        joystick.fireJoyst = right.GetComponentsInChildren<Image>();
        joystick.jumpBut = GameObject.Find("Input/Jump").GetComponentsInChildren<Image>();

        // the hints over the controls: a finger on the control (or on the jump hint) uses them up
        TutorJoystDisable moveHint = Disabler(left.gameObject, TutorJoystDisable.TutorType.move, Hint("MoveHint", canvas), joystick);
        TutorJoystDisable jumpHint = Disabler(joystick.jumpAnim, TutorJoystDisable.TutorType.jump, joystick.jumpAnim, joystick);
        Disabler(right.gameObject, TutorJoystDisable.TutorType.fire, joystick.fireAnim, joystick);
        moveHint.animObject.SetActive(true);

        // the ledge to jump up to (its top at the height of a jump), the gun on it, then the fire
        // hint for a hero holding it
        Tutor2jump ledge = Zone("JumpUp", new Vector2(-10f, 5f), new Vector2(1f, 10f), typeof(Tutor2jump), typeof(Animator)).GetComponent<Tutor2jump>();
        ledge.disabler = jumpHint;
        ledge.anim = ledge.GetComponent<Animator>();
        ledge.anima = joystick.jumpAnim;
        ledge.headerText = Label("Header", canvas);
        ledge.headerText.enabled = false;
        Pistol(new Vector2(-6f, Ledge)).AddComponent<TutorTakeGun>();
        Zone("FireHere", new Vector2(-2f, 5f), new Vector2(1f, 10f), typeof(TutorJoystEnable)).GetComponent<TutorJoystEnable>().tutorCon = joystick;

        // the bot to shoot; when it falls the wall before the saw lowers
        TutorialWallAnim wall = Add("Wall", null, typeof(SpriteRenderer), typeof(TutorialWallAnim)).GetComponent<TutorialWallAnim>();
        wall.transform.position = new Vector2(10f, 3f);
        wall.speed = 2f;
        wall.endPos = -3f;
        HealthTutor target = Dummy(new Vector2(6f, Ledge)).AddComponent<HealthTutor>();
        target.thisArrow = Hint("BotArrow", canvas);
        target.thisArrow.SetActive(true);
        target.nextArrow = Hint("SawArrow", canvas);
        target.wall = wall;

        TutorialSawEnd saw = Add("Saw", null, typeof(BoxCollider2D), typeof(BuoyancyEffector2D), typeof(TutorialSawEnd)).GetComponent<TutorialSawEnd>();
        saw.transform.position = new Vector2(14f, 5f);
        saw.GetComponent<BoxCollider2D>().size = new Vector2(2f, 10f);
        saw.effector = saw.GetComponent<BuoyancyEffector2D>();
        saw.effector.enabled = false;
        saw.waterSprite = Add("Water", saw.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        saw.waterEndColor = Color.red;
        saw.sawSprites = new[] { Add("Blade", saw.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
        saw.sawEndColor = Color.red;
        saw.changeColorTime = 1f;
        saw.breakForce = 100f;
        saw.breakTorque = 100f;
        saw.endTimeScale = 0.2f;
        saw.changeTime = 0.5f;
        saw.fullTimescaleWaitTime = 0.5f;

        // the left edge of the camera's view stops the hero walking back
        TutorColliderSetter edge = Add("LeftEdge", null, typeof(BoxCollider2D), typeof(TutorColliderSetter)).GetComponent<TutorColliderSetter>();
        edge.cam = Add("FollowCamera", null, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
        edge.cam.m_Lens.OrthographicSize = 10f;
        edge.GetComponent<BoxCollider2D>().size = new Vector2(1f, 20f);

        Skip(canvas, false, "Tutorial 2");
    }

    /// <summary>
    /// The gun that lands by the hero, the bot, the floor switch, the trampoline that throws the
    /// hero in slow motion to the thorns, where the bomb that came with the bot's fall goes off; the
    /// hero's fall ends it (or, failing that, the bot's body lying a while where it fell).
    /// </summary>
    private static void Tutorial2(Transform canvas, GameObject hero)
    {
        HealthTutor2 fall = hero.AddComponent<HealthTutor2>();
        fall.systems = new[] { Add("Sparks", hero.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };

        GameObject gunArrow = Hint("GunArrow", canvas);
        GunPickUpTutor2 landing = Zone("GunLanding", new Vector2(-12f, 1f), new Vector2(3f, 2f), typeof(GunPickUpTutor2)).GetComponent<GunPickUpTutor2>();
        landing.nextArrow = gunArrow;
        Pistol(new Vector2(-12f, 0.5f)).AddComponent<TutorTakeGun>();

        // the bot: when it falls the way on opens and the bomb is set
        TutorialWallAnim wall = Add("Wall", null, typeof(SpriteRenderer), typeof(TutorialWallAnim)).GetComponent<TutorialWallAnim>();
        wall.transform.position = new Vector2(0f, 3f);
        wall.speed = 2f;
        wall.endPos = -3f;
        GameObject bot = Dummy(new Vector2(-4f, 1f));
        HealthTutor target = bot.AddComponent<HealthTutor>();
        target.thisArrow = Hint("BotArrow", canvas);
        target.thisArrow.SetActive(true);
        target.nextArrow = Add("Trap", null);
        target.nextArrow.SetActive(false);
        target.wall = wall;
        Hint("SwitchArrow", target.nextArrow.transform).SetActive(true);
        SkipTrigger safety = Zone("BotFall", new Vector2(-4f, 5f), new Vector2(8f, 10f), typeof(SkipTrigger)).GetComponent<SkipTrigger>();
        Set(safety, "health", bot.GetComponent<Health>());
        safety.colToEnable = safety.GetComponent<BoxCollider2D>();
        safety.fixedTimeToSkip = 20f;

        Zone("Switch", new Vector2(4f, 0.5f), new Vector2(2f, 1f), typeof(SpriteRenderer), typeof(OnOffButton), typeof(TutorButtonPressed));

        TrampTutor tramp = Add("Trampoline", null, typeof(BoxCollider2D), typeof(TrampTutor)).GetComponent<TrampTutor>();
        tramp.transform.position = new Vector2(8f, 0.5f);
        tramp.GetComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
        tramp.forceDir = new Vector2(1f, 1f);
        tramp.velocity = 20f;
        tramp.endTimeScale = 0.5f;
        tramp.changeTime = 0.5f;

        ThornsTutor thorns = Add("Thorns", null, typeof(BoxCollider2D), typeof(ThornsTutor)).GetComponent<ThornsTutor>();
        thorns.transform.position = new Vector2(14f, 10f);
        thorns.GetComponent<BoxCollider2D>().size = new Vector2(1f, 20f);
        thorns.blood = prefabs["BodyImpact"];
        thorns.forceDir = new Vector2(-1f, 0.2f);
        thorns.velocity = 5f;

        // the bomb by the thorns, armed when the bot falls
        GameObject bomb = Add("Bomb", target.nextArrow.transform, typeof(Rigidbody2D), typeof(Bomb), typeof(TutorBomb));
        bomb.transform.position = new Vector2(13f, 3f);
        Bomb charge = bomb.GetComponent<Bomb>();
        charge.timeBeforeTheExplosion = 2f;
        charge.explosionTime = 0.3f;
        charge.effectsList = Asset<ImpactEffectsList>("Bomb");
        charge.explosionCol = Add("Blast", bomb.transform, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        charge.explosionCol.radius = 8f;
        charge.explosionCol.isTrigger = true;
        charge.layerToExplode = LayerMask.GetMask("body");
        bomb.GetComponent<TutorBomb>().delay = 4f;

        // the coins the skip button pays for the tutorials
        CoinsHandler coins = Add("Coins", canvas, typeof(CoinsHandler)).GetComponent<CoinsHandler>();
        coins.coinsText = Label("Amount", coins.transform);
        Skip(canvas, false, "Tutorial_3.1");
    }

    /// <summary>
    /// The punch: the panel that tells of it, a bot holding a gun to punch it loose; the hero can't
    /// die here, the bot's fall ends it.
    /// </summary>
    private static void Tutorial31(Transform canvas)
    {
        BoxAnim punch = Panel(canvas, "Punch", "Punch the enemy to knock his gun out!");
        Tap("Ok", punch.panel.transform, punch.Hide);
        GameObject bot = Dummy(new Vector2(-14.5f, 1f));
        bot.AddComponent<TutorialEnd>();
        Pistol(bot.transform.position).AddComponent<AfterPunchDrop>();
        Skip(canvas, false, "Tutorial_3.2");
    }

    /// <summary>
    /// The control scheme panel, a teleport to the gun, a bot; the hero starts with 10 health. The
    /// game over screen holds the upgrades with their arrows; the home button ends the tutorials.
    /// </summary>
    private static void Tutorial32(Transform canvas, GameObject hero)
    {
        hero.GetComponent<InputManager>().disableControls = true;
        BoxAnim panel = Panel(canvas, "Controls", "Choose your controls");
        TutorControls controls = panel.gameObject.AddComponent<TutorControls>();
        controls.bg = panel.bg;
        controls.fixedj = Tap("Fixed", panel.panel.transform, controls.SelectFixed).image;
        controls.floatj = Tap("Floating", panel.panel.transform, controls.SelectFloat).image;
        controls.buttons = Tap("Buttons", panel.panel.transform, controls.SelectButtons).image;

        DoodleJump teleport = Zone("Teleport", new Vector2(-12f, 1f), new Vector2(1f, 2f), typeof(DoodleJump), typeof(TeleportAnalityc)).GetComponent<DoodleJump>();
        Set(teleport, "destinationPoint", Point("TeleportExit", new Vector2(4f, 1f)));
        Set(teleport, "enteringDirectionType", 1);
        Set(teleport, "forceAmount", 10f);
        Pistol(new Vector2(6f, 0.5f));
        Dummy(new Vector2(12f, 1f)).AddComponent<TutorialEnd>();

        // the game over screen: the upgrades (a weapon bought for coins), their arrows, the shop
        ResultsHandler results = Object.FindObjectOfType<ResultsHandler>();
        results.gameObject.AddComponent<Tutor32End>();
        results.nextButton.interactable = false;
        Transform gameOver = results.gameOverCanvas.transform;
        MoneyShop(gameOver);
        Upgrades(gameOver);
        UpgradesMenu upgrades = gameOver.GetComponentInChildren<UpgradesMenu>();
        upgrades.arrow = Add("Arrow", upgrades.upgradesButton.transform);
        upgrades.arrowShop = Add("Arrow", upgrades.menuS.transform);
        Tutorial32Arrows arrows = Add("Arrows", upgrades.menuS.transform, typeof(Tutorial32Arrows)).GetComponent<Tutorial32Arrows>();
        arrows.scrollArrow = Add("Scroll", arrows.transform);
        arrows.buyArrows = Add("Buy", upgrades.rightPanel.transform);
        arrows.exitArrow = Add("Exit", upgrades.close.transform);
        upgrades.close.GetComponent<Image>().enabled = false;
        // UpgradesMenu.Start sets the close's trigger entries anew; its button closes the upgrades
        upgrades.close.gameObject.AddComponent<Button>().onClick.AddListener(upgrades.CloseUpgrades);
    }

    #endregion

    #region Parts

    /// <summary>
    /// A hint over the controls (a pointing hand), hidden until its step.
    /// </summary>
    private static GameObject Hint(string name, Transform canvas)
    {
        GameObject hint = Add(name, canvas, typeof(Image));
        hint.SetActive(false);
        return hint;
    }

    private static TutorJoystDisable Disabler(GameObject on, TutorJoystDisable.TutorType type, GameObject hint, TutorialJoystick steps)
    {
        TutorJoystDisable disabler = on.AddComponent<TutorJoystDisable>();
        disabler.type = type;
        disabler.animObject = hint;
        disabler.tutorCon = steps;
        return disabler;
    }

    /// <summary>
    /// A tutorial panel (BoxAnim) over a dimmed background, shown a second after the start, which
    /// stops the game until its button hides it.
    /// </summary>
    private static BoxAnim Panel(Transform canvas, string name, string text)
    {
        BoxAnim box = Add(name, canvas, typeof(BoxAnim)).GetComponent<BoxAnim>();
        box.bg = Add("Background", box.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        box.bg.gameObject.SetActive(false);
        box.panel = Add("Panel", box.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        Label("Text", box.panel.transform).text = text;
        box.panel.gameObject.SetActive(false);
        return box;
    }

    /// <summary>
    /// A trigger area of the level with its scripts.
    /// </summary>
    private static GameObject Zone(string name, Vector2 at, Vector2 size, params System.Type[] components)
    {
        GameObject zone = Add(name, null, components);
        BoxCollider2D box = zone.GetComponent<BoxCollider2D>() ?? zone.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        zone.transform.position = at;
        return zone;
    }

    /// <summary>
    /// A pistol lying in the tutorial; it waits to be taken (it doesn't fade away as dropped guns do).
    /// </summary>
    private static GameObject Pistol(Vector2 at)
    {
        GameObject gun = Object.Instantiate(prefabs["Pistol"], at, Quaternion.identity);
        gun.GetComponent<GunController>().disableAfterSpawn = false;
        return gun;
    }

    /// <summary>
    /// A bot that takes the hero's shots: its commander's custom setup goes for a gun that lands and,
    /// armed, comes at the hero, but never shoots or punches (FireCommand, MeleeCommand).
    /// </summary>
    private static GameObject Dummy(Vector2 at)
    {
        GameObject bot = Object.Instantiate(bots[HeroType.Man].gameObject, at, Quaternion.identity);
        bot.GetComponent<MainCommander>().useCustomSetup = true;
        return bot;
    }

    /// <summary>
    /// The skip button, shown after a few seconds: the next tutorial or the menu.
    /// </summary>
    private static void Skip(Transform canvas, bool toMenu, string next)
    {
        SkipButton skip = Add("Skip", canvas, typeof(SkipButton)).GetComponent<SkipButton>();
        skip.toMenu = toMenu;
        skip.nextLevelName = next;
        skip.timeToWait = 5f;
        skip.button = Tap("Button", skip.transform, skip.LoadScene).gameObject;
        Label("Text", skip.button.transform).text = "Skip";
    }

    #endregion

    #region Online

    /// <summary>
    /// A level played online (or against the bot the game puts in when no opponent comes in time):
    /// the emote buttons, which open from their button and show the chosen emote above the hero.
    /// </summary>
    static partial void OnlineMatch()
    {
        ResultsHandler results = Object.FindObjectOfType<ResultsHandler>();
        if (results == null || !PlayerGlobalSettings.Instance.isFromPvp)
        {
            return;
        }

        Emotes emotes = Add("Emotes", null, typeof(Canvas), typeof(Photon.Pun.PhotonView), typeof(Emotes)).GetComponent<Emotes>();
        results.emotesCanvas = emotes.GetComponent<Canvas>();
        emotes.center = Add("Center", emotes.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        emotes.down = Add("Down", emotes.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        emotes.height = 300f;
        emotes.animTime = 0.2f;
        emotes.bodyOffset = new Vector2(0f, 2.5f);
        string[] names = { "Laugh", "Angry", "Cry", "Cool" };
        emotes.buttons = new EmoteButton[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject button = Add(names[i], emotes.center.transform, typeof(Image), typeof(UnityEngine.EventSystems.EventTrigger), typeof(SLayout));
            emotes.buttons[i] = new EmoteButton
            {
                im = button.GetComponent<Image>(),
                trigger = button.GetComponent<UnityEngine.EventSystems.EventTrigger>(),
                icon = Resources.Load<Sprite>(names[i]),
                sl = button.GetComponent<SLayout>()
            };
        }
        emotes.emoteLeft = Emote("EmoteLeft");
        emotes.emoteRight = Emote("EmoteRight");
        Tap("Open", emotes.transform, emotes.UpdatePlayers, emotes.OpenAll);
    }

    /// <summary>
    /// An emote shown over a hero's head: it grows, stays a while and shrinks away.
    /// </summary>
    private static GameObject Emote(string name)
    {
        GameObject emote = Add(name, null, typeof(SpriteRenderer), typeof(EmoteIcon));
        EmoteIcon icon = emote.GetComponent<EmoteIcon>();
        icon.animTime = 0.2f;
        icon.emoteLiveTime = 2f;
        emote.SetActive(false);
        return emote;
    }

    /// <summary>
    /// The restart of an online match: it loads the last level again through its fader.
    /// </summary>
    static partial void MultiReset()
    {
        Transform canvas = Add("Canvas", null, typeof(Canvas)).transform;
        Fader(canvas);
        Add("MultiRestart", null, typeof(MultiRestart));
    }

    #endregion
}
