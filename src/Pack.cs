/*
 * Base for time-limited offer packs, keyed by PackType. Through a PackSaveAsset it tracks whether
 * the pack was shown, when its timer started and whether it was bought. Start marks the pack as
 * waiting when it was already shown and its life time has not run out. ShowButton saves a new
 * start time and passes it with HideCallBack to OnPackShow. HideCallBack and Abort both hide the
 * button and panel. Subclasses override SetupButton to add their own click listener after the base
 * turns the button on.
 */
using UnityEngine;
using UnityEngine.UI;
using static NotificationManagerNonNative;

public class Pack : PackTime
{
    [SerializeField] PackType type;
    [SerializeField] internal GameObject panel;
    [SerializeField] internal Button packButton;
    [SerializeField] internal GameObject banner;
    /// <summary>
    /// Static, so one callback is shared by every pack; OnBuyPack invokes it only when it is set.
    /// </summary>
    internal static global::OnBuyPack onBuyPack;

    /// <summary>
    /// Created in the constructor, so it exists before Start or any show call uses it.
    /// </summary>
    PackSaveAsset saveAssetEditor;

    public Pack()
    {
        AndroidModel.AdInjectLog("xxz   Pack::.ctor");
        saveAssetEditor = new PackSaveAsset();
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   Pack::Start");
        // isWaiting is inherited from PackTime and is needed for IsPackAvalable to return true;
        // this class only ever sets it to true.
        if (saveAssetEditor.IsShowed(type) && saveAssetEditor.IsHaveTime(type, GetTimeAsset().GetLifeTime()))
        { isWaiting = true; }
    }

    internal virtual void ShowButton()
    {
        AndroidModel.AdInjectLog("xxz   Pack::ShowButton");
        // Abort first clears any earlier button and panel before the panel is shown again.
        Abort();
        panel.SetActive(true);
        saveAssetEditor.SavePackTime(type);
        OnPackShow(saveAssetEditor.GetPackStarterTime(type), HideCallBack);
    }
    internal void ShowBanner()
    {
        AndroidModel.AdInjectLog("xxz   Pack::ShowBanner");
        AudioManager.instance?.Click();
        // Unlike ShowButton, the timer is restarted here only for a pack already shown that still
        // has time left.
        if (saveAssetEditor.IsShowed(type) && saveAssetEditor.IsHaveTime(type, GetTimeAsset().GetLifeTime()))
        {
            saveAssetEditor.SavePackTime(type);          
            OnPackShow(saveAssetEditor.GetPackStarterTime(type), HideCallBack);
        }
    }
    internal void SavePackTimeForCustomNeeds()
    {
        AndroidModel.AdInjectLog("xxz   Pack::SavePackTimeForCustomNeeds");
        saveAssetEditor.SavePackTime(type);
    }
    internal virtual void SetupButton(bool isButtonOn)
    {
        AndroidModel.AdInjectLog("xxz   Pack::SetupButton");
        if (isButtonOn)
        {
            packButton.gameObject.SetActive(true);
        }
        else
        {
            // Listeners are removed only when hiding, so a subclass adds its own after calling
            // base with true.
            packButton.onClick.RemoveAllListeners();
            packButton.gameObject.SetActive(false);
        }
    }
    internal virtual void HideCallBack()
    {
        AndroidModel.AdInjectLog("xxz   Pack::HideCallBack");
        SetupButton(false);
        panel.gameObject.SetActive(false);      
        banner.SetActive(false);
        // Hiding also fires onBuyPack, so its listeners hear about a hide as well as a purchase.
        OnBuyPack();
    }
    internal virtual void HideButton()
    {
        AndroidModel.AdInjectLog("xxz   Pack::HideButton");
        SetupButton(false);
        panel.gameObject.SetActive(false);
    }
    internal virtual bool IsPackAvalable()
    {
        AndroidModel.AdInjectLog("xxz   Pack::IsPackAvalable");
        // Available means shown before, currently waiting and not yet bought for this pack type.
        return saveAssetEditor.IsShowed(type) && isWaiting && !saveAssetEditor.Purchased(type);
    }

    internal void OnBuyPack()
    {
        AndroidModel.AdInjectLog("xxz   Pack::OnBuyPack");
        onBuyPack?.Invoke();
    }

    internal override void Abort()
    {
        AndroidModel.AdInjectLog("xxz   Pack::Abort");
        base.Abort();
        HideButton();
    }

    public virtual void CheckInternet()
    {
        AndroidModel.AdInjectLog("xxz   Pack::CheckInternet");
        // Only NotReachable counts as offline; with any connection the method does nothing.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            HideCallBack();
            FindObjectOfType<GameSettingsMenu>()?.OpenNoInternet();           
            return;
        }
    }
}
