/*
 * The offers made around a match against bots; one object that lives through the scenes (its
 * canvas gets each level's camera from ResultsHandler).
 * - One more chance: in the last round, a hit that would kill the player's hero is held back and
 *   the game pauses (OneMoreChance). Watching a video heals the hero and play goes on; declining
 *   lets the held hit land. It is offered once a match.
 * - Hero rent: after losesForRent lost matches in a row, a locked hero is offered for the next
 *   match for a video. OnRentingEnd locks it again and selects the player's own hero.
 * - Rate the game: after a won match, from the gamesForRate-th match on, until the player rates.
 * The counters live in an OfferAsset saved under persistentDataPath.
 */
using System;
using Managers;
using Ragdoll.HealthSystem;
using Ragdoll.Settings;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.CharacterStore;

namespace Ragdoll.Offers
{
    /// <summary>
    /// Only one copy exists across scenes. The static members reach it through instance, so Awake
    /// must have run before they are called.
    /// </summary>
    internal class CustomOffer : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake. Any later copy destroys itself.
        /// </summary>
        internal static CustomOffer instance;

        [SerializeField] internal Canvas current;
        [SerializeField] internal bool useOneMoreChanceForBotLevels = true;
        [SerializeField] internal OfferProperty moreChanceProperty;
        [SerializeField] internal OfferProperty rateGameProperty;
        [SerializeField] internal OfferProperty characterRentProperty;
        /// <summary>
        /// The number of losses in a row needed for the rent offer. The count goes back to 0 when a
        /// match is won or the rent banner is shown.
        /// </summary>
        [SerializeField] private int losesForRent = 3;
        /// <summary>
        /// With 3, the first rate offer can come at the third counted match, but only if that match
        /// was won.
        /// </summary>
        [SerializeField] private int gamesForRate = 3;
        /// <summary>
        /// Spacing between rate offers: a banner shown at game 3 sets the next one for game 13 or
        /// later.
        /// </summary>
        [SerializeField] private int gamesBetweenRate = 10;

        /// <summary>
        /// Written by OnLastRound and stays false until the first round event.
        /// </summary>
        internal bool isLastRound;

        /// <summary>
        /// Replaced by the object that each LoadManager.Load or Save call returns.
        /// </summary>
        private OfferAsset data;
        /// <summary>
        /// True only while the one-more-chance banner is open, from OnPlayerDeadRunOffer until
        /// CloseOneMoreChance.
        /// </summary>
        private bool isOneMoreChance;
        /// <summary>
        /// Set when the offer runs. Only the start of a round that is not the last clears it.
        /// </summary>
        private bool isUsedOneMoreChance;
        /// <summary>
        /// True if any offer has been shown since the last round event. While it is set,
        /// IsAnyOffersInThisGameOver returns true.
        /// </summary>
        private bool isOfferShowed;
        /// <summary>
        /// Null except while the one-more-chance offer is open.
        /// </summary>
        private HeldHit heldHit;
        /// <summary>
        /// Chosen when the rent banner opens and read later by RentHero, once the video's reward
        /// arrives.
        /// </summary>
        private HeroType heroToRent;

        /// <summary>
        /// Settings for one offer. The code here only turns its banner on and off.
        /// </summary>
        [Serializable]
        internal class OfferProperty
        {
            [SerializeField] internal GameObject banner;
        }

        /// <summary>
        /// The hit held back while the one-more-chance offer is open.
        /// </summary>
        private class HeldHit
        {
            internal Target damageDealer;
            internal Target damageTaker;
            internal float damage;
            internal Collision2D col;
            internal float deathForce;
            /// <summary>
            /// May be null. In that case DeclineOneMoreChance skips UpdateDamageAmount and only
            /// applies the hit.
            /// </summary>
            internal HealthDamageManager hdm;
            internal IDamageable damageable;
        }

        #region Unity events
        /// <summary>
        /// Only the first instance loads the asset and subscribes, so each handler is added once
        /// however many copies the scenes contain.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                LoadAsset();
                ResultsHandler.onLastRoundEvent += OnLastRound;
                SceneManager.sceneLoaded += OnSceneLoaded;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Only the live instance subscribed, so only it unsubscribes. A destroyed duplicate does
        /// not touch the live instance's handlers.
        /// </summary>
        private void OnDestroy()
        {
            if (instance == this)
            {
                ResultsHandler.onLastRoundEvent -= OnLastRound;
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }
        }

        /// <summary>
        /// A banner belongs to its match: a scene that loads (the next round, the menu) closes
        /// what is still open.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // CloseOneMoreChance also sets Time.timeScale back to 1, so an offer left open does
            // not freeze the next scene.
            if (isOneMoreChance)
            {
                CloseOneMoreChance();
            }
            characterRentProperty.banner.SetActive(false);
            rateGameProperty.banner.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Each round tells whether it is the match's last; a round that is not starts the offers
        /// afresh.
        /// </summary>
        private void OnLastRound(bool isLastRound)
        {
            this.isLastRound = isLastRound;
            // Every round event clears the shown flag, so each round can show offers again.
            isOfferShowed = false;
            if (!isLastRound)
            {
                // In the last round the flag is kept, so IsUsedOneMoreChance stays true for the
                // rest of that round once the chance has run.
                isUsedOneMoreChance = false;
            }
        }

