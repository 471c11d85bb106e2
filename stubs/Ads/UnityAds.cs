// Stand-in for Unity Ads (UnityEngine.Advertisements): it initializes, but no ad is ever loaded or shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            if (isInitialized)
                return;
            isInitialized = true;
            Debug.Log("Unity Ads: initialized for game " + gameId + (testMode ? " (test mode)" : "") + "; no ads will be loaded");
        }
    }
}
