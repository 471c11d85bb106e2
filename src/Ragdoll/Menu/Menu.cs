/*
 * Drives the main menu: it slides side buttons in and out, opens and closes the character store
 * and the daily bonus banner, handles Escape and picks the store scroll position. Much of this is
 * gated by PlayerGlobalSettings.Instance.CustomMenu. At 0 the daily bonus goes through the custom
 * menu manager, and at 2 the store scrolls to one fixed hero. At 4 or more the energy UI shows and
 * the store can be closed, and at 5 or more internet checks apply. Start counts menu entries and
 * records the first play date, from the server when online. Some state changes wait one or two
 * seconds in coroutines.
 */
using System;
using System.Collections;
using Server.Time;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;
using static NotificationManagerNonNative;
namespace Ragdoll.Menu
{
    internal class Menu : MonoBehaviour
    {
        [Header("Open arrows and place cursor over names.")]
        [SerializeField] internal SideButtonsAnimatorHandler Settings;
        [SerializeField] internal SideButtonsAnimatorHandler Quests;
        [SerializeField] internal SideButtonsAnimatorHandler Achievements;
        [SerializeField] internal SideButtonsAnimatorHandler characterStoreBackButton;
        [SerializeField] float hideTime;
        [SerializeField] float buttonOffset;
        [SerializeField] ButtonAnimationHandler everydayBonusBackButton;
        [SerializeField] BannerAnimationHandler everydayBonusBanner;
        [SerializeField] GameObject bonusButton;
        [SerializeField] GiftsTransitions.GiftsUITransitions transitions;
        [SerializeField] ButtonAnimationHandler buttonBot;
        [SerializeField] ButtonAnimationHandler buttonFriend;
        [SerializeField] ButtonAnimationHandler buttonCooP;
        [SerializeField] StoreAnimationHandler storeHandler;
        [SerializeField] internal StoreCharacters store;
        [SerializeField] ScrollPositionController scrollPositionController;
        [SerializeField] GameObject EnergyHolderUI;
        [SerializeField] Button coop;
        [SerializeField] Button friend;

        /// <summary>
        /// Becomes true two seconds after the daily banner opens and false when it is closed;
        /// Escape closes the banner only while it is true.
        /// </summary>
        bool isDaylyBannerActive;

        /// <summary>
        /// Kept for the server time request made after the daily banner closes; Start creates its
        /// own TimeManager instances instead.
        /// </summary>
        Server.Time.TimeManager timeManager = new Server.Time.TimeManager();

        void FirstPlayCallback(DateTime dateTime)
        {
            PlayerGlobalSettings.Instance.FirstPlayDateSaved = true;
            PlayerGlobalSettings.Instance.FirstPlay = dateTime;
        }

        IEnumerator Start()
        {
            // The entry count is saved at once; ScrollPosition uses it to run the auto scroller on
            // every third entry.
            PlayerGlobalSettings.Instance.enteringInMenuCount++;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            // Every slide button gets the offset and hide time before any of them is slid.
            SetSlideButtons();

            characterStoreBackButton.SlideOut();

            ScrollPosition();

            EnergyUIHandler();

            // The first play date is recorded once; later starts take the else branch and only
            // yield.
            if (PlayerGlobalSettings.Instance.FirstPlayDateSaved == false)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Polls each frame until login finishes, then asks the server for its time;
                    // FirstPlayCallback stores it when the answer arrives.
                    yield return new WaitWhile(() =>
                    new Server.Time.TimeManager().IsLoginIn() == false
                    );
                    Action<DateTime> gameAction = (time) => FirstPlayCallback(time);
                    new Server.Time.TimeManager().ServerTime(gameAction);
                }
                else
                {
                    // Offline, the device clock in UTC is used instead of server time.
                    FirstPlayCallback(DateTime.UtcNow);
                    yield return null;
                }
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        private void Update()
        {
            // The store takes priority: one Escape press closes the store if it is open, and only
            // otherwise the daily banner.
            if (storeHandler.isActive && Input.GetKeyDown(KeyCode.Escape))
            {
                CharStoreBack();
            }
            else if (isDaylyBannerActive && Input.GetKeyDown(KeyCode.Escape))
                EveryBonusBack();

            CheckForButtons();
        }

