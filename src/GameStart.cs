/*
 * The game's start. Unity loads the scenes and prefabs made in the editor; there are none here, so
 * this class keeps the build's scene list and, when a scene loads, puts that scene's objects in place
 * from the game's own components, and builds once the prefabs that the game instantiates. Serialized
 * fields left empty are filled by the engine as loading a scene would have (placeholders for engine
 * parts, the scene's objects for the game's components, assets for ScriptableObjects).
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class GameStart
{
    #region Fields

    /// <summary>
    /// Сцены сборки: 0 - загрузочная (SceneSelector), меню и загрузка, туториалы, уровни.
    /// </summary>
    private static readonly string[] scenes =
    {
        "Selector", "Menu", "Load", "MultiReset", "Tutorial 1", "Tutorial 2", "Tutorial_3.1", "Tutorial_3.2",
        "Asia 1", "City 1", "Space 1", "Fantasy 1", "Asia 2", "City 2", "Space 2"
    };

    #endregion

    #region Start

    [RuntimeInitializeOnLoadMethod]
    private static void Initialize()
    {
        SceneManager.buildSceneNames.Clear();
        SceneManager.buildSceneNames.AddRange(scenes);
        SceneManager.sceneLoaded += OnSceneLoaded;
        Prefabs();
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Selector":
                Selector();
                break;
            case "Menu":
                Menu();
                break;
            case "Load":
                Load();
                break;
            case "MultiReset":
                MultiReset();
                break;
            case "Tutorial 1":
            case "Tutorial 2":
            case "Tutorial_3.1":
            case "Tutorial_3.2":
                Tutorial(scene.name);
                break;
            default:
                Level(scene.name);
                OnlineMatch();
                break;
        }
    }

    // Части сцен, собираемые в других файлах этого класса: меню (с наградами), загрузка, уровни и
    // туториалы.
    static partial void Menu();
    static partial void MenuRewards(Transform canvas);
    static partial void Load();
    static partial void Level(string name);
    static partial void Tutorial(string name);
    static partial void MultiReset();
    static partial void OnlineMatch();
    static partial void Prefabs();

    #endregion

    #region Scenes

    /// <summary>
    /// Загрузочная сцена: выбор сцены, согласие GDPR, глобальный контроллер; аналитика включается
    /// после согласия.
    /// </summary>
    private static void Selector()
    {
        GameObject global = Add("GlobalController", null, typeof(AchievementListData), typeof(DailyQuestList), typeof(GlobalController), typeof(AudioManager),
            typeof(NotificationWrapper), typeof(Screenshot));
        // статистики, которые считают разные строки (оружие, уровень, герой), а не число
        Values(global.GetComponent<DailyQuestList>());
        // два источника фоновой музыки, между которыми AudioManager переходит
        global.GetComponent<AudioManager>().bgSource = new[] { global.AddComponent<AudioSource>(), global.AddComponent<AudioSource>() };
        // шансы рулетки, которые двигают реклама, покупки и поражения (живёт между сценами)
        Add("RouletteModManager", null, typeof(Ragdoll.Roulette.RouletteModManager));

        GameObject analytics = Add("Analytics", null, typeof(AnalyticsModuleManager), typeof(AnalyticsModule.DevToDevController),
            typeof(AppsFlyerController), typeof(AnalyticsModule.FacebookController), typeof(SocialShare));
        AnalyticsModuleManager manager = analytics.GetComponent<AnalyticsModuleManager>();
        manager.devToDev = analytics.GetComponent<AnalyticsModule.DevToDevController>();
        manager.appsFlyer = analytics.GetComponent<AppsFlyerController>();
        manager.facebook = analytics.GetComponent<AnalyticsModule.FacebookController>();
        manager.facebook.share = analytics.GetComponent<SocialShare>();
        analytics.SetActive(false);

        Set(Add("SceneSelector", null, typeof(SceneSelector), typeof(SelectorEnabler)).GetComponent<SelectorEnabler>(), "objects", new[] { analytics });

        // панель согласия: заголовок, текст и кнопки «принять», «читать», «отказаться»
        GDPR gdpr = Add("GDPR", null, typeof(Canvas), typeof(GDPR)).GetComponent<GDPR>();
        Transform panel = Add("Panel", gdpr.transform, typeof(Image), typeof(SLayout)).transform;
        gdpr.panel = panel.GetComponent<SLayout>();
        gdpr.title = Label("Title", panel);
        gdpr.mainText = Label("Text", panel);
        gdpr.acceptButton = Label("Text", Tap("Accept", panel, gdpr.Accept).transform);
        gdpr.readButton = Label("Text", Tap("Read", panel, gdpr.Read).transform);
        Tap("Decline", panel, gdpr.Decline);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Объект сцены с компонентами, дочерний для parent.
    /// </summary>
    private static GameObject Add(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }

        return go;
    }

    /// <summary>
    /// Надпись (Text), дочерняя для parent.
    /// </summary>
    private static Text Label(string name, Transform parent)
    {
        return Add(name, parent, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// Кнопка, дочерняя для parent, с обработчиками нажатия, как их связал бы редактор.
    /// </summary>
    private static Button Tap(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = Add(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        foreach (UnityAction action in onClick)
        {
            button.onClick.AddListener(action);
        }

        return button;
    }

    /// <summary>
    /// Значения, которые редактор хранил для этого компонента: в сцене — файл Assets/&lt;тип&gt;.json,
    /// в префабе prefab — Assets/&lt;тип&gt;/&lt;prefab&gt;.json.
    /// </summary>
    private static T Values<T>(T component, string prefab = null) where T : Component
    {
        string file = prefab == null ? typeof(T).Name + ".json" : Path.Combine(typeof(T).Name, prefab + ".json");
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.dataPath, file)), component);
        return component;
    }

    /// <summary>
    /// Значение сериализованного поля, как его задал бы редактор (и для закрытых полей, и для полей базовых классов).
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType;
        }

        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
    }

    #endregion
}
