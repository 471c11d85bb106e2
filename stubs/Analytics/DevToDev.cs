// Stand-in for the DevToDev analytics SDK (Analytics, ActiveUser, CustomEventParams): every event and
// user-data change prints to standard output. DevToDev.Core.Utils.Debugging: nothing from it is used.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
    public static class Analytics
    {
        public static ActiveUser ActiveUser { get; } = new ActiveUser();

        /// <summary>
        /// This only logs the choice; later messages print even when logging is off. In DevToDev,
        /// this call switches the SDK's own logging on or off.
        /// </summary>
        public static void SetActiveLog(bool isActive)
        {
            Print("log " + (isActive ? "on" : "off"));
        }

        public static void StartSession()
        {
            Print("session started");
        }

        public static void Tutorial(int step)
        {
            Print("tutorial step " + step);
        }

        public static void LevelUp(int level)
        {
            Print("level up " + level);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Print("event " + eventName + " " + eventParams);
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Print("real payment " + transactionId + ": " + inAppName + " " + inAppPrice + " " + inAppCurrencyISOCode);
        }

        internal static void Print(string message)
        {
            Debug.Log("DevToDev: " + message);
        }
    }

    // The player's profile values as the analytics service keeps them.
    public class ActiveUser
    {
        readonly Dictionary<string, object> userData = new Dictionary<string, object>();

        public void AppendUserData(string key, object value)
        {
            userData[key] = value;
            Analytics.Print("user data " + key + " = " + value);
        }

        public void Increment(string key, int value)
        {
            long current = userData.TryGetValue(key, out object old) ? Convert.ToInt64(old) : 0;
            userData[key] = current + value;
            Analytics.Print("user data " + key + " += " + value + " -> " + userData[key]);
        }
    }

    public class CustomEventParams
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, string value)
        {
            values[key] = value;
        }

        public void AddParam(string key, int value)
        {
            values[key] = value;
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", values.Select(kv => kv.Key + ": " + kv.Value)) + "}";
        }
    }
}

namespace DevToDev.Core.Utils.Debugging
{
}