        /// <summary>
        /// Remembers the last seen reachability so the multiplayer and friend buttons are switched
        /// only when it changes, not on every frame.
        /// </summary>
        bool isOffline;
        private void CheckForButtons()
        {

            // Below CustomMenu 5 these buttons are never touched here.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    if (!isOffline)
                    {
                        isOffline = true;
                        PlayFabLogin.instance?.SetMpButton(false);
                        friend.interactable = false;
                    }
                }
                else
                {
                    if (isOffline)
                    {
                        isOffline = false;
                        PlayFabLogin.instance?.SetMpButton(true);
                        friend.interactable = true;
                    }
                }
        }

        internal void EnergyUIHandler()
        {
            // CustomMenu 4 or more shows the energy holder; 0 to 3 hides it.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 4)
            {
                EnergyHolderUI.SetActive(true);
            }
            else
            {
                EnergyHolderUI.SetActive(false);
            }
        }

        private void SetSlideButtons()
        {
            Settings.SetSettings(buttonOffset, hideTime);
            Quests.SetSettings(buttonOffset, hideTime);
            Achievements.SetSettings(buttonOffset, hideTime);
            characterStoreBackButton.SetSettings(buttonOffset, hideTime);
        }

        internal bool IsStoreActive()
        {
            return storeHandler.isActive;
        }

        public void EveryDayBonus()
        {
            // At CustomMenu 5 or more an offline device gets the no internet dialog and the banner
            // stays closed; below 5 the banner opens offline too.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    transitions.gameSettingsMenu.OpenNoInternet();
                    return;
                }

            StartCoroutine(WaitDayly());


            // CharStore has already slid Settings out while the store is open, so it is slid only
            // otherwise.
            if (IsStoreActive() == false)
                Settings.SlideOut();

            Quests.SlideOut();
            Achievements.SlideOut();

            everydayBonusBanner.ActivateBanner();
            // The bonus button is turned off two seconds later, after the banner has opened.
            StartCoroutine(DeactivateBonusButton());

