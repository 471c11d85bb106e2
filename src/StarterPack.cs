/*
 * A purchasable starter offer built on Pack in the same way as MasterPack. Its button opens the
 * banner only while the pack is available. On purchase it pays out the StarterAsset's souls and
 * coins, unlocks its single hero, saves the starter purchase flag and hides the pack. It also
 * refreshes the character store if a menu is linked, and sends no analytics event.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions.CharacterStore;

public class StarterPack : Pack
{
    [SerializeField] StarterAsset reward;
    [SerializeField] SoulsHandler sHandler;
    [SerializeField] CoinsHandler cHandler;
    [SerializeField] Ragdoll.Menu.Menu menu;

    public StarterPack()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::.ctor");
    }

    internal override void ShowButton()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::ShowButton");
        // The base call clears old listeners through Abort, so the one added by SetupButton(true)
        // is not doubled.
        base.ShowButton();
        SetupButton(true);
    }
    internal override void SetupButton(bool isButtonOn)
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::SetupButton");
        base.SetupButton(isButtonOn);
        if (isButtonOn)
        packButton.onClick.AddListener(() => { AndroidModel.AdInjectLog("xxz   StarterPack::'<SetupButton>b__5_0'"); OpenBunner(); });
    }
    internal override bool IsPackAvalable()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::IsPackAvalable");
        return base.IsPackAvalable();
    }
    internal void OpenBunner()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::OpenBunner");
        // When the offer is bought or no longer waiting, a click does nothing.
        if (!IsPackAvalable())
            return;
        AudioManager.instance?.Click();
        banner.gameObject.SetActive(true);
    }
    public void BuyPack(Product product)
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::BuyPack");
        OnBuyPack();
        // Handlers are looked up in the scene only when none was assigned, and the found one is
        // kept.
        if (sHandler == null)
        {
          sHandler=  FindObjectOfType<SoulsHandler>();
        }      
        if (cHandler == null)
        {
            cHandler = FindObjectOfType<CoinsHandler>();
        }
        sHandler.AddSoulsAnimation(reward.Souls());
        cHandler.AddCoinsAnimation(reward.Coins());
        PlayerGlobalSettings.Instance.IsStarterPurchased = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        // Only one hero is unlocked, and it is saved right after.
        reward.Hero().isUnlocked = true;
        LoadManager.SaveCharacterData(reward.Hero());
        // Abort hides the button and panel, so the bought offer is not shown again.
        Abort();

        // Without a linked menu the store is neither rebuilt nor rescrolled; with one, the scroll
        // moves only while the store is open.
        if (menu != null)
            menu.store.StoreInitialization();
        if (menu != null&&menu.IsStoreActive())
            menu.ScrollPosition();

        Close();

    }
    public void Close()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::Close");
        AudioManager.instance?.Click();
        banner.gameObject.SetActive(false);
    }

    void Update()
    {
        AndroidModel.AdInjectLog("xxz   StarterPack::Update");
        // Escape closes the banner on any frame this component updates, whether or not the banner
        // is open.
        if (Input.GetKeyDown(KeyCode.Escape))
            Close();
    }
}