        #region One more chance
        internal bool IsOneMoreChance()
        {
            return isOneMoreChance;
        }

        internal bool IsUsedOneMoreChance()
        {
            return isUsedOneMoreChance;
        }

        /// <summary>
        /// Static so damage code can call it without a reference. It stores every argument so that
        /// declining can replay the hit unchanged. It applies no damage itself.
        /// </summary>
        internal static void OnPlayerDeadRunOffer(Target damageDealer, Target damageTaker, float damage, Collision2D col, float deathForce, HealthDamageManager hdm, IDamageable damageable)
        {
            instance.heldHit = new HeldHit
            {
                damageDealer = damageDealer,
                damageTaker = damageTaker,
                damage = damage,
                col = col,
                deathForce = deathForce,
                hdm = hdm,
                damageable = damageable
            };
            instance.isOneMoreChance = true;
            instance.isUsedOneMoreChance = true;
            instance.isOfferShowed = true;
            instance.moreChanceProperty.banner.SetActive(true);
        }

        public void AcceptOneMoreChance()
        {
            AudioManager.instance?.Click();
            // GiveOneMoreChance is passed as the reward callback. The banner stays open until that
            // callback or a decline closes it.
            AdsModel.Instance.ShowVideoForReward(GiveOneMoreChance);
        }

        public void DeclineOneMoreChance()
        {
            AudioManager.instance?.Click();
            // Copied first because CloseOneMoreChance sets heldHit to null.
            HeldHit hit = heldHit;
            CloseOneMoreChance();
            if (hit.hdm != null)
            {
                hit.hdm.UpdateDamageAmount(hit.damageDealer, hit.damageTaker, hit.damage);
            }
            // The held hit lands with its original damage, collision and death force.
            hit.damageable.TakeDamage(hit.damage, hit.col, hit.deathForce);
        }

        private void GiveOneMoreChance()
        {
            // Read before closing for the same reason: CloseOneMoreChance clears heldHit.
            Health health = heldHit.damageTaker.GetComponent<Health>();
            CloseOneMoreChance();
            // Adds the hero's full starting health to its current health.
            health.AddHealth(health.startHealth);
        }

        private void CloseOneMoreChance()
        {
            moreChanceProperty.banner.SetActive(false);
            isOneMoreChance = false;
            heldHit = null;
            Time.timeScale = 1;
        }
        #endregion

        #region Rent and rate
        /// <summary>
        /// Called once for each finished match. Example: loss, loss, win gives a losesCount of 1,
        /// 2, then 0, while games counts all three.
        /// </summary>
        internal void LoosesCounting(bool lose)
        {
            data.games++;
            data.isWinMatch = !lose;
            data.losesCount = lose ? data.losesCount + 1 : 0;
            SaveAsset();
        }

        /// <summary>
        /// Only reports; it shows nothing. It is true if an offer was shown this round or if rent
        /// or rate would be offered now.
        /// </summary>
        internal bool IsAnyOffersInThisGameOver()
        {
            return isOfferShowed || CanShowRent() || CanShowRate();
        }

        internal void ShowRentAndRate()
        {
            // Rent is checked first, so one call opens at most one banner.
            if (CanShowRent())
            {
                heroToRent = GetHeroToRent().characterType;
                // The loss streak restarts here, so even after a decline the next rent offer needs
                // losesForRent new losses.
                data.losesCount = 0;
                SaveAsset();
                isOfferShowed = true;
                characterRentProperty.banner.SetActive(true);
            }
            else if (CanShowRate())
            {
                data.isFirstTimeRateUsShowed = true;
                // The next rate offer is scheduled as soon as this one shows, whatever the player
                // then chooses.
                data.showRateUsOnGame = data.games + gamesBetweenRate;
                SaveAsset();
                PlayerGlobalSettings.Instance.RateFirstTimeShowed = true;
                PlayerGlobalSettings.Instance.SaveToDefaultPath();
                isOfferShowed = true;
                rateGameProperty.banner.SetActive(true);
            }
        }

        /// <summary>
        /// The banner closes before the video starts. The rent itself happens only in RentHero, the
        /// reward callback.
        /// </summary>
        public void AcceptRent()
        {
            AudioManager.instance?.Click();
            characterRentProperty.banner.SetActive(false);
            AdsModel.Instance.ShowVideoForReward(RentHero);
        }

        public void DeclineRent()
        {
            AudioManager.instance?.Click();
            characterRentProperty.banner.SetActive(false);
        }

