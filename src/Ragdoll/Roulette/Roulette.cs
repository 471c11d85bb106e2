/*
 * Runs one roulette spin as a timed sequence and then pays out the prize. Spine starts SpineIE,
 * which waits, asks the table for an item based on the player's energy, triggers the wheel
 * animation and hands the item to SpineWaiter, which plays the win effect and calls OpenBanner.
 * OpenBanner fills in and scales in the prize banner and only then wires the claim buttons to
 * Claim. Claim updates the table's counters, grants the item through GetPrize (directly or behind
 * a rewarded video) and closes the banner. PlayerGlobalSettings.Instance.CustomMenu is read at
 * every stage to switch amounts, buttons and menu calls for the Roulette and Gift states.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SquadEngine;
using System;
using UnityEngine.UI.Extensions;
using GiftsTransitions;


#pragma warning disable 0108

namespace Ragdoll.Roulette
{
    /// <summary>
    /// Roulette itself
    /// </summary>
    public class Roulette : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Wheel animator: SpineIE sets its Spine trigger and speed, and CloseBanner rebinds it two
        /// seconds after the banner is gone so the next spin starts from the initial pose.
        /// </summary>
        [SerializeField]
        private Animator content; //spine
        /// <summary>
        /// Applied to content.speed on every spin, right after the trigger is set.
        /// </summary>
        [SerializeField]
        private float AnimationSpeed = 1;
        /// <summary>
        /// Explosion animator; it is hidden and rebound in Start and after each close, and shown
        /// only when SpineWaiter reaches the win moment.
        /// </summary>
        [SerializeField]
        private Animator WinEffect;

        [Space(10)]
        [SerializeField]
        private Image visibleArea;

        /// <summary>
        /// Source of the drawn item, of the groups whose counters Claim updates, and of the picked
        /// skins and level pack used when granting.
        /// </summary>
        [SerializeField]
        public RouletteTable table;

        [SerializeField]
        private GiftsUITransitions transitions;

        [SerializeField]
        private WinCharacter winCharacter;

        /// <summary>
        /// Gates the cell sound in OnTriggerEnter; nothing here sets it, so its value comes from
        /// outside this class.
        /// </summary>
        internal bool isBannerActive = false;

        /// <summary>
        /// Hashed once so SetTrigger does not convert the name string on every spin.
        /// </summary>
        private readonly int SpineTrigger = Animator.StringToHash("Spine");
        private readonly int ExplosionEffect = Animator.StringToHash("Explosion");
        #endregion
        //----------------------------------------------------------------------------------

        #region PrizeBunner

        [SerializeField, Header("Prize Banner")]
        private SLayout prizeBanner;
        /// <summary>
        /// Duration used for both the scale-in in OpenBanner and the scale-out in CloseBanner.
        /// </summary>
        [SerializeField]
        private float scaleAnimTime;

        [SerializeField]
        private Image prizeImg;

        [SerializeField]
        private GameObject coin1;

        [SerializeField]
        private GameObject coin2;

        [SerializeField]
        private GameObject souls;

        [SerializeField]
        private GameObject blood;

        [SerializeField]
        private Text prizeAmountText;

        [SerializeField]
        private Text prizeAmountTextSecond;

        [SerializeField]
        private Button claimButton;

        [SerializeField]
        private Button claimXTwoButton;
        #endregion
        //----------------------------------------------------------------------------------

        #region Methods

        // Start is called before the first frame update
        void Start()
        {
            // Banner and win effect start hidden; the effect is rebound so its first Explosion
            // trigger plays from the beginning.
            prizeBanner.gameObject.SetActive(false);
            WinEffect.gameObject.SetActive(false);
            WinEffect.Rebind();
        }

        //Спрятать баннер приза, перезапустить анимацию лепестка рулетки
        private void CloseBanner(SLayout banner)
        {
            // Listeners are removed before the scale-out starts, so a second tap during the
            // closing animation cannot claim the same item again.
            claimButton.onClick.RemoveAllListeners();
            claimXTwoButton.onClick.RemoveAllListeners();
            // A running open animation is cancelled first so the two scale tweens do not fight
            // over banner.scale.
            if (banner.isAnimating)
                banner.CancelAnimations();
            // After the banner shrinks to zero it is deactivated, the wheel is rebound after a
            // delay, and the win effect is hidden and reset for the next spin.
            prizeBanner.Animate(scaleAnimTime, () => banner.scale = 0, () =>
            {
                banner.gameObject.SetActive(false);
                StartCoroutine(RebindContent(scaleAnimTime, content));
                WinEffect.gameObject.SetActive(false);
                WinEffect.Rebind();
            });

            // In the Roulette or Gift state, closing the banner also logs the matching tutorial
            // step and tells the custom menu manager to claim; FindObjectOfType is assumed to find
            // one in the scene.
            if (PlayerGlobalSettings.Instance.CustomMenu == (int)States.Roulette || PlayerGlobalSettings.Instance.CustomMenu == (int)States.Gift)
            {
                switch (PlayerGlobalSettings.Instance.CustomMenu)
                {
                    case (int)States.Roulette:
                        AnalyticsModuleManager.instance?.devToDev.LogTutorialStep((int)TutorialSteps.SeventyLevelOpenRoulette);
                        break;
                    case (int)States.Gift:
                        AnalyticsModuleManager.instance?.devToDev.LogTutorialStep((int)TutorialSteps.SeventyLevelOpenGift);
                        break;
                }

                CustomMenu.CustomMenuManager customMenuManager = GameObject.FindObjectOfType<CustomMenu.CustomMenuManager>();
                customMenuManager.Claim();
                customMenuManager.TurnClaim(false, false);
            }
            // The preview character shown for skin prizes is removed on every close, whatever the
            // prize was.
            winCharacter.DestroyCharacter();
        }

        //Отображение банера с призом
        private void OpenBanner(SLayout banner, Item item) //опен-закрытие анимируются однотипно
        {
            // The banner is activated and its icon and texts set before the scale-in starts, so
            // the content is already correct when it becomes visible.
            banner.gameObject.SetActive(true);
            SetupPrizeBunnerReward(item);
            prizeAmountText.text = "获得 " + item.count.ToString() + " " + item.groupType + " !"; //amount
            // The second text shows "+count" only for the 金币, 灵力 and 能量 groups once CustomMenu is
            // at least 5; lower states override the texts below.
            if(PlayerGlobalSettings.Instance.CustomMenu >=5)
            {
                if (item.groupType == GroupType.金币 || item.groupType == GroupType.灵力
                || item.groupType == GroupType.能量)
                {
                    prizeAmountTextSecond.text = "+" + item.count.ToString();
                }
                else
                    prizeAmountTextSecond.text = "";
            }
            else if(PlayerGlobalSettings.Instance.CustomMenu == (int)States.Roulette)
            {
                // In the Roulette state the item itself is changed to 2000, so the later Claim and
                // GetPrize grant 2000, or 4000 when doubled, whatever the table drew.
                item.count = 2000;
                prizeAmountTextSecond.text = "+2000";
                prizeAmountText.text = "获得 " + 2000 + " " + item.groupType + " !";
            }
            else if(PlayerGlobalSettings.Instance.CustomMenu == (int)States.Gift)
            {
                // In the Gift state only the texts say 5; item.count is left as drawn and is what
                // GetPrize actually grants.
                prizeAmountTextSecond.text = "+5";
                prizeAmountText.text = "获得 " + 5 + " " + item.groupType + " !";
            }
            if (banner.isAnimating)
                banner.CancelAnimations();
            // Claim listeners are attached only in the completion callback, so the buttons do
            // nothing until the banner has fully scaled in.
            banner.Animate(scaleAnimTime, () => banner.scale = 1,() =>
            {
                claimButton.onClick.RemoveAllListeners();
                claimButton.onClick.AddListener(() => Claim(item, false));

                claimXTwoButton.onClick.RemoveAllListeners();
                // Without network the double button is hidden here, overriding the visibility
                // SpineIE chose, because doubling depends on a rewarded video.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    claimXTwoButton.gameObject.SetActive(false);
                else
                    claimXTwoButton.onClick.AddListener(() => Claim(item, true));

                // For skin prizes the character preview uses the common or the special pick from
                // the table, matching the choice GetPrize makes when unlocking.
                if (item.groupType == GroupType.皮肤)
                {
                    if (item.itemType == ItemType.common)
                        winCharacter.SetCharacter(table.GetPickedCharacter().characterType);
                    else
                        winCharacter.SetCharacter(table.GetPickedSpecialCharacter().characterType);
                }

                if (PlayerGlobalSettings.Instance.CustomMenu == (int)States.Roulette)
                    GameObject.FindObjectOfType<CustomMenu.CustomMenuManager>().TurnClaim(false, true);
            });

        }

        //Показывает на баннере картинку, подходящую к призу
        private void SetupPrizeBunnerReward(Item item)
        {
            // A 700 boundary picks the coin icon: a 金币 prize of 700 shows coin2, one of 699 shows
            // coin1.
            if (item.groupType == GroupType.金币 && item.count >= 700)
            {
                coin1.SetActive(false);
                coin2.SetActive(true);
                souls.SetActive(false);
                blood.SetActive(false);
            }
            else if (item.groupType == GroupType.金币 && item.count < 700)
            {
                coin1.SetActive(true);
                coin2.SetActive(false);
                souls.SetActive(false);
                blood.SetActive(false);
            }
            else if (item.groupType == GroupType.能量)
            {
                coin1.SetActive(false);
                coin2.SetActive(false);
                souls.SetActive(false);
                blood.SetActive(true);
            }
            else if (item.groupType == GroupType.灵力)
            {
                coin1.SetActive(false);
                coin2.SetActive(false);
                souls.SetActive(true);
                blood.SetActive(false);
            }
            else
            {
                // Any other group shows none of the four icons.
                coin1.SetActive(false);
                coin2.SetActive(false);
                souls.SetActive(false);
                blood.SetActive(false);
            }
        }

        //Ждет 2 секунды, выбирает приз, запускает анимацию рулетки и ожидание баннера с призом
        private IEnumerator SpineIE()
        {
            // Hidden again in case a previous banner was left active.
            prizeBanner.gameObject.SetActive(false);
            yield return new WaitForSeconds(2f);
            // The drawn entry is wrapped in a new Item, so OpenBanner changing its count does not
            // touch the entry kept by the table.
            Item item = new Item(table.GetItem(PlayerGlobalSettings.Instance.Energy));

            content.SetTrigger(SpineTrigger);
            content.speed = AnimationSpeed;
            // The double button is hidden for 史诗皮肤和关卡礼包 and 皮肤 prizes and when CustomMenu is 3 or
            // less; if Instance is null the lifted comparison is false and that last test does not
            // hide it.
            if (item != null && item.groupType == GroupType.史诗皮肤和关卡礼包 || (item!=null && item.groupType == GroupType.皮肤) || PlayerGlobalSettings.Instance?.CustomMenu <= 3)
                claimXTwoButton.gameObject.SetActive(false);
            else
                claimXTwoButton.gameObject.SetActive(true);

            // Runs as its own coroutine, so SpineIE ends here while the eight-second wait
            // continues.
            StartCoroutine(SpineWaiter(item));
            //Открывание банера теперь реализовано в SpineWaiter (Кода крутятся 8 секунд и потом анимация дополнительного неонового слоя)
        }

        /// <summary>
        /// Entry point for a spin: about 2 s in SpineIE plus 8.65 s in SpineWaiter pass before the
        /// banner starts to scale in.
        /// </summary>
        internal void Spine()
        {
            StartCoroutine(SpineIE());
            // In the Roulette or Gift state the custom menu is switched off while the wheel turns.
            if(PlayerGlobalSettings.Instance.CustomMenu== (int)States.Roulette
                || PlayerGlobalSettings.Instance.CustomMenu == (int)States.Gift)
                GameObject.FindObjectOfType<CustomMenu.CustomMenuManager>().Turn(false);

            //Achievements
            PlayFabStats.instance?.IncrementLocalStat(StatName.roulette, 1, true);
            // Stats, achievements and the daily quest counter are updated when the spin starts,
            // not when the prize is claimed.
            PlayFabStats.instance?.ShowNewAchievements();
            
            //Daily
            DailyQuestData.Instance?.AddStatistic(DailyStatName.takeRoulette, 1);
        }

        /// <summary>
        /// Wait till we reset all items in Roulette and open banner with prize
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private IEnumerator SpineWaiter(Item item)
        {
            // Fixed wait for the wheel animation; changing AnimationSpeed does not shorten or
            // lengthen it.
            yield return new WaitForSeconds(8f);
            WinEffect.gameObject.SetActive(true);
            WinEffect.SetTrigger(ExplosionEffect);
            AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles.roulettePrizeAudio);
            // Gives the explosion 0.65 s to play before the banner appears over it.
            yield return new WaitForSeconds(0.65f); // animation  time
            OpenBanner(prizeBanner, item);
        }

        /// <summary>
        /// Both claim buttons end here; the table's counters are updated before the reward branch,
        /// so they advance even when the double claim stops for lack of network.
        /// </summary>
        private void Claim(Item item, bool isDouble)
        {
            AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles.click);
            item.IncrementGoods();
            // The group whose type matches the won item also gets its goods counter raised.
            Group boostGroup = table.groups.FirstOrDefault(a => a.groupType == item.groupType);
            boostGroup.IncrementGoods();

            //Из-за крайне кривой реализации алгоритма Догнатки приходится увеличивать DelayTries крайне неестественным образом
            foreach (var g in table.groups)
            {
                // Every group and every item in every group, the won one included, has its tries
                // raised and then CheckAndSet called, in that order.
                g.IncrementTries();
                g.CheckAndSet();
                foreach (var i in g.itemsInGroup)
                {
                    i.IncrementTries();
                    i.CheckAndSet();
                }
            }

            if (isDouble)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // The grant with doubling is handed to ShowVideoForReward as the callback
                    // rather than run here.
                    System.Action action = new Action(() => { GetPrize(item, true); });
                    AdsModel.Instance.ShowVideoForReward(action);
                    transitions.ActivateSlidePlane(false);
                }
                else
                {
                    // Offline, the no-internet screen opens and the method returns early, leaving
                    // the banner open with the normal claim button still wired.
                    transitions.gameSettingsMenu.OpenNoInternet();
                    return;
                }
            }
            else
            {
                GetPrize(item);
                transitions.ActivateSlidePlane(false);
            }          

            // Reached after either a direct grant or handing off the video callback.
            CloseBanner(prizeBanner);
        }

        //чтобы работали звуки пролета ячеек
        private void OnTriggerEnter(Collider other)
        {
            // Plays the cell sound only for colliders on layer 20 and only while isBannerActive is
            // set.
            if (other.gameObject.layer == 20 && isBannerActive)
                AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles.rouletteCellAudio);
        }

        /// <summary>
        /// Grants the item; isDoubleReward multiplies the amount by two, e.g. 150 becomes 300.
        /// </summary>
        private void GetPrize(Item item, bool isDoubleReward = false)
        {
            // The matching chance counters in RouletteModManager are lowered before anything is
            // granted.
            ResetModifications(item);
            RewardType rewardType = item.type;

            if(isDoubleReward)
            {
                AnalyticsModuleManager.instance?.devToDev.IncrementDPRoulette();
            }

            switch (item.groupType)
            {
                case GroupType.金币:
                    // add points to main menu's currency
                    CoinsHandler handler = FindObjectOfType<CoinsHandler>();
                    // With a CoinsHandler in the scene the coins go through its animation; without
                    // one, Points is raised, the click sound played and the settings saved
                    // directly.
                    if (handler != null)
                    {
                        if (!isDoubleReward)
                        {
                            handler.AddCoinsAnimation(item.count, true);
                        }
                        
                        else
                        {
                            int totalAmount = item.count * 2;
                            handler.AddCoinsAnimation(totalAmount, true);
                        }
                    }
                    else
                    {
                        if (!isDoubleReward)
                        {
                            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);
                            PlayerGlobalSettings.Instance.Points += item.count;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                        else
                        {
                            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);
                            int totalAmount = item.count * 2;
                            PlayerGlobalSettings.Instance.Points += totalAmount;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                    }
                    break;
                case GroupType.能量:
                    // In the Gift state a 能量 prize grants nothing here.
                    if (PlayerGlobalSettings.Instance.CustomMenu == (int)States.Gift)
                        break;
                    EnergyHandler energyHandler = FindObjectOfType<EnergyHandler>();
                    // With an EnergyHandler present it adds the energy; otherwise Energy is raised
                    // and saved directly.
                    if (energyHandler != null)
                    {
                        if (!isDoubleReward)
                            energyHandler.AddEnergyRouletteAndDaily((item.count));
                        else
                        {
                            int totalAmount = item.count * 2;
                            energyHandler.AddEnergyRouletteAndDaily(totalAmount);
                        }
                    }
                    else
                    {
                        if (!isDoubleReward)
                        {
                            AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles?.addEnergy);
                            PlayerGlobalSettings.Instance.Energy += item.count;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                        else
                        {
                            AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles?.addEnergy);
                            int totalAmount = item.count * 2;
                            PlayerGlobalSettings.Instance.Energy += totalAmount;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                    }
                    break;
                case GroupType.灵力:
                    SoulsHandler soulsHandler = FindObjectOfType<SoulsHandler>();
                    // Same pattern for 灵力: SoulsHandler animation if found, else Souls is raised
                    // and saved.
                    if (soulsHandler != null)
                    {
                        if (!isDoubleReward)
                        {
                            soulsHandler.AddSoulsAnimation(item.count, true);
                        }
                        else
                        {
                            int totalAmount = item.count * 2;
                            soulsHandler.AddSoulsAnimation(totalAmount, true);
                        }
                    }
                    else
                    {
                        if (!isDoubleReward)
                        {
                            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);
                            PlayerGlobalSettings.Instance.Souls += item.count;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                        else
                        {
                            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);
                            int totalAmount = item.count * 2;
                            PlayerGlobalSettings.Instance.Souls += totalAmount;
                            PlayerGlobalSettings.Instance.SaveToDefaultPath();
                        }
                    }
                    break;
                case GroupType.史诗皮肤和关卡礼包:
                    // A level pack is added to OpenedPacks only when the item's reward type is
                    // levelPacks and the table reports a closed pack; otherwise the prize grants
                    // nothing.
                    if (rewardType == RewardType.levelPacks && table.hasClosedLevelPack)
                    {
                        PlayerGlobalSettings.Instance.OpenedPacks.Add(table.closedLevelPack);
                        PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    }
                    break;

                // Common items unlock and save the table's picked character, rare items its picked
                // special character; any other item type grants nothing.
                case GroupType.皮肤:
                    //Если выпала не нереальная величина, то выпало открытие нового скина
                    if (item.itemType == ItemType.common)
                    {
                        UnityEngine.UI.Extensions.CharacterStore.CharacterObject pickedCharacter = table.GetPickedCharacter();
                        if (!pickedCharacter.isUnlocked)
                        {
                            pickedCharacter.isUnlocked = true;
                            LoadManager.SaveCharacterData(pickedCharacter);
                        }
                        else
                        {
                            pickedCharacter.isUnlocked = true;
                            LoadManager.SaveCharacterData(pickedCharacter);
                        }
                    }
                    else if (item.itemType == ItemType.rare)
                    {
                        UnityEngine.UI.Extensions.CharacterStore.CharacterObject pickedCharacter = table.GetPickedSpecialCharacter();
                        if (!pickedCharacter.isUnlocked)
                        {
                            pickedCharacter.isUnlocked = true;
                            LoadManager.SaveCharacterData(pickedCharacter);
                        }
                        else
                        {
                            pickedCharacter.isUnlocked = true;
                            LoadManager.SaveCharacterData(pickedCharacter);
                        }
                    }
                    break;
            }
        }
        #endregion
        //----------------------------------------------------------------------------------

        #region Special Methods
        private IEnumerator RebindContent(float time, Animator animatorToRebind)
        {
            // The delay is a fixed 2 s so the scale-out can finish before the animator jumps back
            // to its start pose.
            yield return new WaitForSeconds(2f); // Rebind after some time
            animatorToRebind.Rebind();
        }
        
        //Уменьшает показатели выдачи приза отдельных групп, приз которых был выдан
        private void ResetModifications(Item item)
        {
            // Rare items lower the ad-shown chance for their group; common items lower a counter
            // chosen by group, and for 奖金 only counts of 1 or 3 change anything.
            if (item.itemType == ItemType.rare)
                RouletteModManager.instance.DecreaseShowedAdsChance(item.groupType);
            if(item.itemType == ItemType.common)
            {
                if(item.groupType== GroupType.奖金)
                {
                    if (item.count == 1) RouletteModManager.instance.DecreaseOnePremium();
                    else if (item.count == 3) RouletteModManager.instance.DecreaseThreePremium();
                }
                else if (item.groupType == GroupType.能量) RouletteModManager.instance.DecreaseEnergy();
                else if (item.groupType == GroupType.史诗皮肤和关卡礼包) RouletteModManager.instance.DecreaseElite();
                else if (item.groupType == GroupType.皮肤) RouletteModManager.instance.DecreaseSkin();
            }
        }
        #endregion
        //----------------------------------------------------------------------------------
    }
}

namespace GiftsTransitions
{
    
    /// <summary>
    /// Serializable wrapper so Unity can store the list of RouletteTime entries in inspector data.
    /// </summary>
    [Serializable]
    internal class RouletteTimes
    {
        [SerializeField]
        internal List<RouletteTime> rouletteTimes = new List<RouletteTime>();
    }
    /// <summary>
    /// One entry holding a duration in minutes, settable by the inspector or through the
    /// constructor.
    /// </summary>
    [Serializable]
    internal class RouletteTime
    {
        [SerializeField]
        internal float timeInMinutes;
        internal RouletteTime(float _timeInMinutes)
        {
            timeInMinutes = _timeInMinutes;
        }
    }
}
