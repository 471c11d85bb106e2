// Stand-in for the AppsFlyer attribution SDK: the settings are kept and every event prints to standard
// output.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    static string devKey;
    static string appId;
    static bool isDebug;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setIsDebug(bool shouldEnable)
    {
        isDebug = shouldEnable;
    }

    public static void setAppID(string packageName)
    {
        appId = packageName;
    }

    /// <summary>
    /// The callback object is only logged. Unlike AppsFlyer, this stub never sends conversion data
    /// to it.
    /// </summary>
    public static void init(string key, string callbackObject)
    {
        devKey = key;
        Debug.Log("AppsFlyer: started for " + appId + " with key " + devKey + (isDebug ? " (debug)" : "") + ", callbacks to " + callbackObject);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: event " + eventName + " {" + string.Join(", ", eventValues.Select(kv => kv.Key + ": " + kv.Value)) + "}");
    }
}
