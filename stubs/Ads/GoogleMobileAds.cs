// Stand-in for Google Mobile Ads (banner, interstitial, ad request): no ad is ever loaded or shown; each
// request prints what was asked. AdPosition is the game's own (src/GoogleMobileAds/Api/ApiEnums.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        readonly string name;

        AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class AdRequest
    {
        readonly List<string> testDevices;

        AdRequest(List<string> testDevices)
        {
            this.testDevices = testDevices;
        }

        public override string ToString()
        {
            return "ad request (test devices: " + string.Join(", ", testDevices) + ")";
        }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(testDevices));
            }
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize adSize;
        AdPosition position;

        // Never raised: no ad is loaded.
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Google Mobile Ads: banner " + adUnitId + " (" + adSize + ", " + position + ") asked to load an " + request + ": no ad loaded");
        }

        public void Show()
        {
            Debug.Log("Google Mobile Ads: banner " + adUnitId + " asked to show: no ad loaded, nothing shown");
        }

        public void SetPosition(AdPosition adPosition)
        {
            position = adPosition;
            Debug.Log("Google Mobile Ads: banner " + adUnitId + " moved to " + position);
        }

        public void Destroy()
        {
            Debug.Log("Google Mobile Ads: banner " + adUnitId + " destroyed");
        }
    }

    // Named by the game's field; no interstitial is ever loaded.
    public class InterstitialAd
    {
    }

    // Named by the ad loader contract in src/GoogleMobileAds/Common; never raised.
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
