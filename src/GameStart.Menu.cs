/*
 * The menu and the loading scene, as the editor's scenes held them. "Menu": the wallet and energy, the
 * game modes, the character store (carousel, heroes with their asset values from Assets/Heroes.json),
 * the energy shop and mini bank, the settings and no-internet banners, the level packs, the upgrades,
 * the money shop with the starter and master offers, the guided menu's pointers, the fader and the
 * screen-format variants; the rewards come from MenuRewards. "Load": the launcher and the avatars.
 * Prices and other values that the editor kept in the scene are the files Assets/<Type>.json (Values).
 */
using System.IO;
using CustomMenu;
using Newtonsoft.Json.Linq;
using Ragdoll.Menu;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;

public static partial class GameStart
{
    #region Menu

    /// <summary>
    /// Builds the menu scene's object tree in code, creating each UI element and wiring its
    /// references and click handlers in place of a saved scene. The order of the calls matters. The
    /// panels, energy shop and money shop are built first because later handlers and the tutorial
    /// lock list refer to them. The character store is built before the Menu component. The guide,
    /// fader, format variants and rewards come last. The `menu` variable is shared by closures that
    /// run on clicks, after the method has assigned it. The store and the mode buttons also feed a
    /// StoreAnimationHandler that animates the canvas and the store together.
    /// </summary>
    static partial void Menu()
    {
        // Kept so the online-mode button can be handed to the login component once the mode
        // buttons exist.
        PlayFabLogin login = Add("PlayFabLogin", null, typeof(PlayFabLogin)).GetComponent<PlayFabLogin>();
        Add("PlayFabStats", null, typeof(PlayFabStats));
        // The Animator added here is later the handler's "holder", so the canvas itself plays the
        // menu-to-store transition.
        Transform canvas = Add("Canvas", null, typeof(Canvas), typeof(Animator)).transform;

        // кошелёк и энергия
        CoinsHandler coins = Add("Coins", canvas, typeof(CoinsHandler)).GetComponent<CoinsHandler>();
        coins.coinsText = Label("Amount", coins.transform);
        SoulsHandler souls = Add("Souls", canvas, typeof(SoulsHandler)).GetComponent<SoulsHandler>();
        souls.soulsText = Label("Amount", souls.transform);
        EnergyHandler energy = Add("Energy", canvas, typeof(EnergyHandler)).GetComponent<EnergyHandler>();
        // The energy handler takes an array of counters; this scene supplies exactly one.
        energy.currentEnergy = new[] { Label("Amount", energy.transform) };
        energy.timeToEnergy = Label("Time", energy.transform);
        // The no-internet marker lives under the energy widget and starts hidden, so only the
        // handler shows it.
        energy.noInternet = Add("NoInternet", energy.transform);
        energy.noInternet.SetActive(false);
        energy.checkOnStart = true;
        energy.onUpdate = true;

        // Must run before the settings button below, whose listeners read panels.blocker and
        // panels.settingsBanner when the click handlers are created.
        GameSettingsMenu panels = Panels(canvas);
        BuyCoinsEnergy energyShop = EnergyShop(canvas);
        // The plus button on the energy widget opens the energy shop, so the shop has to exist
        // first.
        Tap("Add", energy.transform, energyShop.OpenEnergy);
        // Also creates the "OpenShop" button on the canvas, which the tutorial lock list finds by
        // name further down; it must run before that lookup.
        RealMoneyShop shop = MoneyShop(canvas);
        MiniBank(canvas, shop);

        // магазин героев раньше меню: его Start подписывается на смену героя раньше, чем меню
        // прокручивает карусель к выбранному герою
        Ragdoll.Menu.Menu menu = null;
        // The back callback captures the variable, not its current null value; it is read only on
        // a click, by which time the line below has assigned the Menu.
        StoreCharacters store = Store(canvas, () => menu.CharStoreBack());

        // режимы игры (индекс, который магазин героев передаёт дальше) и боковые кнопки
        menu = Add("Menu", canvas, typeof(Ragdoll.Menu.Menu)).GetComponent<Ragdoll.Menu.Menu>();
        // The array order differs from the mode indexes: Bots1→1, Bots2→3, Bots3→4, Online→2,
        // OneBot→5. As a result, modes[3] is the online button and modes[4] is the single-bot
        // button, which the later lookups depend on.
        Button[] modes =
        {
            Tap("Bots1", canvas, () => menu.CharStore(1)), Tap("Bots2", canvas, () => menu.CharStore(3)),
            Tap("Bots3", canvas, () => menu.CharStore(4)), Tap("Online", canvas, () => menu.CharStore(2)),
            Tap("OneBot", canvas, () => menu.CharStore(5))
        };
        // Each mode button gets its own Animator, used by the ButtonAnimationHandlers below and by
        // the store handler's "buttons".
        foreach (Button mode in modes)
        {
            mode.gameObject.AddComponent<Animator>();
        }

        Set(menu, "buttonBot", new ButtonAnimationHandler { animator = modes[0].GetComponent<Animator>() });
        // The "friend" slots point at modes[3], the online button, and the "coop" slots at
        // modes[4], the single-bot button, following the array order above.
        Set(menu, "buttonFriend", new ButtonAnimationHandler { animator = modes[3].GetComponent<Animator>() });
        Set(menu, "buttonCooP", new ButtonAnimationHandler { animator = modes[4].GetComponent<Animator>() });
        Set(menu, "friend", modes[3]);
        Set(menu, "coop", modes[4]);
        Set(menu, "EnergyHolderUI", energy.gameObject);
        // The three listeners run in the order they are passed: show the blocker, show the
        // settings banner, then let GameSettings redraw its buttons. The banner's GameSettings
        // component is fetched once, when the handler is created.
        menu.Settings = Side(Tap("OpenSettings", canvas, () => panels.blocker.SetActive(true), () => panels.settingsBanner.SetActive(true),
            panels.settingsBanner.GetComponent<GameSettings>().DrawMenu));
        // Quests and achievements get no click action here; only their side-slide handlers are
        // set.
        Button quests = Tap("OpenQuests", canvas);
        menu.Quests = Side(quests);
        Button achievements = Tap("OpenAchievements", canvas);
        menu.Achievements = Side(achievements);
        login.mpButton = modes[3];

        // The "New" markers are children of the quests and achievements buttons and start hidden.
        panels.achievementsRedButton = Add("New", achievements.transform);
        panels.achievementsRedButton.SetActive(false);
        panels.questsRedButton = Add("New", quests.transform);
        panels.questsRedButton.SetActive(false);

        // кнопка ежедневной награды: её включает награда, когда подарок готов
        GameObject daily = Tap("Daily", canvas, menu.EveryDayBonus).gameObject;
        daily.SetActive(false);
        Set(menu, "bonusButton", daily);
        // All five mode buttons are listed for the settings panel.
        panels.menuButtons = new[] { modes[0].gameObject, modes[1].gameObject, modes[2].gameObject, modes[3].gameObject, modes[4].gameObject };

        Offers(canvas);
        Button packs = LevelPacks(canvas);
        Upgrades(canvas);
        // Transform.Find looks only at direct children of the canvas, so this depends on MoneyShop
        // having put "OpenShop" there. If the name is missing, Find returns null and GetComponent
        // throws. The pack button comes from LevelPacks just above.
        panels.lockedInTutorial = new[] { modes[3], modes[4], canvas.Find("OpenShop").GetComponent<Button>(), packs };

        // Finds the "Back" button that Store created as a direct child of the store object.
        menu.characterStoreBackButton = Side(store.transform.Find("Back").GetComponent<Button>());
        // GetComponentInChildren returns the first matching component found in the store
        // hierarchy; the carousel built in Store carries one.
        Set(menu, "scrollPositionController", store.GetComponentInChildren<ScrollPositionController>());
        // A plain object, not a component; it only takes effect once it is stored on the menu.
        StoreAnimationHandler handler = new StoreAnimationHandler();
        Set(handler, "holder", canvas.GetComponent<Animator>());
        Set(handler, "storeHolder", store.GetComponent<Animator>());
        Set(handler, "buttons", modes);
        Set(menu, "storeHandler", handler);

        Guide(canvas);
        Fader(canvas);
        Formats(canvas);
        MenuRewards(canvas);
    }