            // At CustomMenu 0 the custom menu manager is switched off and its claim view switched
            // on.
            if (PlayerGlobalSettings.Instance.CustomMenu == 0)
            {
                var customMenuManager = FindObjectOfType<CustomMenu.CustomMenuManager>();
                customMenuManager.Turn(false);
                customMenuManager.TurnClaim(true, true);
            }
        }

        IEnumerator WaitDayly()
        {

            // Until this delay ends, Escape cannot close the banner.
            yield return new WaitForSeconds(2f);
            isDaylyBannerActive = true;

        }

        IEnumerator DeactivateBonusButton()
        {
            yield return new WaitForSeconds(2);
            bonusButton.Deactivate();
        }

        public void EveryBonusBack()
        {
            // Instance?.CustomMenu is nullable, so a null Instance gives null < 1, which is false,
            // and the method goes on; only CustomMenu 0 or less returns early.
            if (PlayerGlobalSettings.Instance?.CustomMenu < 1)
                return;

            isDaylyBannerActive = false;
            // Side buttons come back after one second and daily readiness is checked again there.
            StartCoroutine(ActivateBonusButton());
            AudioManager.instance?.BackButton();
            everydayBonusBackButton?.PressButtonAnimation();

            everydayBonusBanner?.DeactivateBanner();

        }

        internal void ActivateBonusButtonOnReady()
        {
            bonusButton.Activate();

            transitions.rewardComponent.adsButton.gameObject.SetActive(false);
            transitions.rewardComponent.button.gameObject.SetActive(true);

            // The gift is picked by data.nextGiftID; a skin gift hides the double reward button.
            if (transitions.rewardComponent.gifts[transitions.rewardComponent.data.nextGiftID].GetDailyRewardType() == DailyReward.DailyRewardType.Skin)
            {
                transitions.rewardComponent.doubleButton.gameObject.SetActive(false);
            }
            else
            {
                transitions.rewardComponent.doubleButton.gameObject.SetActive(true);
            }
            // This rule overrides the one above: at CustomMenu 4 or less the double button is
            // hidden for any gift, e.g. CustomMenu 3 with a non-skin gift ends hidden; above 4 a
            // non-skin gift shows it again.
            if (PlayerGlobalSettings.Instance.CustomMenu <= 4)
            {
                transitions.rewardComponent.doubleButton.gameObject.SetActive(false);
            }
            else if (transitions.rewardComponent.gifts[transitions.rewardComponent.data.nextGiftID].GetDailyRewardType() != DailyReward.DailyRewardType.Skin)
            {
                transitions.rewardComponent.doubleButton.gameObject.SetActive(true);
            }

        }

        IEnumerator ActivateBonusButton()
        {
            yield return new WaitForSeconds(1);
            if (IsStoreActive() == false)
                Settings.SlideIn();

            Quests.SlideIn();
            Achievements.SlideIn();

            // Readiness is checked against server time only when logged in and CustomMenu is at
            // least 5; otherwise the bonus button is left as it is.
            if (timeManager.IsLoginIn() && PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                Action<DateTime> gameAction = (time) => ServerCallback(time);
                timeManager.ServerTime(gameAction);
            }
        }
        void ServerCallback(DateTime serverTime)
        {
            // The server time in ticks is tested against ResetTimerAsset; when the daily gift is
            // ready the bonus button comes back and roulette checking ends.
            if (transitions.isDailyReady(serverTime.Ticks, transitions.ResetTimerAsset))
            {
                ActivateBonusButtonOnReady();
                transitions.EndCheckingForRoulette();
            }

        }

        public void CharStore(int index)
        {
            // Offline, index 2 only disables the multiplayer button and the store stays closed;
            // other indexes open it offline too.
            if (index == 2 && Application.internetReachability == NetworkReachability.NotReachable)
            {
                PlayFabLogin.instance?.SetMpButton(false);
                return;
            }

            AudioManager.instance.MenuAndSettingsButtonAudio();

            Settings.SlideOut();

            characterStoreBackButton.SlideIn();

            store.StoreInitialization();

            // Index 1 animates the bot button and 2 the friend button; any other value animates
            // neither but still opens the store.
            if (index == 1)
            {
                buttonBot.PressButtonAnimation();
            }
            else if (index == 2)
            {
                buttonFriend.PressButtonAnimation();
            }

            storeHandler.ActivateStore();
            store.AssignIndex(index);
            // Runs after StoreInitialization so the scroll index refers to the rebuilt character
            // list.
            ScrollPosition();
            store.IsStore = true;
        }
        internal void ScrollPosition()
        {
            // CustomMenu 2 always scrolls to the fixed hero and skips the entry count logic below.
            if (PlayerGlobalSettings.Instance.CustomMenu == 2)
            {
                CustomScrollPosition();
                return;
            }

            // E.g. entry counts 3, 6 and 9 give true, and 4 and 5 give false.
            bool isEveryThirdEntry = PlayerGlobalSettings.Instance.enteringInMenuCount % 3 == 0;

            // The && short-circuits, so ShopAutoScroller is created and asked only on every third
            // entry; when it returns true the default scroll is skipped.
            bool isEnouth = isEveryThirdEntry && new ShopAutoScroller().ScrollPosition(scrollPositionController, store, PlayerGlobalSettings.Instance.Points, PlayerGlobalSettings.Instance.Souls);

            if (isEveryThirdEntry && isEnouth)
                return;
            else
                SetScrollPosition();
        }

        void CustomScrollPosition()
        {
            if (scrollPositionController == null)
                scrollPositionController = FindObjectOfType<ScrollPositionController>();

            // Scrolls to the SailorMoon hero's position in the store list, then tells the custom
            // menu manager to turn the shop on.
            int index = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == HeroType.SailorMoon));
            scrollPositionController.SetScrollPosition(index);
            FindObjectOfType<CustomMenu.CustomMenuManager>().TurnForShopOn();
        }

        void SetScrollPosition()
        {
            // Looked up in the scene only when none was assigned, and then kept.
            if (scrollPositionController == null)
                scrollPositionController = FindObjectOfType<ScrollPositionController>();

            // Scrolls to 0 when the store, its maker or its list is missing or empty, or when no
            // character is selected; e.g. a selected hero at list position 3 scrolls to 3.
            if (store != null && store.maker != null && store.maker.all != null && store.maker.all.Count > 0)
            {
                Character character = store.maker.all.Find(a => a.GetData().isSelected == true);
                if (character != null)
                {
                    int index = store.maker.all.IndexOf(character);
                    scrollPositionController.SetScrollPosition(index);
                }
                else
                    scrollPositionController.SetScrollPosition(0);
            }
            else
                scrollPositionController.SetScrollPosition(0);
        }

        public void CharStoreBack()
        {
            // Below CustomMenu 4 the store cannot be closed this way, including by Escape from
            // Update.
            if (PlayerGlobalSettings.Instance.CustomMenu < 4)
                return;

            AudioManager.instance.BackButton();

            // Undoes CharStore in reverse: Settings returns, the store closes, the back button
            // slides out and the store leaves store mode.
            Settings.SlideIn();

            storeHandler.DeactivateStore();

            characterStoreBackButton.SlideOut();

            store.IsStore = false;
            store.SetLogo();
        }
    }
}
