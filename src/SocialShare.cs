/*
 * Shares the game to Facebook and through the native share sheet. PostToFacebook posts a feed link
 * and text taken from the global LevelSettings. PostOnInstagram copies a bundled promo image into
 * persistent storage the first time, then opens a share sheet with that image and the configured
 * text. Start must initialize BetterStreamingAssets before the first copy reads from it.
 */
using UnityEngine;
using System.IO;
using Facebook.Unity;
using System;
using VoxelBusters.NativePlugins;

public class SocialShare : MonoBehaviour
{
    private void Start()
    {
        BetterStreamingAssets.Initialize();
    }

    internal void PostToFacebook()
    {
        // When GlobalController.instance is null, the null-conditional yields null and the Uri
        // constructor throws before FB.FeedShare is reached.
        var link = new Uri(GlobalController.instance?.gameSettings.facebookPostLink);
        FB.FeedShare("", link, GlobalController.instance?.gameSettings.facebookLinkText, "",
            "", null, "", FeedCallback);
    }

    private void FeedCallback(IShareResult result)
    {
        if (!result.Cancelled)
        {
            if (string.IsNullOrEmpty(result.Error))
            {
            }
        }
    }

    internal void PostOnInstagram()
    {
        var assetPath = Application.persistentDataPath + "/Promo/Promo.jpg";
        // The copy happens only when the file is missing, so later calls reuse the image already
        // written; CreateDirectory does nothing when the folder already exists.
        if (!File.Exists(Application.persistentDataPath + "/Promo/Promo.jpg"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Promo");
            byte[] fileData = BetterStreamingAssets.ReadAllBytes("Promo.jpg");
            File.WriteAllBytes(Application.persistentDataPath + "/Promo" + "/Promo.jpg", fileData);
        }

        var shareSheet = new ShareSheet();
        shareSheet.Text = GlobalController.instance?.gameSettings.instagramText;
        // The path attached is the persistent copy, so it points to the same file whether it was
        // just written or already present.
        shareSheet.AttachImageAtPath(assetPath);
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(shareSheet, null);
    }
}