        public void RateGame()
        {
            AudioManager.instance?.Click();
            // Once this is saved, CanShowRate returns false from then on.
            data.isRated = true;
            SaveAsset();
            rateGameProperty.banner.SetActive(false);
            // Opens the store page for this app's own identifier.
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }

        public void RateLater()
        {
            AudioManager.instance?.Click();
            // Only hides the banner. The next offer was already scheduled when the banner was
            // shown.
            rateGameProperty.banner.SetActive(false);
        }

        internal bool IsCharacterRented()
        {
            return data.isCharacterRenting;
        }

        /// <summary>
        /// Does nothing if there is no instance or no active rent. It treats the currently selected
        /// hero as the rented one.
        /// </summary>
        internal static void OnRentingEnd()
        {
            if (instance == null || !instance.data.isCharacterRenting)
                return;

            CharacterObject rented = PlayerGlobalSettings.Instance.GetCurrentObject();
            if (rented != null)
            {
                // The rented hero is locked and deselected again and saved that way.
                rented.isUnlocked = false;
                rented.isSelected = false;
                LoadManager.SaveCharacterData(rented);
            }

            // The saved asset keeps the hero by name, which is its HeroType.
            if (instance.data.lastHero != null)
            {
                // Enum.Parse throws if the saved name is not a member of HeroType.
                CharacterObject own = LoadHero((HeroType)Enum.Parse(typeof(HeroType), instance.data.lastHero.name));
                own.isSelected = true;
                LoadManager.SaveCharacterData(own);
            }
            // Reloads the selection from the saved character data, where the player's own hero is
            // now the selected one.
            PlayerGlobalSettings.Instance.LoadSelectedCharacter();

            instance.data.isCharacterRenting = false;
            instance.SaveAsset();
        }

        private void RentHero()
        {
            CharacterObject own = PlayerGlobalSettings.Instance.GetCurrentObject();
            // If there is no current object, the type comes from GetCurrentType.
            data.lastHero = LoadHero(own != null ? own.characterType : PlayerGlobalSettings.Instance.GetCurrentType());
            data.lastHero.isSelected = false;
            // The own hero is saved as deselected before the rented hero is saved as selected, so
            // only one saved hero ends up selected.
            data.lastHero = LoadManager.SaveCharacterData(data.lastHero);

            CharacterObject rented = LoadHero(heroToRent);
            rented.isUnlocked = true;
            rented.isSelected = true;
            LoadManager.SaveCharacterData(rented);
            // Reloads the selection so the rented hero is in play in the next match.
            PlayerGlobalSettings.Instance.LoadSelectedCharacter();

            data.isCharacterRenting = true;
            SaveAsset();
        }

        private bool CanShowRent()
        {
            // Needs all four conditions: a bot match, no rent already running, enough losses in a
            // row, and some hero left to rent.
            return StaticSettings.IsThisGameThisBot && !data.isCharacterRenting
                && data.losesCount >= losesForRent && GetHeroToRent() != null;
        }

        private bool CanShowRate()
        {
            // Until the first rate offer the threshold is gamesForRate; after that it is the saved
            // schedule. Example: games 13, schedule 13, last match won and not rated gives true.
            int rateGame = data.isFirstTimeRateUsShowed ? data.showRateUsOnGame : gamesForRate;
            return !data.isRated && data.isWinMatch && data.games >= rateGame;
        }

        /// <summary>
        /// The first hero, in HeroType order, that the player has not unlocked and that is not
        /// special.
        /// </summary>
        private CharacterObject GetHeroToRent()
        {
            // Checks heroes in HeroType declaration order and loads each one's saved data on every
            // call.
            foreach (HeroType type in Enum.GetValues(typeof(HeroType)))
            {
                CharacterObject hero = LoadHero(type);
                if (!hero.isUnlocked && !hero.isSpecial)
                    return hero;
            }
            // Returns null when every hero is unlocked or special, and then CanShowRent is false.
            return null;
        }
        #endregion

        #region Saving
        private static CharacterObject LoadHero(HeroType type)
        {
            // The type is set before loading and again after, so the returned hero carries the
            // requested type whatever LoadCharacterData returns.
            var hero = ScriptableObject.CreateInstance<CharacterObject>();
            hero.characterType = type;
            hero = LoadManager.LoadCharacterData(hero);
            hero.characterType = type;
            return hero;
        }

        private string AssetPath()
        {
            // Both LoadAsset and SaveAsset use this folder.
            return Application.persistentDataPath + "/Save/Offers/";
        }

        private void LoadAsset()
        {
            data = ScriptableObject.CreateInstance<OfferAsset>();
            data.name = "OfferAsset";
            // HideAndDontSave keeps this runtime asset out of the hierarchy, out of scene saves
            // and safe from unused-asset unloading.
            data.hideFlags = HideFlags.HideAndDontSave;
            data = LoadManager.Load(data, data.name, AssetPath());
        }

        private void SaveAsset()
        {
            data = LoadManager.Save(data, data.name, AssetPath());
        }
        #endregion
    }
}
