using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace AnalyticsModule
{
    public class FacebookController : MonoBehaviour
    {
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
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["fb_level"] = level;

            FB.LogAppEvent("fb_mobile_level_achieved", null, tutorialParameters);
        }

        public void LogCustomEvent(int value, String name)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["value"] = value;
            tutorialParameters["name"] = name;

            FB.LogAppEvent("LogCustomEvent", null, tutorialParameters);
        }

        public void LogPurchaseCharacter(String character)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["Character"] = character;

            FB.LogAppEvent("menu_character_purchased", null, tutorialParameters);
        }

        internal void LogIAP(string purchaseId, decimal price, string currency, string type)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters.Add("type", type);
            tutorialParameters.Add("purchaseID", purchaseId);
            FB.LogPurchase((float) price, currency, tutorialParameters);
        }

        internal void LogCompletedTutorialEvent(int step)
        {
            Debug.Log("Facebook INDEX is " + step);

            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["fb_content_id"] = step;
            tutorialParameters["fb_success"] = 1;
            FB.LogAppEvent("fb_mobile_tutorial_completion", null, tutorialParameters);
        }

        public void LogSpentCreditsEvent(String type, int totalValue)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["fb_content_type"] = type;

            FB.LogAppEvent("fb_mobile_spent_credits", totalValue, tutorialParameters);
        }

        public void LogUnlockedAchievementEvent(int id, int tier)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["fb_description"] = id;
            tutorialParameters["fb_level"] = tier;

            FB.LogAppEvent("fb_mobile_achievement_unlocked", null, tutorialParameters);
        }

        public void LogRatedEvent(DevToDevController.RateButtonType rate)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["fb_max_rating_value"] = rate.ToString();

            FB.LogAppEvent("fb_mobile_rate", (int) rate, tutorialParameters);
        }

        internal void LogShare()
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["Shared"] = "true";
            FB.LogAppEvent("level_progress_shared", null, tutorialParameters);
        }

        internal void LogEnterShop()
        {
            var tutorialParameters = new Dictionary<string, object>();
            FB.LogAppEvent("store_entered", null, tutorialParameters);
        }

        internal void LogDailyQuestTaken()
        {
            var tutorialParameters = new Dictionary<string, object>();
            FB.LogAppEvent("menu_daily_quest_taken", null, tutorialParameters);
        }

        internal void LogDrop(string type, int level)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["Mode"] = type;
            tutorialParameters["Level_ID"] = level;

            FB.LogAppEvent("Drop", null, tutorialParameters);
        }

        internal void LogUpgrade(string upgradeName, int coinsLeft, int soulsLeft, int currentTier)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["ItemID"] = upgradeName;
            tutorialParameters["coin_left"] = coinsLeft;
            tutorialParameters["souls_left"] = soulsLeft;
            tutorialParameters["tier after buy"] = currentTier;
            FB.LogAppEvent("upgrade_item_purchased", null, tutorialParameters);
        }

        internal void LogDailyReward()
        {
            var tutorialParameters = new Dictionary<string, object>();
            FB.LogAppEvent("NextDay_DailyReward", null, tutorialParameters);
        }

        internal void LogDoublePoints(DoublePointsType type)
        {
            var tutorialParameters = new Dictionary<string, object>();
            tutorialParameters["Type"] = type.ToString();
            FB.LogAppEvent("Double_points", null, tutorialParameters);
        }

        internal void LogPvP(bool isLose)
        {
            var tutorialParameters = new Dictionary<string, object>();
            if (isLose)
                tutorialParameters["Result"] = "Lose";
            else tutorialParameters["Result"] = "Win";
            FB.LogAppEvent("PvP_Finish_battle", null, tutorialParameters);
        }

        internal void LogPvE(bool isLose)
        {
            var tutorialParameters = new Dictionary<string, object>();
            if (isLose)
                tutorialParameters["Result"] = "Lose";
            else tutorialParameters["Result"] = "Win";
            FB.LogAppEvent("PvE_Finish_battle", null, tutorialParameters);
        }
    }
}
