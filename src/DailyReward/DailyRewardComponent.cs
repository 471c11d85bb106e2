/*
 * Drives the daily banner through two states: waiting, with the claim buttons hidden, and ready,
 * where ActivateButton sets isGiftReady and styles the selected day. Awake and SetupRewards both
 * run SetupGifts before the banner is drawn, so swapped rewards and icons are in place first. A
 * claim clears isGiftReady, pays the gift, redraws the banner and calls Click; during guided step
 * 0 it also moves CustomMenuManager on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

namespace DailyReward
{
    // The daily banner: seven gifts, one a day. The day that is ready is selected on the banner; its
    // claim buttons credit the gift (the double one for a video), and TimeDailyManager.Click saves the
    // time and moves on to the next day.
    internal class DailyRewardComponent : TimeDailyManager
    {
        [Header("Gifts")]
        [SerializeField] internal List<Gift> gifts = new List<Gift>();
        [SerializeField] List<Gift> chest = new List<Gift>();
        [SerializeField] List<RewardSkin> skins = new List<RewardSkin>();
        [SerializeField] List<Avatar> avatars = new List<Avatar>();
        [Header("Banner")]
        [SerializeField] Customizer customizer;
        [SerializeField] internal Button button;
        [SerializeField] internal Button doubleButton;
        [SerializeField] internal Button adsButton;

        /// <summary>
        /// Guards every claim: only ActivateButton sets it, and a claim or
        /// DisableButtonAndEndChecking clears it, so a second tap or a late video callback pays
        /// nothing.
        /// </summary>
        bool isGiftReady;

        protected override void Awake()
        {
            base.Awake();
            // The banner starts waiting, with the days before data.nextGiftID shown claimed; only
            // ActivateButton makes a day claimable.
            SetupGifts();
            ShowWaitingButtons();
            ShowDays(data.nextGiftID);
        }

        //===============GIFTS=============
        private void SetupGifts()
        {
            for (int i = 0; i < gifts.Count; i++)
            {
                // A hero the player already has is given as one energy instead.
                if (gifts[i].GetDailyRewardType() == DailyRewardType.Skin && LoadHero(gifts[i].hero).isUnlocked)
                    gifts[i].SetReward(DailyRewardType.Energy, 1);
                gifts[i].icon = GetIcon(gifts[i]);
                // customizer.days is indexed by gift position, so it needs at least as many days
                // as there are gifts.
                customizer.days[i].isChestDay = gifts[i].GetDailyRewardType() == DailyRewardType.Chest;
            }
        }

        private Sprite GetIcon(Gift gift)
        {
            if (gift.GetDailyRewardType() == DailyRewardType.Skin)
                return avatars.Find(a => a.GetCharacterType() == gift.hero).GetSprite();

            var skin = skins.Find(s => s.dailyRewardType == gift.GetDailyRewardType());
            // Amounts up to slightlyMax get slightly, those from normallyMin to normallyMax get
            // normally, and any other amount gets many; with slightlyMax 10 and normally 11 to 50,
            // an amount of 30 picks normally and 80 picks many.
            if (gift.GetAmount() <= skin.slightlyMax)
                return skin.slightly;
            if (gift.GetAmount() >= skin.normallyMin && gift.GetAmount() <= skin.normallyMax)
                return skin.normally;
            return skin.many;
        }

        private CharacterObject LoadHero(HeroType type)
        {
            // A fresh object with only its type set goes to LoadManager.Load with the type's name
            // and the character path, and the returned object is used.
            var hero = ScriptableObject.CreateInstance<CharacterObject>();
            hero.characterType = type;
            return LoadManager.Load(hero, type.ToString(), PathManager.GetCharacterPath());
        }

        //===============READY DAY=============
        internal void SetupRewards(DateTime time)
        {
            // Gifts are set up again, so a hero unlocked since Awake is swapped for energy before
            // the day is shown.
            SetupGifts();
            ActivateButton(data.nextGiftID);
        }

        internal void ActivateButton(int id)
        {
            isGiftReady = true;
            ShowDays(id);
            customizer.CustimizeSelectedDay(id, gifts[id].icon, gifts[id].GetAmount(), gifts[id].GetDailyRewardType());
            transitions.mainMenu.ActivateBonusButtonOnReady();
        }

        internal void DisableButtonAndEndChecking()
        {
            // Ends this component's coroutines and clears isGiftReady, so nothing is paid until
            // ActivateButton runs again.
            StopAllCoroutines();
            isStartProcessRunning = false;
            isGiftReady = false;
            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);
            adsButton.gameObject.SetActive(false);
        }

        // Until a day is ready: no claim, but the next day for a video (past the tutorial).
        private void ShowWaitingButtons()
        {
            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);
            adsButton.gameObject.SetActive(PlayerGlobalSettings.Instance.CustomMenu >= 5);
        }

        // The days before this one are claimed, the rest are coming.
        private void ShowDays(int id)
        {
            customizer.CustomizeAllToNormal();
            for (int i = 0; i < id; i++)
            {
                customizer.CustomizeNormalClaimedDay(i, gifts[i].icon, gifts[i].GetDailyRewardType());
            }
        }

        //===============CLAIM BUTTONS=============
        public void Claim()
        {
            TakeGift(1);
        }

        public void ClaimDouble()
        {
            // Checked before the video too, so no video plays when nothing is ready; TakeGift
            // checks again when the reward arrives.
            if (!isGiftReady) return;
            AdsModel.Instance.ShowVideoForReward(() => TakeGift(2));
        }

        // The next day's gift at once, for a video.
        public void NextDayForVideo()
        {
            AdsModel.Instance.ShowVideoForReward(() =>
            {
                AnalyticsModuleManager.instance?.devToDev.IncrementDailyReward();
                StopAllCoroutines();
                transitions.EndCheckingForRoulette();
                ActivateButton(data.nextGiftID);
            });
        }

        private void TakeGift(int multiplier)
        {
            if (!isGiftReady) return;
            // From tutorial step 5 the claim is saved with the server's time, so it needs a connection.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameSettingsMenu.OpenNoInternet();
                return;
            }
            // Cleared before paying, so a repeated call or a second video reward cannot pay twice.
            isGiftReady = false;

            var id = data.nextGiftID;
            Pay(gifts[id], multiplier);
            DailyQuestData.Instance?.AddStatistic(DailyStatName.takeDailyReward, 1);

            ShowWaitingButtons();
            ShowDays(id);
            customizer.CustomizeSelectedClaimedDay(id, gifts[id].icon, gifts[id].GetDailyRewardType());

            Click();

            // Step 0 of the guided menu is this claim: CustomMenuManager saves the next step and
            // hides the daily claim pointer.
            if (PlayerGlobalSettings.Instance.CustomMenu == 0)
            {
                var customMenuManager = FindObjectOfType<CustomMenu.CustomMenuManager>();
                customMenuManager.Claim();
                customMenuManager.TurnClaim(true, false);
            }
        }

        private void Pay(Gift gift, int multiplier)
        {
            // The multiplier scales the amount: 50 coins claimed with the double button give 100;
            // a Skin gift ignores both and only unlocks and saves its hero.
            var amount = gift.GetAmount() * multiplier;
            switch (gift.GetDailyRewardType())
            {
                case DailyRewardType.Coins:
                    FindObjectOfType<CoinsHandler>().AddCoinsAnimation(amount);
                    break;
                case DailyRewardType.Souls:
                    FindObjectOfType<SoulsHandler>().AddSoulsAnimation(amount);
                    break;
                case DailyRewardType.Energy:
                    FindObjectOfType<EnergyHandler>().AddEnergyRouletteAndDaily(amount);
                    break;
                case DailyRewardType.Skin:
                    var hero = LoadHero(gift.hero);
                    hero.isUnlocked = true;
                    LoadManager.SaveCharacterData(hero);
                    break;
                case DailyRewardType.Chest:
                    // Each chest entry goes through Pay with the same multiplier, so a doubled
                    // chest doubles every entry.
                    foreach (var item in chest)
                    {
                        Pay(item, multiplier);
                    }
                    break;
            }
        }
    }
}
