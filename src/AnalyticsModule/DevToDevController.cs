/*
 * Starts a DevToDev analytics session when the component starts, then offers internal methods that
 * record gameplay, economy, tutorial, rating and payment events. Most methods either change a
 * named counter on the DevToDev active user or send a named custom event. They then pass the same
 * fact to the Facebook controller, and for tutorial steps and payments also to the AppsFlyer
 * controller, both reached through AnalyticsModuleManager.instance. The counter names are plain
 * strings that must match between SetProfileProps and the increment methods, or DevToDev will
 * record them as separate values.
 */
using UnityEngine;
using DevToDev;
using UnityEngine.SceneManagement;

namespace AnalyticsModule
{
    public class DevToDevController : MonoBehaviour
    {
        /// <summary>
        /// LogRate sends the member name through ToString as Button_ID, so renaming a member
        /// changes the reported value, for example "cancel".
        /// </summary>
        public enum RateButtonType { yes, no, cancel }

		void Start()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::Start");
            // Turns on the SDK's log output before StartSession, so the session start is covered
            // by that setting.
            Analytics.SetActiveLog(true);
            Analytics.StartSession();

            MonoDebug.LogRed("Analytics Started!!!", true);
        }

        /// <summary>
        /// Appends 0 under each counter name. The strings here are the same ones the increment
        /// methods below use, including the spaces and brackets.
        /// </summary>
        private void SetProfileProps()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::SetProfileProps");
            Analytics.ActiveUser.AppendUserData("Battles played PvP", 0);
            Analytics.ActiveUser.AppendUserData("Wins PvP (Battles)", 0);
            Analytics.ActiveUser.AppendUserData("Loses PvP (Battles)", 0);

            Analytics.ActiveUser.AppendUserData("Battles played PvE", 0);
            Analytics.ActiveUser.AppendUserData("Wins PvE (Battles)", 0);
            Analytics.ActiveUser.AppendUserData("Loses PvE (Battles)", 0);

            Analytics.ActiveUser.AppendUserData("Double_points_Roulette", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_Battle", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_Achievements", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_DailyQuest", 0);
            Analytics.ActiveUser.AppendUserData("NextDay_DailyReward", 0);

            Analytics.ActiveUser.AppendUserData("Coins", 0);
            Analytics.ActiveUser.AppendUserData("Souls", 0);
            Analytics.ActiveUser.AppendUserData("Upgrades", 0);
            Analytics.ActiveUser.AppendUserData("Characters", 0);
        }

