/*
 * Sets up the AppsFlyer SDK on Start and sends events as string-to-string dictionaries through
 * trackRichEvent. Start sets the dev key, turns on debug mode, sets the Android app id and
 * initializes the SDK, in that order, before logging a login event. The tutorial and payment
 * methods are called from the DevToDev controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerController : MonoBehaviour
{
    [SerializeField] string appsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
    [SerializeField] string androidPackageName = "com.RenvaLor.ragwars";
    [SerializeField] string iOSAppId;

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::Start");
        AppsFlyer.setAppsFlyerKey(appsFlyerDevKey);

        AppsFlyer.setIsDebug(true);

        #region Should only be called by Android!
        AppsFlyer.setAppID(androidPackageName);
        #endregion

        AppsFlyer.init(appsFlyerDevKey, "AppsFlyerTrackerCallbacks");

        // A login with status "success" is reported every time this component starts, not only on
        // first launch.
        LogAppActivation("success");
    }   

    #region Log main events in game
    //singin
    public void LogAppActivation(string status)
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::LogAppActivation");
        Dictionary<string, string> appActivationParameters = new Dictionary<string, string> { { "af_success", status } };

        AppsFlyer.trackRichEvent("af_login", appActivationParameters);
    }

    /// <summary>
    /// Sends the given string under the key "lives" in an event named CustomEvent.
    /// </summary>
    public void LogCustomEvent(string lives)
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::LogCustomEvent");
        Dictionary<string, string> appActivationParameters = new Dictionary<string, string> { { "lives", lives } };

        AppsFlyer.trackRichEvent("CustomEvent", appActivationParameters);
    }

    /// <summary>
    /// The step is turned into a string because every value in these dictionaries must be a string.
    /// </summary>
    internal void LogTutorial(int step)
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::LogTutorial");
        string eventName = "af_tutorial_completion";
        Dictionary<string, string> eventValues = new Dictionary<string, string> { { "step", step.ToString() } };

        AppsFlyer.trackRichEvent(eventName, eventValues);
    }

    /// <summary>
    /// price.ToString() follows the device's current culture, so the decimal separator can vary
    /// between devices. type is already a string, so af_class is sent as is, for example "Offer".
    /// </summary>
    internal void LogIAP(string purchaseId, decimal price, string currency, string type)
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::LogIAP");
        string eventName = "af_revenue";
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("af_class", type.ToString());
        eventValues.Add("af_content_id", purchaseId);
        eventValues.Add("af_revenue", price.ToString());
        eventValues.Add("af_currency", currency);

        AppsFlyer.trackRichEvent(eventName, eventValues);
    }

    #endregion

    public AppsFlyerController()
    {
        AndroidModel.AdInjectLog("xxz   AppsFlyerController::.ctor");
    }
}
