/*
 * Ad-configuration asset holding app and ad-unit ids and the banner placement. Its helpers give
 * Google Mobile Ads and Unity Ads the values to use.
 */
using GoogleMobileAds.Api;
using UnityEngine;

[CreateAssetMenu]
public class PublishReferences : ScriptableObject
{
    #region Variables

    public string iOSAppID;
    public string unityAdsID_Android;
    public string unityAdsID_iOS;
    [Space] public string androidBannerID;
    public string iOSBannerID;
    [Space] public bool isTest;

    public enum Positions
    {
        Top,
        Bottom
    }

    public Positions BannerStartPosition;

    #endregion

    #region HelpFunctions

    public AdPosition GetBannerPosition()
    {
        // Maps the inspector enum onto the SDK's AdPosition; the final return catches any value
        // outside the two members and defaults to Top.
        switch (BannerStartPosition)
        {
            case Positions.Top:
                return AdPosition.Top;
            case Positions.Bottom:
                return AdPosition.Bottom;
        }

        return AdPosition.Top;
    }

    public string GetBannerID()
    {
        // When isTest is set, a fixed placeholder id is returned instead of androidBannerID.
        if (isTest)
        {
            return "YOUR_TEST_BANNER_AD_UNIT_ID";
        }

        return androidBannerID;
    }

    public string GetUnityID()
    {
        return unityAdsID_Android;
    }

    public string androidAppID()
    {
        return Application.identifier;
    }

    #endregion
}