    /// <summary>
    /// Затемнение, баннер настроек (звук, музыка, вибрация, схема управления) и баннер «нет интернета».
    /// </summary>
    private static GameSettingsMenu Panels(Transform canvas)
    {
        // GameSettingsMenu owns the shared blocker and both banners, and its ClosePanels serves as
        // the close action for each of them.
        GameSettingsMenu panels = Add("Panels", canvas, typeof(GameSettingsMenu)).GetComponent<GameSettingsMenu>();
        // A full-panel Image behind the banners, shown by the settings button and hidden at start.
        panels.blocker = Add("Blocker", panels.transform, typeof(Image));
        panels.blocker.SetActive(false);

        GameSettings settings = Add("Settings", panels.transform, typeof(GameSettings)).GetComponent<GameSettings>();
        panels.settingsBanner = settings.gameObject;
        // One button each for music, sound and vibration, tagged with the SettingType the
        // GameSettings component toggles.
        settings.buttons = new[]
        {
            new SettingButton { type = SettingType.music, button = Tap("Music", settings.transform) },
            new SettingButton { type = SettingType.sound, button = Tap("Sound", settings.transform) },
            new SettingButton { type = SettingType.vibro, button = Tap("Vibration", settings.transform) }
        };
        // Each setting keeps its button's own Image, so the button's graphic is the one that
        // changes.
        foreach (SettingButton button in settings.buttons)
        {
            button.image = button.button.image;
        }

        // Four control-scheme buttons. Each index is cast to InputType, so Controls0 through
        // Controls3 map to the enum values 0 through 3.
        settings.inputButtons = new InputSelectButton[4];
        for (int i = 0; i < settings.inputButtons.Length; i++)
        {
            Button button = Tap("Controls" + i, settings.transform);
            settings.inputButtons[i] = new InputSelectButton { type = (InputType)i, button = button, image = button.image, anim = button.gameObject.AddComponent<Animator>() };
        }

        settings.info = Tap("Info", settings.transform);
        settings.flee = Tap("Flee", settings.transform);
        Tap("Close", settings.transform, panels.ClosePanels);
        // The banner is hidden until the settings button activates it.
        settings.gameObject.SetActive(false);

        panels.noInternetBanner = Add("NoInternet", panels.transform);
        // The banner's message text is set directly in code here.
        Label("Text", panels.noInternetBanner.transform).text = "No internet connection";
        Tap("Close", panels.noInternetBanner.transform, panels.ClosePanels);
        panels.noInternetBanner.SetActive(false);
        return panels;
    }