        /// <summary>
        /// Always adds exactly 1 to the named counter. IncrementCoins and IncrementSouls skip this
        /// helper because they add a caller-supplied amount instead.
        /// </summary>
        private void IncrementProfileStat(string value)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementProfileStat");
            int increment = 1;
            Analytics.ActiveUser.Increment(value, increment);
        }

        internal void IncrementPvpPlays()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPvpPlays");
            IncrementProfileStat("Battles played PvP");
        }

        internal void IncrementPvpWins()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPvpWins");
            IncrementProfileStat("Wins PvP (Battles)");
            // The ?. checks only the manager, not its facebook field. The bool passed is false for
            // a win and true for a loss, as IncrementPvpLoses shows, so it flags a loss.
            AnalyticsModuleManager.instance?.facebook.LogPvP(false);
        }

        internal void IncrementPvpLoses()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPvpLoses");
            IncrementProfileStat("Loses PvP (Battles)");
            AnalyticsModuleManager.instance?.facebook.LogPvP(true);
        }

        internal void IncrementPvePlays()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPvePlays");
            IncrementProfileStat("Battles played PvE");
        }

        internal void IncrementPveWins()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPveWins");
            IncrementProfileStat("Wins PvE (Battles)");
            // Same win/loss rule as the PvP methods: false here, true in IncrementPveLoses.
            AnalyticsModuleManager.instance?.facebook.LogPvE(false);
        }

        internal void IncrementPveLoses()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementPveLoses");
            IncrementProfileStat("Loses PvE (Battles)");
            AnalyticsModuleManager.instance?.facebook.LogPvE(true);
        }

        /// <summary>
        /// The four double-points methods differ only in the counter string and the
        /// DoublePointsType member passed to Facebook.
        /// </summary>
        internal void IncrementDPRoulette()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementDPRoulette");
            IncrementProfileStat("Double_points_Roulette");
            AnalyticsModuleManager.instance?.facebook.LogDoublePoints(FacebookController.DoublePointsType.Roulette);
        }

        internal void IncrementDPBattle()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementDPBattle");
            IncrementProfileStat("Double_points_Battle");
            AnalyticsModuleManager.instance?.facebook.LogDoublePoints(FacebookController.DoublePointsType.Battle);
        }

        internal void IncrementDPAchievements()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementDPAchievements");
            IncrementProfileStat("Double_points_Achievements");
            AnalyticsModuleManager.instance?.facebook.LogDoublePoints(FacebookController.DoublePointsType.Achievements);
        }

        internal void IncrementDPDailyQuests()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementDPDailyQuests");
            IncrementProfileStat("Double_points_DailyQuest");
            AnalyticsModuleManager.instance?.facebook.LogDoublePoints(FacebookController.DoublePointsType.DailyQuests);
        }

        /// <summary>
        /// Counts a next-day daily reward and reports it to Facebook without parameters.
        /// </summary>
        internal void IncrementDailyReward()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementDailyReward");
            IncrementProfileStat("NextDay_DailyReward");
            AnalyticsModuleManager.instance?.facebook.LogDailyReward();
        }

        /// <summary>
        /// Adds amount rather than 1 and reports the same amount to Facebook as spent credits under
        /// the name "Coins". For example, IncrementCoins(50) raises the Coins counter by 50 and
        /// logs 50 spent.
        /// </summary>
        internal void IncrementCoins(int amount)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementCoins");
            Analytics.ActiveUser.Increment("Coins", amount);
            AnalyticsModuleManager.instance?.facebook.LogSpentCreditsEvent("Coins", amount);
        }

        /// <summary>
        /// Mirrors IncrementCoins for the "Souls" counter and currency name.
        /// </summary>
        internal void IncrementSouls(int amount)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementSouls");
            Analytics.ActiveUser.Increment("Souls", amount);
            AnalyticsModuleManager.instance?.facebook.LogSpentCreditsEvent("Souls", amount);
        }

        /// <summary>
        /// Upgrades and Characters are counted in DevToDev only and are not forwarded.
        /// </summary>
        internal void IncrementUpgrades()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementUpgrades");
            IncrementProfileStat("Upgrades");
        }

        internal void IncrementCharacters()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::IncrementCharacters");
            IncrementProfileStat("Characters");
        }

        /// <summary>
        /// Of the non-payment events, only the tutorial step reaches all three services: DevToDev,
        /// AppsFlyer and Facebook.
        /// </summary>
        internal void LogTutorialStep(int tutorialStep)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogTutorialStep");
            Analytics.Tutorial(tutorialStep);

            AnalyticsModuleManager.instance?.appsFlyer.LogTutorial(tutorialStep);
            AnalyticsModuleManager.instance?.facebook.LogCompletedTutorialEvent(tutorialStep);
        }

        /// <summary>
        /// Level-ups go to DevToDev only.
        /// </summary>
        internal void LogLevelUp(int newLevel)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogLevelUp");
            Analytics.LevelUp(newLevel);
        }

        /// <summary>
        /// The parameter keys are exact strings, including the space in "tier after buy". The same
        /// four values go to Facebook unchanged.
        /// </summary>
        internal void LogUpgradePurchase(string upgradeName, int coinsLeft, int soulsLeft, int currentTier)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogUpgradePurchase");
            string eventName = "upgrade_item_purchased";
            CustomEventParams aEvent = new CustomEventParams();

            aEvent.AddParam("ItemID", upgradeName);
            aEvent.AddParam("coin_left", coinsLeft);
            aEvent.AddParam("souls_left", soulsLeft);
            aEvent.AddParam("tier after buy", currentTier);

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogUpgrade(upgradeName, coinsLeft, soulsLeft, currentTier);
        }

        /// <summary>
        /// Sends the achievement id and tier under these keys, then forwards both to Facebook.
        /// </summary>
        internal void LogGetAchievement(int id, int tier)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogGetAchievement");
            string eventName = "menu_achievement_taken";
            CustomEventParams aEvent = new CustomEventParams();

            aEvent.AddParam("achievementID", id);
            aEvent.AddParam("achievement_level", tier);

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogUnlockedAchievementEvent(id, tier);
        }

        /// <summary>
        /// Level_ID is the build index of whatever scene is active at call time, so calling this
        /// before the battle scene loads reports the menu scene. This event is not forwarded.
        /// </summary>
        internal void LogStartPVE()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogStartPVE");
            string eventName = "Start_PvE_Level";
            CustomEventParams aEvent = new CustomEventParams();
            aEvent.AddParam("Level_ID", SceneManager.GetActiveScene().buildIndex);

            Analytics.CustomEvent(eventName, aEvent);
        }

        /// <summary>
        /// Same as LogStartPVE under the PvP event name. It is not forwarded either.
        /// </summary>
        internal void LogStartPVP()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogStartPVP");
            string eventName = "Start_PvP_Level";
            CustomEventParams aEvent = new CustomEventParams();
            aEvent.AddParam("Level_ID", SceneManager.GetActiveScene().buildIndex);

            Analytics.CustomEvent(eventName, aEvent);
        }

        /// <summary>
        /// isNetwork picks the mode: true gives "PvP", false gives "PvE". The scene build index is
        /// read again for the Facebook call, so both services get the same level id.
        /// </summary>
        internal void LogDrop(bool isNetwork)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogDrop");
            string eventName = "Drop";
            CustomEventParams aEvent = new CustomEventParams();
            aEvent.AddParam("Level_ID", SceneManager.GetActiveScene().buildIndex);
            if (isNetwork)
            {
                aEvent.AddParam("Mode", "PvP");
                AnalyticsModuleManager.instance?.facebook.LogDrop("PvP", SceneManager.GetActiveScene().buildIndex);
            }
            else
            {
                aEvent.AddParam("Mode", "PvE");
                AnalyticsModuleManager.instance?.facebook.LogDrop("PvE", SceneManager.GetActiveScene().buildIndex);
            }
            Analytics.CustomEvent(eventName, aEvent);
        }

        /// <summary>
        /// Sends the event with an empty parameter set; only the event name carries information.
        /// </summary>
        internal void LogDailyQuestTaken()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogDailyQuestTaken");
            string eventName = "menu_daily_quest_taken";
            CustomEventParams aEvent = new CustomEventParams();

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogDailyQuestTaken();
        }

        /// <summary>
        /// Also sent with empty parameters, then forwarded to Facebook.
        /// </summary>
        internal void LogEnterShop()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogEnterShop");
            string eventName = "store_entered";
            CustomEventParams aEvent = new CustomEventParams();

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogEnterShop();
        }

        /// <summary>
        /// DevToDev gets the price cast to float and a name made by dropping the first 19
        /// characters of purchaseId. For example, a 25-character id keeps its last 6 characters
        /// plus " IAP". An id shorter than 19 characters makes Remove throw, and then neither
        /// AppsFlyer nor Facebook is called. Both of those get the full id and the decimal price.
        /// </summary>
        internal void LogIAP(string trans, string purchaseId, decimal price, string currency)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogIAP");
            Analytics.RealPayment(trans, (float)price, purchaseId.Remove(0, 19) + " IAP", currency);

            AnalyticsModuleManager.instance?.appsFlyer.LogIAP(purchaseId, price, currency, "IAP");
            AnalyticsModuleManager.instance?.facebook.LogIAP(purchaseId, price, currency, "IAP");
        }

        /// <summary>
        /// Same flow as LogIAP with the suffix and type "Offer".
        /// </summary>
        internal void LogBuyOffer(string trans, string purchaseId, decimal price, string currency)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogBuyOffer");
            Analytics.RealPayment(trans, (float)price, purchaseId.Remove(0, 19) + " Offer", currency);

            AnalyticsModuleManager.instance?.appsFlyer.LogIAP(purchaseId, price, currency, "Offer");
            AnalyticsModuleManager.instance?.facebook.LogIAP(purchaseId, price, currency, "Offer");
        }

        /// <summary>
        /// Same flow as LogIAP with the suffix and type "Minibank".
        /// </summary>
        internal void LogBuyMinibank(string trans, string purchaseId, decimal price, string currency)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogBuyMinibank");
            Analytics.RealPayment(trans, (float)price, purchaseId.Remove(0, 19) + " Minibank", currency);

            AnalyticsModuleManager.instance?.appsFlyer.LogIAP(purchaseId, price, currency, "Minibank");
            AnalyticsModuleManager.instance?.facebook.LogIAP(purchaseId, price, currency, "Minibank");
        }

        internal void LogShare()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogShare");
            string eventName = "level_progress_shared";
            CustomEventParams aEvent = new CustomEventParams();
            // The value is the string "true", not a bool.
            aEvent.AddParam("shared", "true");

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogShare();
        }

        internal void LogRate(RateButtonType rate)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogRate");
            string eventName = "Rate_screen_viewed";
            CustomEventParams aEvent = new CustomEventParams();
            aEvent.AddParam("Button_ID", rate.ToString());

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogRatedEvent(rate);
        }

        /// <summary>
        /// The character id goes to DevToDev as characterID and to Facebook unchanged.
        /// </summary>
        internal void LogPurchaseCharacter(string character)
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::LogPurchaseCharacter");
            string eventName = "menu_character_purchased";
            CustomEventParams aEvent = new CustomEventParams();
            aEvent.AddParam("characterID", character);

            Analytics.CustomEvent(eventName, aEvent);

            AnalyticsModuleManager.instance?.facebook.LogPurchaseCharacter(character);
        }

        public DevToDevController()
        {
            AndroidModel.AdInjectLog("xxz   DevToDevController::.ctor");
        }
    }
}
