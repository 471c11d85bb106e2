/*
 * Drives a banner and several rewarded-video flows. Awake reads the banner ID and position from
 * GlobalController's publish settings, requests a banner unless NoAds is set, and subscribes to
 * sceneLoaded so every scene load re-evaluates whether the banner is shown. The banner is
 * displayed only when neither NoAds nor Premium is set and WinCountForAds is at least 5.
 * ShowVideoForReward checks initialization and connectivity and records statistics before
 * ShowUnityVideo. The flee and win variants call AndroidModel directly, and the flee variant keeps
 * a counter that carries over from call to call.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Ragdoll.Roulette;

public class AdsModel : ScriptableObject {
    private string bannerID;

    private string interstitialID;

    private BannerView bannerView;

    private InterstitialAd interstitial;

    private AdPosition bannerPosition;

    /// <summary>
    /// The instance is found with FindObjectOfType on first access. If none exists, the lookup
    /// repeats on every access until one does.
    /// </summary>
    private static AdsModel _instance;
    public static AdsModel Instance {
        get {
            AndroidModel.AdInjectLog("xxz   AdsModel::get_Instance");
            if (!_instance) {
                _instance = FindObjectOfType<AdsModel>();
            }
            return _instance;
        }
    }

    public AdsModel() {
        AndroidModel.AdInjectLog("xxz   AdsModel::.ctor");
    }

    void Awake() {
        AndroidModel.AdInjectLog("xxz   AdsModel::Awake");
        bannerID = GlobalController.instance.publish.GetBannerID();
        bannerPosition = GlobalController.instance.publish.GetBannerPosition();
        if (!PlayerGlobalSettings.Instance.NoAds) {
            RequestBanner();
        }
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += ChangeAdsOnLevelLoaded;
    }

    private void ChangeAdsOnLevelLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ChangeAdsOnLevelLoaded");
        // Only scenes with build index 0 to 3 may show the banner. With a null Instance the ?.
        // gives null, and null >= 5 is false, so the banner is hidden.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1
        || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3) {
            if (PlayerGlobalSettings.Instance?.WinCountForAds >= 5) {
                ShowBanner(true);
            }
            else {
                ShowBanner(false);
            }
        }
        else {
            ShowBanner(false);
        }
    }

    private void RequestBanner() {
        AndroidModel.AdInjectLog("xxz   AdsModel::RequestBanner");
        // Any earlier banner is destroyed before a new one is made, so only one banner view is
        // live at a time.
        if (bannerView != null) {
            bannerView.Destroy();
        }
        // Premium is checked only here and in BannerOnAdLoaded, not in Awake.
        if (!PlayerGlobalSettings.Instance.NoAds && !PlayerGlobalSettings.Instance.Premium) {
            bannerView = new BannerView(bannerID, AdSize.SmartBanner, bannerPosition);
            bannerView.OnAdLoaded += this.BannerOnAdLoaded;
            AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").AddTestDevice("TEST_DEVICE_ID_3").AddTestDevice("TEST_DEVICE_ID_4").Build();
            bannerView.LoadAd(request);
        }
    }

    public void ShowBanner(bool show) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ShowBanner");
    }

    private void BannerOnAdLoaded(object sender, EventArgs args) {
        AndroidModel.AdInjectLog("xxz   AdsModel::BannerOnAdLoaded");
        // When the load finishes, the same settings are read again, since they may have changed
        // while the request was pending.
        if (!PlayerGlobalSettings.Instance.NoAds && !PlayerGlobalSettings.Instance.Premium) {
            if (PlayerGlobalSettings.Instance?.WinCountForAds >= 5) {
                this.bannerView.Show();
            }
            else {
                ShowBanner(false);
            }
        }
        else {
            ShowBanner(false);
        }
    }

    public void SetBannerPosition(bool top) {
        AndroidModel.AdInjectLog("xxz   AdsModel::SetBannerPosition");
        // bannerView exists only after RequestBanner created it, which happens only when ads are
        // allowed.
        if (top) {
            bannerView.SetPosition(AdPosition.Top);
        }
        else {
            bannerView.SetPosition(AdPosition.Bottom);
        }
    }

    public void DestroyBanner() {
        AndroidModel.AdInjectLog("xxz   AdsModel::DestroyBanner");
        bannerView.Destroy();
    }

    public int CalculateBannerHeight() {
        AndroidModel.AdInjectLog("xxz   AdsModel::CalculateBannerHeight");
        // Screen height in pixels is compared with dp sizes scaled by dpi/160. At dpi 320 and
        // height 1280, 400dp is 800px and 720dp is 1440px, so the middle branch returns 50*2 =
        // 100.
        if (Screen.height <= 400 * Screen.dpi / 160f) {
            return Mathf.RoundToInt(32 * Screen.dpi / 160f);
        }
        else if (Screen.height <= 720 * Screen.dpi / 160f) {
            return Mathf.RoundToInt(50 * Screen.dpi / 160f);
        }
        else {
            return Mathf.RoundToInt(90 * Screen.dpi / 160f);
        }
    }

    /// <summary>
    /// Both fields live for the object's lifetime and are read only by ShowUnityFleeVideo.
    /// </summary>
    int counter = 0;
    bool showedFirst = false;

    internal void ShowVideoForReward(Action callback) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ShowVideoForReward");
        // Initialize is called on every request. If that leaves it uninitialized, or the device is
        // offline, the no-internet panel opens (when a GameSettingsMenu exists) and the callback
        // never runs.
        Advertisement.Initialize(GlobalController.instance.publish.GetUnityID(), GlobalController.instance.publish.isTest);
        if (!Advertisement.isInitialized || Application.internetReachability == NetworkReachability.NotReachable) {
            FindObjectOfType<GameSettingsMenu>()?.OpenNoInternet();
        }
        else {
            // The statistic and roulette notice are recorded before the video, whether or not a
            // reward is then granted.
            DailyQuestData.Instance.AddStatistic(DailyStatName.watchAds, 1);
            RouletteModManager.instance.OnAdsShowed();
            ShowUnityVideo(callback);
        }
    }
    private void ShowUnityVideo(Action callback) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ShowUnityVideo");
        // The reward callback runs at once when a reward is reported loaded; otherwise a toast is
        // shown instead. The video show is requested in both cases.
        if (AndroidModel.isRewardLoaded("xxz")) {
            callback.Invoke();
        }
        else {
            AndroidModel.AdShowToast("暂无广告，无法获取激励");
        }
        AndroidModel.AdShowVideoAd();
    }
    public void ShowUnityFleeVideo(Action callback) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ShowUnityFleeVideo");
        if (AndroidModel.isRewardLoaded("xxz")) {
            callback.Invoke();
        }
        else {
            AndroidModel.AdShowToast("暂无广告，无法获取激励");
        }
        // Trace: on the first cycle call 2 enters the branch, since showedFirst is false, and sets
        // showedFirst. After that, counter resets to 0 each time, so only every fourth call
        // enters.
        counter++;
        if ((counter == 2 && !showedFirst) || counter == 4) {
            if (counter == 2) {
                showedFirst = true;
            }
            counter = 0;
            // On these calls AdShowFailed replaces the video, and the callback runs even without a
            // loaded reward. So the callback runs exactly once on such calls.
            AndroidModel.AdShowFailed();
            if (!AndroidModel.isRewardLoaded("xxz")) {
                callback.Invoke();
            }
        }
        else {
            AndroidModel.AdShowVideoAd();
        }
    }
    public void ShowUnityWinVideo(Action callback) {
        AndroidModel.AdInjectLog("xxz   AdsModel::ShowUnityWinVideo");
        // The callback runs unconditionally before the video is requested.
        callback.Invoke();
        AndroidModel.AdShowVideoAd();
    }
}
