/*
 * The menu's rewards, as the editor's Menu scene held them: the roulette (its wheel, prize banner,
 * button and timer, with GiftsUITransitions deciding when it may spin), the daily banner (seven days
 * and the claim buttons), the daily quests' and the achievements' screens with their row prefabs and
 * the new-achievements panel, and the cross-promotion button. The values the editor
 * kept are the asset files Assets/<Type>.json (Values).
 */
using System.Collections.Generic;
using DailyReward;
using GiftsTransitions;
using Ragdoll.Roulette;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameStart
{
    // Префабы наград строятся один раз: строки экранов, значки новых наград, фигура выигранного героя.
    private static AchievementConstruct achievementRow;
    private static QuestConstruct questRow;
    private static GameObject[] newRewardIcons;
    private static GameObject winAvatar;

    static partial void MenuRewards(Transform canvas)
    {
        RouletteParts(canvas);
        DailyParts(canvas);
        AchievementParts(canvas);
        Values(Add("CrossPromotion", canvas, typeof(Image), typeof(Button), typeof(LavaNativeAdButtonCustomization)).GetComponent<LavaNativeAdButtonCustomization>());
    }

    #region Roulette

    /// <summary>
    /// Колесо с карточками, баннер приза с кнопками получения, кнопка и таймер рулетки.
    /// </summary>
    private static void RouletteParts(Transform canvas)
    {
        GameObject rouletteObject = Add("Roulette", canvas, typeof(Animator), typeof(Roulette));
        Roulette roulette = Values(rouletteObject.GetComponent<Roulette>());
        Transform wheel = Add("Wheel", rouletteObject.transform, typeof(RouletteWheel)).transform;
        List<Image> cards = new List<Image>();
        for (int i = 0; i < 6; i++)
        {
            cards.Add(Add("Card " + (i + 1), wheel, typeof(Image)).GetComponent<Image>());
        }
        Set(roulette.table, "allCards", cards);

        Transform banner = Add("PrizeBanner", rouletteObject.transform, typeof(Image), typeof(SLayout)).transform;
        Set(roulette, "prizeBanner", banner.GetComponent<SLayout>());
        Set(roulette, "prizeAmountText", Add("Prize", banner, typeof(Text)).GetComponent<Text>());
        Set(roulette, "prizeAmountTextSecond", Add("Amount", banner, typeof(Text)).GetComponent<Text>());
        Set(roulette, "claimButton", Add("Claim", banner, typeof(Image), typeof(Button)).GetComponent<Button>());
        Set(roulette, "claimXTwoButton", Add("ClaimTwice", banner, typeof(Image), typeof(Button)).GetComponent<Button>());

        // герой, выигранный в рулетке, показывается одной и той же фигурой
        if (winAvatar == null)
        {
            winAvatar = GameObject.CreatePrefab("WinAvatar");
            winAvatar.AddComponent<Animator>();
            Resources.Register("WinAvatar", winAvatar);
        }
        Values(Add("WinCharacter", banner, typeof(WinCharacter)).GetComponent<WinCharacter>());

        GiftsUITransitions transitions = Values(Add("GiftsUITransitions", canvas, typeof(GiftsUITransitions)).GetComponent<GiftsUITransitions>());
        Set(transitions, "rouletteButton", Add("RouletteButton", canvas, typeof(Image), typeof(Button)).GetComponent<Button>());
        GameObject timerHolder = Add("RouletteTimer", canvas, typeof(Image));
        Set(transitions, "rouletteTimerHolder", timerHolder.GetComponent<Image>());
        Set(transitions, "timer", Add("Time", timerHolder.transform, typeof(Text)).GetComponent<Text>());
        GameObject connection = Add("ConnectionAnimation", canvas);
        connection.SetActive(false);
        transitions.ConnectionAnimation = connection;
    }

    #endregion

    #region Daily reward

    /// <summary>
    /// Баннер ежедневной награды: семь дней, подарки и кнопки получения.
    /// </summary>
    private static void DailyParts(Transform canvas)
    {
        GameObject banner = Add("DailyReward", canvas, typeof(Customizer));
        Customizer customizer = banner.GetComponent<Customizer>();
        for (int i = 0; i < 7; i++)
        {
            customizer.days.Add(DayParts("Day " + (i + 1), banner.transform));
        }

        DailyRewardComponent daily = Values(Add("Gifts", banner.transform, typeof(DailyRewardComponent)).GetComponent<DailyRewardComponent>());
        daily.button = Add("Claim", banner.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        daily.button.onClick.AddListener(daily.Claim);
        daily.doubleButton = Add("ClaimTwice", banner.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        daily.doubleButton.onClick.AddListener(daily.ClaimDouble);
        daily.adsButton = Add("NextDay", banner.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        daily.adsButton.onClick.AddListener(daily.NextDayForVideo);
        daily.TextForTimer = Add("Time", banner.transform, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// День баннера: обычное и выбранное окно, каждое со своей иконкой, количеством и номером дня.
    /// </summary>
    private static Day DayParts(string name, Transform banner)
    {
        Day day = Add(name, banner, typeof(Day)).GetComponent<Day>();
        Transform normal = Add("Normal", day.transform, typeof(Image)).transform;
        day.rewardNormal = normal.GetComponent<Image>();
        day.rewardNormalIcon = Add("Icon", normal, typeof(Image)).GetComponent<Image>();
        day.rewardAmountNormal = Add("Amount", normal, typeof(Text)).GetComponent<Text>();
        day.dayNormal = Add("Day", normal, typeof(Text)).GetComponent<Text>();
        day.normalTextMiniWindow = Add("Window", normal, typeof(Image)).GetComponent<Image>();
        Transform selected = Add("Selected", day.transform, typeof(Image)).transform;
        day.rewardSelected = selected.GetComponent<Image>();
        day.rewardSelectedIcon = Add("Icon", selected, typeof(Image)).GetComponent<Image>();
        day.rewardAmountSelected = Add("Amount", selected, typeof(Text)).GetComponent<Text>();
        day.daySelected = Add("Day", selected, typeof(Text)).GetComponent<Text>();
        day.selectedTextMiniWindow = Add("Window", selected, typeof(Image)).GetComponent<Image>();
        return day;
    }

    #endregion

    #region Quests and achievements

    /// <summary>
    /// Экраны заданий и достижений со строками, панель новых достижений.
    /// </summary>
    private static void AchievementParts(Transform canvas)
    {
        GameObject listObject = Add("AchievementList", canvas, typeof(SLayout), typeof(AchievementList));
        AchievementList list = Values(listObject.GetComponent<AchievementList>());
        GameObject slidePlane = Add("SlidePlane", listObject.transform);
        slidePlane.SetActive(false);
        list.slidePlane = slidePlane;
        // новые уровни отмечаются на кнопке достижений меню
        list.redButton = Object.FindObjectOfType<GameSettingsMenu>()?.achievementsRedButton;
        if (achievementRow == null)
        {
            achievementRow = AchievementRow();
            questRow = QuestRow();
            newRewardIcons = new[]
            {
                AchievementIcon("Bronze"), AchievementIcon("Silver"), AchievementIcon("Gold"), AchievementIcon("QuestIcon"),
                GameObject.CreatePrefab("IconHolder")
            };
        }
        list.achievementRow = achievementRow;
        list.achievementRows = Add("AchievementRows", listObject.transform).transform;
        list.questRow = questRow;
        list.questRows = Add("QuestRows", canvas).transform;
        // кнопки меню открывают экраны с нынешними строками
        canvas.Find("OpenQuests").GetComponent<Button>().onClick.AddListener(list.CreateQuestRows);
        canvas.Find("OpenAchievements").GetComponent<Button>().onClick.AddListener(list.CreateAchievementRows);

        // панель новых достижений: значки уровней и заданий в своих рядах
        GameObject panel = Add("NewAchievements", canvas, typeof(Image), typeof(SLayout), typeof(VerticalLayoutGroup));
        list.newAchPanel = panel.GetComponent<SLayout>();
        list.vertGroup = panel.GetComponent<VerticalLayoutGroup>();
        list.achLayout = Add("AchievementIcons", panel.transform).transform;
        list.questLayout = Add("QuestIcons", panel.transform, typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>();
        list.bronze = newRewardIcons[0];
        list.silver = newRewardIcons[1];
        list.gold = newRewardIcons[2];
        list.questIcon = newRewardIcons[3];
        list.iconHolder = newRewardIcons[4];
    }

    /// <summary>
    /// Строка экрана достижений: название, описание и три уровня, у каждого своя кнопка получения и
    /// группа кнопки «ещё за видео».
    /// </summary>
    private static AchievementConstruct AchievementRow()
    {
        GameObject row = GameObject.CreatePrefab("AchievementRow");
        AchievementConstruct construct = row.AddComponent<AchievementConstruct>();
        construct.icon = Part<Image>("Icon", row);
        construct.achName = Part<Text>("Name", row);
        construct.description = Part<Text>("Description", row);
        construct.tier1 = TierPanel("Tier1", row);
        construct.tier2 = TierPanel("Tier2", row);
        construct.tier3 = TierPanel("Tier3", row);
        return construct;
    }

    private static AchievementTierPanel TierPanel(string name, GameObject row)
    {
        GameObject tier = Part<Transform>(name, row).gameObject;
        GameObject more = Part<Transform>("ClaimMore", tier).gameObject;
        return new AchievementTierPanel
        {
            tierIcon = Part<Image>("Icon", tier),
            coinPrize = Part<Text>("Coins", tier),
            soulsPrize = Part<Text>("Souls", tier),
            progress = Part<Image>("Progress", tier),
            totalPts = Part<Text>("Points", tier),
            pts = Part<Text>("Reached", tier),
            claimButton = Part<Button>("Claim", tier),
            claimMoreBut = Part<Button>("Button", more),
            disabledBlock = Part<Image>("Disabled", tier)
        };
    }

    /// <summary>
    /// Строка экрана заданий; её пустые поля заполняются при создании строки.
    /// </summary>
    private static QuestConstruct QuestRow()
    {
        return GameObject.CreatePrefab("QuestRow").AddComponent<QuestConstruct>();
    }

    /// <summary>
    /// Значок новой награды: картинки и подпись, аниматор и слой для исчезновения.
    /// </summary>
    private static GameObject AchievementIcon(string name)
    {
        GameObject icon = GameObject.CreatePrefab(name);
        icon.AddComponent<Animator>();
        icon.AddComponent<SLayout>();
        AchievementIcon achievementIcon = icon.AddComponent<AchievementIcon>();
        achievementIcon.images = new[] { Part<Image>("Image", icon) };
        achievementIcon.text = Part<Text>("Name", icon);
        return icon;
    }

    /// <summary>
    /// Часть префаба: дочерний шаблон с компонентом T.
    /// </summary>
    private static T Part<T>(string name, GameObject parent) where T : Component
    {
        GameObject part = GameObject.CreatePrefab(name);
        part.transform.SetParent(parent.transform, false);
        return typeof(T) == typeof(Transform) ? part.transform as T : part.AddComponent<T>();
    }

    #endregion
}
