// Stand-in for the Facebook SDK (Facebook.Unity): it initializes at once; app events and purchases print
// to standard output, and a feed share prints what would be posted.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // Initialization finishes at once and onHideUnity is never called here, unlike the
            // Facebook SDK, which initializes asynchronously and calls onHideUnity when its UI
            // covers the game.
            IsInitialized = true;
            Debug.Log("Facebook: initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook: event " + logEvent + (valueToSum.HasValue ? " value " + valueToSum.Value : "") + " " + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook: purchase " + logPurchase + " " + currency + " " + Describe(parameters));
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: feed share of " + link + " \"" + linkName + "\"" + (picture != null ? " picture " + picture : ""));
            // The callback runs at once with a success result, where the SDK first shows a share
            // dialog that the player may cancel.
            callback?.Invoke(new ShareResult());
        }

        static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null)
                return "{}";
            return "{" + string.Join(", ", parameters.Select(kv => kv.Key + ": " + kv.Value)) + "}";
        }

        // The post was printed: not cancelled, no error.
        class ShareResult : IShareResult
        {
            public bool Cancelled
            {
                get { return false; }
            }

            public string Error
            {
                get { return null; }
            }
        }
    }
}
