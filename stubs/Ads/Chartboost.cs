// Stand-in for the Chartboost ad SDK: no ad is ever cached or shown; each request prints what was asked.
// src/ChartboostSDK/CBTypes.cs holds its enums.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        public static void cacheInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial asked to cache at location " + location + ": no ad loaded");
        }
    }
}