    /// <summary>
    /// Магазин энергии: кнопки за монеты, души и видео (цены в Assets/BuyCoinsEnergy.json).
    /// </summary>
    private static BuyCoinsEnergy EnergyShop(Transform canvas)
    {
        // Values fills the component, including its buttons list; the loop below creates UI only
        // for the entries that list contains.
        BuyCoinsEnergy shop = Values(Add("EnergyShop", canvas, typeof(BuyCoinsEnergy)).GetComponent<BuyCoinsEnergy>());
        shop.energyPanel = Add("Panel", shop.transform);
        foreach (BuyEnergyButtonSetup setup in shop.buttons)
        {
            // Each button is named after its setup's type and gets an amount label and a price
            // label as children.
            setup.buyButton = Tap(setup.type.ToString(), shop.energyPanel.transform);
            setup.energyAmount = Label("Amount", setup.buyButton.transform);
            setup.price = Label("Price", setup.buyButton.transform);
        }

        // Closing only hides the panel; the shop object itself stays active.
        Tap("Close", shop.energyPanel.transform, () => shop.energyPanel.SetActive(false));
        shop.energyPanel.SetActive(false);
        return shop;
    }

    /// <summary>
    /// Магазин за деньги: пакеты душ (кнопки покупки с идентификаторами товаров).
    /// </summary>
    private static RealMoneyShop MoneyShop(Transform canvas)
    {
        RealMoneyShop shop = Add("Shop", canvas, typeof(RealMoneyShop)).GetComponent<RealMoneyShop>();
        shop.panelS = Add("Panel", shop.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        // Five soul packs. For i = 0 the button is "Souls1" and the product id ends in "souls1";
        // for i = 4 they are "Souls5" and "souls5".
        IAPButton[] products = new IAPButton[5];
        for (int i = 0; i < products.Length; i++)
        {
            // The shop's internet check is the first click action on each product button.
            products[i] = Product("Souls" + (i + 1), shop.panelS.transform, "com.talrinix.free.ragwars.souls" + (i + 1), shop.CheckInternet);
        }

        Set(shop, "iappbuttons", products);
        Tap("Close", shop.panelS.transform, shop.CloseShop);
        // This button is a direct child of the canvas, which the tutorial lock lookup in Menu
        // relies on.
        Tap("OpenShop", canvas, shop.OpenShop);
        return shop;
    }

    /// <summary>
    /// Кнопка покупки: нажатие просит магазин о товаре (как кнопка IAPButton сама себя связывает).
    /// </summary>
    private static IAPButton Product(string name, Transform parent, string productId, UnityEngine.Events.UnityAction check)
    {
        // Tap registers the check first and PurchaseProduct is added after it. UnityEvent runs
        // listeners in the order they were added, so every click runs the check before the
        // purchase request.
        Button button = Tap(name, parent, check);
        IAPButton product = button.gameObject.AddComponent<IAPButton>();
        product.productId = productId;
        button.onClick.AddListener(product.PurchaseProduct);
        return product;
    }

    /// <summary>
    /// Мини-банк: баннер, предлагаемый при нехватке монет или душ, ведёт в магазин.
    /// </summary>
    private static void MiniBank(Transform canvas, RealMoneyShop shop)
    {
        // The banner offers two exits, going to the shop or closing, and both hide it first.
        MiniBank bank = Add("MiniBank", canvas, typeof(MiniBank)).GetComponent<MiniBank>();
        bank.banner = Add("Banner", bank.transform);
        Label("Text", bank.banner.transform).text = "Not enough coins or souls";
        // Hides the banner before opening the money shop, so the two do not stack.
        Tap("Shop", bank.banner.transform, () => bank.banner.SetActive(false), shop.OpenShop);
        Tap("Close", bank.banner.transform, () => bank.banner.SetActive(false));
        bank.banner.SetActive(false);
    }

    /// <summary>
    /// Стартовое и мастер-предложения (кнопка с таймером, баннер с покупкой) и восстановление покупок.
    /// </summary>
    private static void Offers(Transform canvas)
    {
        // Pack switching, pack enabling and purchase restore share the one "Offers" object.
        Transform offers = Add("Offers", canvas, typeof(PackTransition), typeof(PackEnabler), typeof(IAPRestore)).transform;
        StarterPack starter = Offer<StarterPack>("Starter", offers, PackType.Starter, "com.talrinix.free.ragwars.starter");
        Tap("Close", starter.banner.transform, starter.Close);
        MasterPack master = Offer<MasterPack>("Master", offers, PackType.Master, "com.talrinix.free.ragwars.master");
        Tap("Close", master.banner.transform, master.Close);
        // The enabler gets the starter offer first and the master offer second.
        offers.GetComponent<PackEnabler>().packs = new Pack[] { starter, master };
    }

    /// <summary>
    /// Builds one offer from two parts: a panel with the open button and timer label, and a banner
    /// with the buy button wired to the pack's own internet check. Both parts start hidden.
    /// </summary>
    private static T Offer<T>(string name, Transform offers, PackType type, string productId) where T : Pack
    {
        T pack = Add(name, offers, typeof(T)).GetComponent<T>();
        Set(pack, "type", type);
        pack.panel = Add("Panel", pack.transform);
        pack.packButton = Tap("Button", pack.panel.transform);
        Set(pack, "timerText", Label("Time", pack.panel.transform));
        pack.panel.SetActive(false);
        pack.banner = Add("Banner", pack.transform);
        Product("Buy", pack.banner.transform, productId, pack.CheckInternet);
        pack.banner.SetActive(false);
        return pack;
    }

    /// <summary>
    /// Выбор набора уровней: четыре набора, каждый покупается за монеты или души (цены в
    /// Assets/PackSelect.json).
    /// </summary>
    private static Button LevelPacks(Transform canvas)
    {
        // Values fills the component, including the four pack setups that PackButton then
        // completes with UI.
        PackSelect select = Values(Add("Packs", canvas, typeof(PackSelect)).GetComponent<PackSelect>());
        select.blocker = Add("Blocker", select.transform, typeof(Image));
        select.blocker.SetActive(false);
        select.selectPanel = Add("Panel", select.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        select.asia = PackButton(select.asia, select.selectPanel.transform);
        select.city = PackButton(select.city, select.selectPanel.transform);
        select.fantasy = PackButton(select.fantasy, select.selectPanel.transform);
        select.space = PackButton(select.space, select.selectPanel.transform);
        Tap("Close", select.selectPanel.transform, select.ClosePanel);
        // The button that opens the pack panel is also returned, so Menu can lock it during the
        // tutorial.
        select.selectButton = Tap("OpenPacks", canvas, select.ShowPanel);
        return select.selectButton;
    }

    /// <summary>
    /// Builds the UI for one pack, named after its type, and returns the same setup instance it
    /// filled. It adds coin and soul buy buttons with price labels, a select button, a "Selected"
    /// label and hidden particles.
    /// </summary>
    private static ButtonSetup PackButton(ButtonSetup setup, Transform panel)
    {
        Transform pack = Add(setup.type.ToString(), panel, typeof(Image), typeof(Animator)).transform;
        setup.buttonImage = pack.GetComponent<Image>();
        setup.anim = pack.GetComponent<Animator>();
        setup.buyCoinsButton = Tap("BuyCoins", pack);
        Label("Price", setup.buyCoinsButton.transform);
        setup.buySoulsButton = Tap("BuySouls", pack);
        Label("Price", setup.buySoulsButton.transform);
        setup.selectButton = Tap("Select", pack);
        setup.selectedText = Label("Selected", pack);
        setup.particles = Add("Particles", pack);
        setup.particles.SetActive(false);
        return setup;
    }

    /// <summary>
    /// Меню улучшений: вкладки оружия, щитов и бонусов с иконками, правая панель с полями и покупкой.
    /// </summary>
    private static void Upgrades(Transform canvas)
    {
        // The panel holds three tabs, a shared icon template and a right-hand detail panel that
        // has a finished view and an upgrading view.
        UpgradesMenu upgrades = Add("Upgrades", canvas, typeof(UpgradesMenu)).GetComponent<UpgradesMenu>();
        upgrades.menuS = Add("Panel", upgrades.transform, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        Transform panel = upgrades.menuS.transform;
        upgrades.weapons = Tab("Weapons", panel);
        upgrades.shields = Tab("Shields", panel);
        upgrades.bonuses = Tab("Bonuses", panel);
        Tap("Close", panel, upgrades.CloseUpgrades);

        // The icon template has a Button and an UpgradeIcon and is assigned as weaponIcon.
        GameObject icon = GameObject.CreatePrefab("UpgradeIcon");
        icon.AddComponent<Button>();
        icon.AddComponent<UpgradeIcon>();
        upgrades.weaponIcon = icon;

        upgrades.rightPanel = Add("Upgrade", panel, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        Transform right = upgrades.rightPanel.transform;
        // правая панель: законченное улучшение (имя, иконка со свечением, итоговые поля) и часть с
        // покупкой, которую прячет последний уровень; кнопка закрытия остаётся на самой панели
        Transform finished = Add("Finished", right).transform;
        // The finished view starts hidden.
        upgrades.finished = finished.gameObject;
        upgrades.finished.SetActive(false);
        upgrades.finishedRPName = Label("Name", finished);
        upgrades.finishedIconS = Add("Icon", finished, typeof(Image), typeof(SLayout)).GetComponent<SLayout>();
        upgrades.finishedIcon = upgrades.finishedIconS.GetComponent<Image>();
        upgrades.finishedIconEffect = Add("Glow", finished, typeof(Image), typeof(SetGlowShaderTexture));
        // Three result rows, each with an icon and an amount label under its Image.
        upgrades.finishedUpgradeFields = new Image[3];
        for (int i = 0; i < upgrades.finishedUpgradeFields.Length; i++)
        {
            upgrades.finishedUpgradeFields[i] = Add("Field" + (i + 1), finished, typeof(Image)).GetComponent<Image>();
            Add("Icon", upgrades.finishedUpgradeFields[i].transform, typeof(Image));
            Label("Amount", upgrades.finishedUpgradeFields[i].transform);
        }

        upgrades.notFinished = Add("Upgrading", right);
        // From here on, `right` points at the upgrading view, so the name, icon, fields, level and
        // buy buttons are created inside it.
        right = upgrades.notFinished.transform;
        upgrades.upgradeName = Label("Name", right);
        upgrades.icon = Add("Icon", right, typeof(Image)).GetComponent<Image>();
        upgrades.iconEffect = Add("Glow", right, typeof(Image), typeof(SetGlowShaderTexture));
        // The glow of the in-progress icon starts hidden.
        upgrades.iconEffect.SetActive(false);
        // Three rows, each with an icon, amount, progress bar and description.
        upgrades.upgradeFields = new MenuUpgradeField[3];
        for (int i = 0; i < upgrades.upgradeFields.Length; i++)
        {
            Transform row = Add("Field" + (i + 1), right, typeof(Image)).transform;
            upgrades.upgradeFields[i] = new MenuUpgradeField
            {
                image = Add("Icon", row, typeof(Image)).GetComponent<Image>(),
                amount = Label("Amount", row),
                progressBar = Add("Progress", row, typeof(Image)).GetComponent<Image>(),
                desc = Label("Description", row)
            };
        }

        upgrades.levelText = Label("Level", right);
        upgrades.buyButton = Tap("BuyCoins", right);
        upgrades.coinsText = Label("Price", upgrades.buyButton.transform);
        upgrades.buySoulsButton = Tap("BuySouls", right);
        upgrades.soulsText = Label("Price", upgrades.buySoulsButton.transform);
        // Uses rightPanel directly rather than `right`, so the close trigger sits outside both
        // views.
        upgrades.close = Add("Close", upgrades.rightPanel.transform, typeof(Image), typeof(EventTrigger)).GetComponent<EventTrigger>();
        upgrades.upgradesButton = Tap("OpenUpgrades", canvas, upgrades.OpenUpgrades);
    }

    private static UpgradeMenuItem Tab(string name, Transform panel)
    {
        // The tab header is an Image with an EventTrigger, which UpgradeMenuItem stores as its
        // title image and button.
        Transform tab = Add(name, panel, typeof(Image), typeof(EventTrigger)).transform;
        // сетка иконок вкладки: на планшете ячейки выше (Assets/UpgradesScale.json)
        UpgradesScale scale = Values(Add("Icons", tab, typeof(RectTransform), typeof(GridLayoutGroup), typeof(UpgradesScale)).GetComponent<UpgradesScale>());
        // The scaler keeps a direct reference to the grid on its own object.
        scale.grid = scale.GetComponent<GridLayoutGroup>();
        return new UpgradeMenuItem
        {
            titleImage = tab.GetComponent<Image>(),
            titleButton = tab.GetComponent<EventTrigger>(),
            groupRect = scale.GetComponent<RectTransform>()
        };
    }

    #endregion

    #region Character store

    /// <summary>
    /// Магазин героев: карусель (ScrollView с ячейками из шаблона), герои со своими данными, кнопки
    /// покупки, рекламы, игры и возврата.
    /// </summary>
    private static StoreCharacters Store(Transform canvas, UnityEngine.Events.UnityAction back)
    {
        // The store's Animator is the "storeHolder" that StoreAnimationHandler animates in Menu.
        StoreCharacters store = Add("Store", canvas, typeof(Animator), typeof(StoreCharacters)).GetComponent<StoreCharacters>();
        // All hero objects go under one container, which the store gets as its
        // "animatedCharacters".
        Transform figures = Add("Heroes", store.transform).transform;
        Set(store, "animatedCharacters", figures.gameObject);

        // герои: данные героя и его цены, фигура на витрине
        CellMaker maker = Add("Carousel", store.transform, typeof(ScrollPositionController), typeof(CellMaker), typeof(ScrollView)).GetComponent<CellMaker>();
        // Heroes.json is read from Application.dataPath and must be a JSON array. Each element
        // needs a string "characterType", which becomes the hero object's name.
        foreach (JToken hero in JArray.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Heroes.json"))))
        {
            Character character = Add((string)hero["characterType"], figures, typeof(Character)).GetComponent<Character>();
            character.data = ScriptableObject.CreateInstance<CharacterObject>();
            // The same JSON object is applied to two ScriptableObjects. FromJsonOverwrite sets
            // only the fields whose names match, so one entry feeds both the character data and
            // the store data.
            JsonUtility.FromJsonOverwrite(hero.ToString(), character.data);
            character.storeData = ScriptableObject.CreateInstance<CharacterStoreData>();
            JsonUtility.FromJsonOverwrite(hero.ToString(), character.storeData);
            // Each hero's showcase figure starts hidden.
            character.current = Add("Figure", character.transform);
            character.current.SetActive(false);
            // Heroes are added to the carousel list in file order.
            maker.all.Add(character);
        }

        // ячейка карусели: шаблон, из которого ScrollView делает ячейку на каждого героя
        GameObject cell = GameObject.CreatePrefab("Cell");
        cell.AddComponent<Animator>();
        ScrollViewCell cellView = cell.AddComponent<ScrollViewCell>();
        GameObject image = GameObject.CreatePrefab("Image");
        cellView.img = image.AddComponent<Image>();
        // SetParent with false keeps the image's local position, rotation and scale under the
        // cell.
        image.transform.SetParent(cell.transform, false);
        Set(cellView, "animator", cell.GetComponent<Animator>());
        ScrollView view = maker.GetComponent<ScrollView>();
        view.cellBase = cell;
        ScrollPositionController scroll = maker.GetComponent<ScrollPositionController>();
        // The ScrollView uses the same ScrollPositionController on the carousel object that Menu
        // finds later.
        Set(view, "scrollPositionController", scroll);

        // логотип, кнопки покупки и игры
        Set(store, "logos", new CharNames { Logo = Add("Logo", store.transform, typeof(Image)).GetComponent<Image>(), LogoTitle = Label("Title", store.transform) });
        store.buttonPoints = Tap("BuyCoins", store.transform);
        store.buttonPointText = Label("Price", store.buttonPoints.transform);
        store.buttonsSouls = Tap("BuySouls", store.transform);
        store.buttonSoulsText = Label("Price", store.buttonsSouls.transform);
        // The ad button has a count label and a fill bar image as children.
        store.buttonAds = Tap("WatchAds", store.transform);
        Set(store, "adsButtonText", Label("Count", store.buttonAds.transform));
        Set(store, "filedBarForAdsButton", Add("Bar", store.buttonAds.transform, typeof(Image)).GetComponent<Image>());
        store.buttonInstagram = Tap("Instagram", store.transform);
        store.buttonFacebook = Tap("Facebook", store.transform);
        store.buttonPlay = Tap("Play", store.transform);
        store.WinInRoulette = Add("WinInRoulette", store.transform, typeof(Image)).GetComponent<Image>();
        store.GetInDailyGift = Add("GetInDailyGift", store.transform, typeof(Image)).GetComponent<Image>();
        // Calls back into Menu through the closure passed from Menu.
        Tap("Back", store.transform, back);
        return store;
    }

    /// <summary>
    /// Указатели пошагового меню после туториалов: шаги, кнопки получения, стрелка магазина.
    /// </summary>
    private static void Guide(Transform canvas)
    {
        CustomMenuManager guide = Add("Guide", canvas, typeof(CustomMenuManager)).GetComponent<CustomMenuManager>();
        // Four hidden step pointers, Step0 through Step3.
        GameObject[] pointers = new GameObject[4];
        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i] = Add("Step" + i, guide.transform);
            pointers[i].SetActive(false);
        }

        Set(guide, "stepPointers", pointers);
        // Each string is used both as the child's name and as the member it is set into on the
        // guide, so it must match that member's name exactly.
        foreach (string part in new[] { "blocker", "dailyClaimPointer", "rouletteClaimPointer" })
        {
            GameObject pointer = Add(part, guide.transform);
            pointer.SetActive(false);
            Set(guide, part, pointer);
        }

        // Only the RectTransform of the down arrow is stored; the object starts hidden.
        GameObject arrow = Add("downArrow", guide.transform, typeof(RectTransform));
        arrow.SetActive(false);
        Set(guide, "downArrow", arrow.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Затемнение перехода между сценами с полосой загрузки.
    /// </summary>
    private static void Fader(Transform canvas)
    {
        // The fader has its own Canvas and GraphicRaycaster; the raycaster is stored on the fader.
        FaderToLevel fader = Add("Fader", canvas, typeof(Canvas), typeof(GraphicRaycaster), typeof(FaderToLevel)).GetComponent<FaderToLevel>();
        fader.raycaster = fader.GetComponent<GraphicRaycaster>();
        fader.image = Add("Image", fader.transform, typeof(Image), typeof(SLayout));
        // The fill image is a child of the fader image and serves as the loading bar.
        fader.fill = Add("Fill", fader.image.transform, typeof(Image)).GetComponent<Image>();
    }

    /// <summary>
    /// Варианты под формат экрана: фон для планшета, широкого и сверхширокого экранов и спрайт
    /// рамки под каждый формат.
    /// </summary>
    private static void Formats(Transform canvas)
    {
        // The background Image is also the one UIScaler scales.
        Transform background = Add("Background", canvas, typeof(Image), typeof(ScreenFormatUI), typeof(UIScaler)).transform;
        // One labelled object per screen format, tablet, wide and ultra-wide, for ScreenFormatUI.
        ObjectsHolder holder = new ObjectsHolder
        {
            tablet = Label("Tablet", background).gameObject,
            wide = Label("Wide", background).gameObject,
            ultraWide = Label("UltraWide", background).gameObject
        };
        holder.tablet.GetComponent<Text>().text = "4:3 layout";
        holder.wide.GetComponent<Text>().text = "16:9 layout";
        holder.ultraWide.GetComponent<Text>().text = "21:9 layout";
        // The format UI gets a single holder with all three variants.
        background.GetComponent<ScreenFormatUI>().objects = new[] { holder };
        // A scaling entry for the background image is appended to the scaler's existing list.
        background.GetComponent<UIScaler>().userInterfaces.Add(new UI { useScaling = true, image = background.GetComponent<Image>() });
    }

    #endregion

    #region Load

    /// <summary>
    /// Загрузка: лаунчер (одиночная игра или сервер), аватары героя и соперников, кнопка «назад».
    /// </summary>
    static partial void Load()
    {
        // The load scene gets its own canvas.
        Transform canvas = Add("Canvas", null, typeof(Canvas)).transform;
        // The launcher shares its object with a PhotonView.
        Launcher launcher = Add("Launcher", canvas, typeof(Photon.Pun.PhotonView), typeof(Launcher)).GetComponent<Launcher>();
        // Values fills the avatar manager before the player image and three opponent images are
        // set.
        AvatarManager avatars = Values(Add("Avatars", canvas, typeof(AvatarManager)).GetComponent<AvatarManager>());
        Set(avatars, "playerAvatar", Add("Player", avatars.transform, typeof(Image)).GetComponent<Image>());
        Image[] opponents = new Image[3];
        for (int i = 0; i < opponents.Length; i++)
        {
            opponents[i] = Add("Opponent" + (i + 1), avatars.transform, typeof(Image)).GetComponent<Image>();
        }

        Set(avatars, "opponentAvatars", opponents);
        Label("Text", canvas).text = "Loading...";
        // The back button calls the launcher's BackButton.
        Tap("Back", canvas, launcher.BackButton);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Боковая кнопка меню, которая уезжает за край и возвращается.
    /// </summary>
    private static SideButtonsAnimatorHandler Side(Button button)
    {
        // A plain object; the SLayout added to the button is what it uses to move the button.
        SideButtonsAnimatorHandler side = new SideButtonsAnimatorHandler();
        Set(side, "sButton", button.gameObject.AddComponent<SLayout>());
        return side;
    }

    #endregion
}
