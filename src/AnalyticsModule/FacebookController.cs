/*
 * Wraps the Facebook Unity SDK's app-event logging for game analytics. Awake makes sure the SDK is
 * initialized and the app is activated. Each Log method then builds a fresh string-keyed parameter
 * dictionary and sends one named event through FB.LogAppEvent, or through FB.LogPurchase for
 * purchases. The methods keep no state between calls, so they can be called in any order. The
 * event names and parameter keys written here are the exact strings that reach the SDK.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace AnalyticsModule
{
    public class FacebookController : MonoBehaviour
    {
        /// <summary>
        /// LogDoublePoints sends these values by their ToString names, so renaming a member changes
        /// the logged string; for example, Roulette is logged as "Roulette".
        /// </summary>
        public enum DoublePointsType
        {
            DailyQuests,
            Achievements,
            Battle,
            Roulette
        }

        public SocialShare share;
        
        private void Awake()
        {
            // When the SDK is already initialized, only the activation is sent. Otherwise
            // activation is placed in the Init completion callback, so it happens only after Init
            // reports that it has finished.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() => { FB.ActivateApp(); }, null);
            }
        }

        public void LogAchivedLevel(string level)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_level"] = level;

            // valueToSum is null, so the fb_level parameter is the only data this event carries.
            FB.LogAppEvent("fb_mobile_level_achieved", null, parameters);
        }

        public void LogCustomEvent(int value, String name)
        {
            var parameters = new Dictionary<string, object>();
            parameters["value"] = value;
            parameters["name"] = name;

            // The event name is the literal "LogCustomEvent", and the caller's name travels as a
            // parameter, so every custom event shares one event name and differs only by its name
            // and value parameters.
            FB.LogAppEvent("LogCustomEvent", null, parameters);
        }

        public void LogPurchaseCharacter(String character)
        {
            var parameters = new Dictionary<string, object>();
            parameters["Character"] = character;

            FB.LogAppEvent("menu_character_purchased", null, parameters);
        }

        internal void LogIAP(string purchaseId, decimal price, string currency, string type)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("type", type);
            parameters.Add("purchaseID", purchaseId);
            // The price is narrowed from decimal to float for the SDK, so an amount such as 4.99
            // arrives as the nearest float. The currency is passed through unchanged.
            FB.LogPurchase((float) price, currency, parameters);
        }

        internal void LogCompletedTutorialEvent(int step)
        {
            // Writes the step to the Unity console on every call, before the event is sent.
            Debug.Log("Facebook INDEX is " + step);

            var parameters = new Dictionary<string, object>();
            parameters["fb_content_id"] = step;
            // fb_success is fixed at 1, so this event only ever reports a successful completion.
            parameters["fb_success"] = 1;
            FB.LogAppEvent("fb_mobile_tutorial_completion", null, parameters);
        }

        public void LogSpentCreditsEvent(String type, int totalValue)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_content_type"] = type;

            // totalValue is passed as the event's valueToSum rather than as a parameter, and type
            // goes into fb_content_type.
            FB.LogAppEvent("fb_mobile_spent_credits", totalValue, parameters);
        }

        public void LogUnlockedAchievementEvent(int id, int tier)
        {
            var parameters = new Dictionary<string, object>();
            // The achievement id is sent in the fb_description slot and the tier in fb_level, both
            // as integers.
            parameters["fb_description"] = id;
            parameters["fb_level"] = tier;

            FB.LogAppEvent("fb_mobile_achievement_unlocked", null, parameters);
        }

        public void LogRatedEvent(DevToDevController.RateButtonType rate)
        {
            var parameters = new Dictionary<string, object>();
            // The enum member's name goes into fb_max_rating_value, while its underlying integer
            // becomes valueToSum; a member whose value is 3 would log 3.
            parameters["fb_max_rating_value"] = rate.ToString();

            FB.LogAppEvent("fb_mobile_rate", (int) rate, parameters);
        }

        internal void LogShare()
        {
            var parameters = new Dictionary<string, object>();
            parameters["Shared"] = "true";
            FB.LogAppEvent("level_progress_shared", null, parameters);
        }

        internal void LogEnterShop()
        {
            var parameters = new Dictionary<string, object>();
            // The dictionary is empty, so the event carries only its name.
            FB.LogAppEvent("store_entered", null, parameters);
        }

        internal void LogDailyQuestTaken()
        {
            var parameters = new Dictionary<string, object>();
            FB.LogAppEvent("menu_daily_quest_taken", null, parameters);
        }

        internal void LogDrop(string type, int level)
        {
            var parameters = new Dictionary<string, object>();
            parameters["Mode"] = type;
            parameters["Level_ID"] = level;

            FB.LogAppEvent("Drop", null, parameters);
        }

        internal void LogUpgrade(string upgradeName, int coinsLeft, int soulsLeft, int currentTier)
        {
            var parameters = new Dictionary<string, object>();
            parameters["ItemID"] = upgradeName;
            parameters["coin_left"] = coinsLeft;
            parameters["souls_left"] = soulsLeft;
            // Keys are sent exactly as written, including the spaces in this one, which the other
            // keys in this class do not have.
            parameters["tier after buy"] = currentTier;
            FB.LogAppEvent("upgrade_item_purchased", null, parameters);
        }

        internal void LogDailyReward()
        {
            var parameters = new Dictionary<string, object>();
            FB.LogAppEvent("NextDay_DailyReward", null, parameters);
        }

        internal void LogDoublePoints(DoublePointsType type)
        {
            var parameters = new Dictionary<string, object>();
            parameters["Type"] = type.ToString();
            FB.LogAppEvent("Double_points", null, parameters);
        }

        internal void LogPvP(bool isLose)
        {
            var parameters = new Dictionary<string, object>();
            // isLose true logs "Lose" and false logs "Win"; there is no third result value.
            if (isLose)
                parameters["Result"] = "Lose";
            else parameters["Result"] = "Win";
            FB.LogAppEvent("PvP_Finish_battle", null, parameters);
        }

        internal void LogPvE(bool isLose)
        {
            var parameters = new Dictionary<string, object>();
            if (isLose)
                parameters["Result"] = "Lose";
            else parameters["Result"] = "Win";
            // Uses the same Result mapping as LogPvP, under a separate event name.
            FB.LogAppEvent("PvE_Finish_battle", null, parameters);
        }
    }
}
