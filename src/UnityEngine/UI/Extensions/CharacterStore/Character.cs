/*
 * Each Character component ties one store entry to its saved CharacterObject, which is loaded from
 * or written to a per-character JSON file on Awake. Its setup methods configure a cell's buttons
 * from the unlock state and the hero type. Unlocks come from spending points or souls, from
 * watching enough rewarded ads, or from a Facebook or Instagram share that completes when the app
 * regains focus. Every unlock path plays the cell effect, marks the character unlocked and
 * selected, rebinds the play button and records purchase statistics. PlayGame turns a mode index
 * into bot settings before loading a level.
 */
using EZCameraShake;
using LootLocker.Requests;
using Server.Time;
using System;
using System.IO;
using Ragdoll.Menu;
using Ragdoll.Roulette;
using Ragdoll.Offers;
using Ragdoll.Settings;
using UnityEngine.UI.Extensions.Managers;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Extensions.Managers.PathManager;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    internal class Character : MonoBehaviour
    {
        //HEROES
        [SerializeField] internal CharacterStoreData storeData;
        /// <summary>
        /// Every save and load returns the object that replaces data, so callers always reassign
        /// it.
        /// </summary>
        [SerializeField] internal CharacterObject data;
        [SerializeField] private Sprite lockedSprite;
        [SerializeField] private Sprite unlockedSprite;
        /// <summary>
        /// Activated in Init only when the saved data is both unlocked and selected.
        /// </summary>
        [SerializeField] internal GameObject current;
        /// <summary>
        /// Not serialized; every unlock path calls cell.PlayEffect, so it must be assigned before
        /// any unlock.
        /// </summary>
        internal ScrollViewCell cell;
        [SerializeField] private CoinsHandler coins;
        [SerializeField] private SoulsHandler souls;
        
        /// <summary>
        /// Set when a share starts and cleared in UnlockShare; together with currentShare it gates
        /// the unlock in OnApplicationFocus.
        /// </summary>
        private bool startSharing;
        
        [SerializeField][HideInInspector] private Share currentShare;
        internal CharacterObject GetData()
        {
            return data;
        }

        private void Awake()
        {
            Init();
        }

        internal void Init()
        {
            Initialization();
            if (data != null && data.isUnlocked && data.isSelected)
            {
                current.Activate();
            }
        }

        /// <summary>
        /// Premium ownership overrides saved state both ways. A premium character is unlocked and
        /// saved when the player has premium, and relocked and saved when they do not, even if it
        /// was already unlocked.
        /// </summary>
        private void Start()
        {
            if (data != null && !data.isUnlocked && storeData.isPremiumChar && PlayerGlobalSettings.Instance.Premium)
            {
                data.isUnlocked = true;
                data = LoadManager.SaveCharacterData(data);
            }
            else if (data != null && storeData.isPremiumChar && !PlayerGlobalSettings.Instance.Premium)
            {
                data.isUnlocked = false;
                data = LoadManager.SaveCharacterData(data);
            }

            if (coins == null)
            {
                coins = FindObjectOfType<CoinsHandler>();
            }
            if (souls == null)
            {
                souls = FindObjectOfType<SoulsHandler>();
            }
        }

        /// <summary>
        /// Fills the currency handler references in the editor; Start repeats this for scene
        /// instances left unset.
        /// </summary>
        private void OnValidate()
        {
            if (coins == null)
            {
                coins = FindObjectOfType<CoinsHandler>();
            }
            if (souls == null)
            {
                souls = FindObjectOfType<SoulsHandler>();
            }
  
        }

        /// <summary>
        /// The file path is GetCharacterPath() + name + ".json". A missing file is created from the
        /// current data, and an existing file replaces data with its saved contents. Null data does
        /// nothing.
        /// </summary>
        private void Initialization()
        {
            if (data != null && !File.Exists(GetCharacterPath() + data.GetName() + ".json"))
            {
                data = LoadManager.SaveCharacterData(data);
            }
            else if (data != null)
            {
                data = LoadManager.LoadCharacterData(data);
            }

        }

        internal Sprite GetCorrectSprite()
        {
            if (data != null)
            {
                return data.isUnlocked ? unlockedSprite: lockedSprite;
            }
            else
            {
                return lockedSprite;
            }

        }

        /// <summary>
        /// Assumes data is assigned; unlike GetCorrectSprite, there is no null fallback.
        /// </summary>
        internal bool isUnlocked()
        {
            return data.isUnlocked;
        }

        /// <summary>
        /// This acts only when the character is both locked and unselected. Callers follow it with
        /// SetSelected to cover a character that is already unlocked but not selected.
        /// </summary>
        private void SetUnlockedAndSetSelected()
        {
            Debug.Log("xxz Select Type = "+data.characterType);

            if (data && !data.isUnlocked && !data.isSelected)
            {
                data.isUnlocked = true;
                data.isSelected = true;
                data = LoadManager.SaveCharacterData(data);
            }
        }

        internal void SetSelected()
        {
            if (data && data.isUnlocked && !data.isSelected)
            {


                data.isSelected = true;
                data = LoadManager.SaveCharacterData(data);
            }
        }

        internal void SetUnselected()
        {
            if (data && data.isUnlocked && data.isSelected)
            {

                data.isSelected = false;
                data = LoadManager.SaveCharacterData(data);
            }

        }

        /// <summary>
        /// The counter shows ads watched over the ad price, e.g. 2 of 5 gives "2/5" and a fill of
        /// 0.4. Each click shows a rewarded video whose reward callback runs Unlock.
        /// </summary>
        internal void SetupButtonAds(Button adsButton, Button playButton, int index, Action action, Image img, Text btnText, Image fBar)
        {
            adsButton.gameObject.SetActive(true);
            btnText.text = data.adsShowed + "/" + storeData.PriceAds();
            fBar.fillAmount = (float)data.adsShowed / (float)storeData.PriceAds();
            Action callback = new Action(() => { Unlock(adsButton, playButton, index, action, img, btnText, fBar); });

            playButton.gameObject.SetActive(false);
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(() => AdsModel.Instance.ShowVideoForReward(callback));
        }

        /// <summary>
        /// Same as SetupInsta except the share goes to Facebook; both hide the play button until
        /// the share completes.
        /// </summary>
        internal void SetupFacebook(Button btn, Button playButton, int index, Action action, Image img)
        {
            btn.gameObject.SetActive(true);
            Action callback = new Action(() => {
                UnlockInsta(btn, playButton, index, action, img, false);
            });
            
            playButton.gameObject.SetActive(false);
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => callback());
        }

        internal void SetupInsta(Button instabtn, Button playButton, int index, Action action, Image img)
        {
            instabtn.gameObject.SetActive(true);
            Action callback = new Action(() => {
                UnlockInsta(instabtn, playButton, index, action, img, true);
            });

            playButton.gameObject.SetActive(false);
            instabtn.onClick.RemoveAllListeners();
            instabtn.onClick.AddListener(() => callback());
        }

        /// <summary>
        /// Sharing leaves the app, so the unlock happens when focus returns. The character type
        /// check ties the pending share to this character.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus && startSharing && currentShare != null && currentShare.data.characterType == data.characterType)
            {
                UnlockShare();
            }
        }

        /// <summary>
        /// With no internet, only the no-internet panel opens and the button stays usable.
        /// Otherwise the button is disabled and cleared so the share cannot be started twice.
        /// </summary>
        private void UnlockInsta(Button instabtn, Button playButton, int index, Action action, Image img, bool isInsta)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                FindObjectOfType<GameSettingsMenu>()?.OpenNoInternet();
                return;
            }
            startSharing = true;
            instabtn.interactable = false;
            instabtn.onClick.RemoveAllListeners();
            CreateShare(instabtn, playButton, index, action, img, isInsta);
        }

        /// <summary>
        /// The share stores the button, image and callback references so UnlockShare can finish the
        /// UI after the external post.
        /// </summary>
        private void CreateShare(Button instabtn, Button playButton, int index, Action action, Image img, bool isInsta)
        {
            currentShare = new Share(instabtn, playButton, index, action, img, isInsta, data);
            if (isInsta)
            {
                AnalyticsModuleManager.instance?.facebook.share.PostOnInstagram();
            }
            else
            {
                AnalyticsModuleManager.instance?.facebook.share.PostToFacebook();
            }
        }

        /// <summary>
        /// The order matters: unlocking must precede SetSelected, and the sprite is refreshed only
        /// after the flags change. The play button is rebound to the stored mode index, and the
        /// final save persists the state.
        /// </summary>
        private void UnlockShare()
        {
            startSharing = false;
            currentShare.btn.interactable = true;
            currentShare.btn.gameObject.SetActive(false);
            cell.PlayEffect(data.isSpecial);
            SetUnlockedAndSetSelected();
            currentShare.action();
            SetSelected();
            currentShare.img.sprite = GetCorrectSprite();

            currentShare.playBtn.onClick.RemoveAllListeners();
            currentShare.playBtn.gameObject.SetActive(true);
            currentShare.playBtn.onClick.AddListener(delegate { PlayGame(currentShare.index); });
            MonoDebug.LogError(currentShare.playBtn.name + " " + currentShare.index);
            AddSkinBoughtStat();
            data = LoadManager.SaveCharacterData(data);

        }

        /// <summary>
        /// Each rewarded ad adds one to adsShowed, which is saved immediately. With a price of 3,
        /// going from 2 to 3 completes the unlock; below the price, SetupButtonAds rebinds the
        /// button and redraws the progress.
        /// </summary>
        private void Unlock(Button adsButton, Button playBtn, int index, Action action, Image img, Text btnText, Image fBar)
        {
            data.adsShowed++;
            btnText.text = data.adsShowed + "/" + storeData.PriceAds();
            fBar.fillAmount = (float)data.adsShowed / (float)storeData.PriceAds();

            data = LoadManager.SaveCharacterData(data);

            if (data.adsShowed >= storeData.PriceAds())
            {
                adsButton.onClick.RemoveAllListeners();
                adsButton.gameObject.SetActive(false);
                cell.PlayEffect(data.isSpecial);
                SetUnlockedAndSetSelected();
                action();
                SetSelected();
                img.sprite = GetCorrectSprite();

                playBtn.gameObject.SetActive(true);
                playBtn.onClick.RemoveAllListeners();
                playBtn.onClick.AddListener(delegate { PlayGame(index); });
                AddSkinBoughtStat();
                data = LoadManager.SaveCharacterData(data);
            }
            else
            {
                SetupButtonAds(adsButton, playBtn, index, action, img, btnText, fBar);
            }
        }

        /// <summary>
        /// A locked Thanos or type 0 shows only the daily image, and a locked Joker shows only the
        /// roulette at y −325. A locked special character hides every option. Any other locked
        /// character gets buy buttons priced in points. An unlocked character shows the play
        /// button, runs action and is selected. The sprite is refreshed last, so null data still
        /// gets the locked sprite.
        /// </summary>
        internal void SetupButtonPoints(int index, Button playBtn, Button button, Button otherButton, Text buttonText, Image img, Action action, Image roulette, Image daily)
        {
            if (data != null && !data.isUnlocked)
            {
                if (data.characterType == HeroType.Thanos || data.characterType == 0)
                {
                    button.onClick.RemoveAllListeners();
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    daily.gameObject.SetActive(true);
                    roulette.gameObject.SetActive(false);
                    return;
                }
                else if (data.characterType == HeroType.Joker)
                {
                    button.onClick.RemoveAllListeners();
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(true);
                    daily.gameObject.SetActive(false);
                    roulette.rectTransform.anchoredPosition = new Vector2(0, -325f);
                    return;
                }

                if (data.isSpecial)
                {
                    button.onClick.RemoveAllListeners();
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);
                    otherButton.gameObject.SetActive(true);
                    playBtn.gameObject.SetActive(false);

                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(delegate { BuyCharacterPoints(action, index, playBtn, button, otherButton, buttonText, img, roulette, daily); });
                    buttonText.text = storeData.GetPricePoints().ToString();
                }
            }else if(data != null && data.isUnlocked)
            {
                button.gameObject.SetActive(false);
                otherButton.gameObject.SetActive(false);
                roulette.gameObject.SetActive(false);
                daily.gameObject.SetActive(false);

                playBtn.gameObject.SetActive(true);
                action();
                SetSelected();

                playBtn.onClick.RemoveAllListeners();
                playBtn.onClick.AddListener(delegate { PlayGame(index); });
                
                if (PlayerGlobalSettings.Instance.CustomMenu == 2)
                {
                    // In CustomMenu 2 the menu arrow is moved to the play button's height.
                    FindObjectOfType<CustomMenu.CustomMenuManager>().SetDowndArrowSM(playBtn.targetGraphic.rectTransform.anchoredPosition.y);
                }
            }
            img.sprite = GetCorrectSprite();
        }

        /// <summary>
        /// SailorMoon hides only the buy button and returns before the sprite refresh. Joker,
        /// Thanos and type 0 return early as in the points version. HarleyQueen shows the souls
        /// button at y −400 with the roulette at −220, then falls through to the purchase binding.
        /// A special character gets the souls button at −325, and any other character gets both
        /// buttons at −400.
        /// </summary>
        internal void SetupButtonSouls(int index, Button playBtn, Button button, Button otherButton, Text buttonText, Image img, Action action, Image roulette, Image daily)
        {
            if (data != null && !data.isUnlocked)
            {
                if (data.characterType == HeroType.SailorMoon)
                {
                    button.onClick.RemoveAllListeners();
                    button.gameObject.SetActive(false);
                    return;
                }
                else if (data.characterType == HeroType.HarleyQueen)
                {
                    button.gameObject.SetActive(true);
                    otherButton.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(true);
                    daily.gameObject.SetActive(false);
                    roulette.rectTransform.anchoredPosition = new Vector2(0, -220f);
                    button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -400);
                    
                }

                else if (data.characterType == HeroType.Joker)
                {
                    button.onClick.RemoveAllListeners();
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(true);
                    daily.gameObject.SetActive(false);
                    roulette.rectTransform.anchoredPosition = new Vector2(0, -325f);
                    return;
                }
                else if (data.characterType == HeroType.Thanos || data.characterType == 0)
                {
                    otherButton.gameObject.SetActive(false);
                    button.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(true);
                    return;
                }
                else if (data.isSpecial)
                {
                    otherButton.gameObject.SetActive(false);
                    button.gameObject.SetActive(true);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);

                    if(data.characterType != HeroType.HarleyQueen)
                        button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -325);
                    else
                        button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -400);
                }
                else
                {
                    button.gameObject.SetActive(true);
                    otherButton.gameObject.SetActive(true);
                    playBtn.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);
                    button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0 , -400);
                }

                // Reached only by locked characters that did not return early; each rebinding
                // replaces the previous purchase listener.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate { BuyCharacterSouls(action, index, playBtn, button, otherButton,buttonText, img, roulette, daily); });
                buttonText.text = storeData.GetPriceSouls().ToString();
            }
            else if (data != null && data.isUnlocked)
            {
                button.gameObject.SetActive(false);
                otherButton.gameObject.SetActive(false);
                roulette.gameObject.SetActive(false);
                daily.gameObject.SetActive(false);

                playBtn.gameObject.SetActive(true);
                roulette.gameObject.SetActive(false);
                daily.gameObject.SetActive(false);
                action();
                SetSelected();

                playBtn.onClick.RemoveAllListeners();
                playBtn.onClick.AddListener(delegate { PlayGame(index); });
            }
            img.sprite = GetCorrectSprite();
        }


        /// <summary>
        /// The purchase goes ahead when points equal the price, e.g. 500 points for a price of 500.
        /// It fails with a no-coins sound and the bank banner when points are short. After
        /// unlocking, SetupButtonPoints runs again and takes its unlocked branch to show and bind
        /// the play button.
        /// </summary>
        private void BuyCharacterPoints(Action action, int index, Button playBtn, Button button, Button otherButton, Text text, Image img, Image roulette, Image daily)
        {
            if (PlayerGlobalSettings.Instance.CustomMenu < 5)
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(14);
                MonoDebug.LogAssertion("Analytocs Tutorial Log Step 14");
            }

            if (PlayerGlobalSettings.Instance.Points < storeData.GetPricePoints())
            {
                AudioManager.instance.NoCoins();
                MiniBank.instance.OpenBanner();
                return;
            }
            
            if (RouletteModManager.instance != null)
            {
                RouletteModManager.instance.OnPurchaseCharacter();
            }

            // The negated price is passed to the coin animation handler.
            coins.AddCoinsAnimation(-storeData.GetPricePoints());
            action();
            cell.PlayEffect(data.isSpecial);
            SetUnlockedAndSetSelected();
            SetupButtonPoints(index, playBtn, button, otherButton, text, img, action, roulette, daily);
            MonoDebug.LogBlue("Character " + data.GetName() + " is unlocked!");

            var coinsHandler = FindObjectOfType<CoinsHandler>();

            if (coinsHandler != null)
            {
                coinsHandler.SetCoinsText();
            }
            AddSkinBoughtStat();
        }

        /// <summary>
        /// Mirrors BuyCharacterPoints with souls, the souls handler and SetupButtonSouls, without
        /// the tutorial step log.
        /// </summary>
        private void BuyCharacterSouls(Action action, int index, Button playBtn, Button button, Button otherButton, Text text, Image img, Image roulette, Image daily)
        {
            if (PlayerGlobalSettings.Instance.Souls < storeData.GetPriceSouls())
            {
                AudioManager.instance.NoSouls();
                MiniBank.instance.OpenBanner();
                return;
            }

            if (RouletteModManager.instance != null)
            {
                RouletteModManager.instance.OnPurchaseCharacter();
            }

            souls.AddSoulsAnimation(-storeData.GetPriceSouls());
            action();
            cell.PlayEffect(data.isSpecial);
            SetUnlockedAndSetSelected();
            SetupButtonSouls(index, playBtn, button, otherButton, text, img, action, roulette, daily);
            MonoDebug.LogBlue("Character " + data.GetName() + " is unlocked!");

            var soulsHandler = FindObjectOfType<SoulsHandler>();

            if (soulsHandler != null)
            {
                soulsHandler.SetSoulsText();
            }
            AddSkinBoughtStat();
        }

        /// <summary>
        /// Every unlock path calls this once, for analytics, the daily quest count and the PlayFab
        /// skins-bought stat.
        /// </summary>
        private void AddSkinBoughtStat()
        {
            AnalyticsModuleManager.instance?.devToDev.LogPurchaseCharacter(storeData.CharacterName);
            AnalyticsModuleManager.instance?.devToDev.IncrementCharacters();

            DailyQuestData.Instance.AddStatistic(DailyStatName.buyChar, 1);
            PlayFabStats.instance.IncrementLocalStat(StatName.skinsBought, 1);
            PlayFabStats.instance.ShowNewAchievements();

        }

        /// <summary>
        /// With no energy, only the energy purchase panel opens. Index 2 is a game without bots,
        /// and index 5 has one bot; both end an active character rental. Indexes 1, 3 and 4 set 1,
        /// 2 and 3 bots; any other index keeps the previous bot count. In CustomMenu 2 the tutorial
        /// scene loads instead of the chosen mode.
        /// </summary>
        private void PlayGame(int index)
        {
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startGameClick);
            if (PlayerGlobalSettings.Instance.Energy > 0)
            {
                if (index == 2)
                {
                    StaticSettings.IsThisGameThisBot = false;

                    if (CustomOffer.instance != null && CustomOffer.instance.IsCharacterRented())
                    {
                        CustomOffer.OnRentingEnd();
                    }
                }
                else if (index == 5)
                {
                    StaticSettings.botCount = 1;
                    BotSkinManager.SetRandomBotObject();
                    StaticSettings.IsThisGameThisBot = true;

                    if (CustomOffer.instance != null && CustomOffer.instance.IsCharacterRented())
                    {
                        CustomOffer.OnRentingEnd();
                    }
                }
                else
                {
                    BotSkinManager.SetRandomBotObject();
                    StaticSettings.IsThisGameThisBot = true;
                    if (index==1)
                    {
                        StaticSettings.botCount = 1;
                    }
                    else if(index == 3)
                    {
                        StaticSettings.botCount = 2;
                    }
                    else if(index == 4)
                    {
                        StaticSettings.botCount = 3;
                    }
                }

                if(PlayerGlobalSettings.Instance.CustomMenu == 2)
                {
                    AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(15);
                    MonoDebug.LogAssertion("Analytocs Tutorial Log Step 15");

                    FindObjectOfType<CustomMenu.CustomMenuManager>().Claim();
                    FindObjectOfType<FaderToLevel>().FadeToLevel("Tutorial_3.1");
                }
                else
                {
                    LevelManager.LoadGame(index);
                }
            }
            else
            {
                FindObjectOfType<BuyCoinsEnergy>().OpenEnergy();
            }
        }

        /// <summary>
        /// Holds a pending share's UI references and a snapshot of data until focus returns.
        /// </summary>
        private class Share
        {
            internal Button btn;
            internal Button playBtn;
            internal int index;
            internal Action action;
            internal Image img;
            internal bool isInsta;
            internal CharacterObject data;
            internal Share(Button _instabtn,
                Button _playButton,
                int _index,
                Action _action,
                Image _img,
                bool _isInsta,
                CharacterObject _data)
            {
                btn = _instabtn;
                playBtn = _playButton;
                index = _index;
                action = _action;
                img = _img;
                isInsta = _isInsta;
                data = _data;
            }
        }
    }
}
