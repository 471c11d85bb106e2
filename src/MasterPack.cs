/*
 * A purchasable offer that, once bought, pays out the MasterAsset's souls and coins, unlocks each
 * of its heroes and records the master purchase in PlayerGlobalSettings. Pack shows the panel and
 * starts the offer timer. The overrides here wire the pack button so it opens the banner only
 * while the pack is available. BuyPack, given the store Product, pays out, refreshes the character
 * store, logs the sale and closes the banner.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

public class MasterPack : Pack
{
    [SerializeField] MasterAsset reward;
    [SerializeField] SoulsHandler sHandler;
    [SerializeField] CoinsHandler cHandler;
    [SerializeField] Ragdoll.Menu.Menu menu;

    public MasterPack()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::.ctor");
    }

    internal override void ShowButton()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::ShowButton");
        // base.ShowButton runs Abort, which reaches this class's SetupButton(false) and removes
        // every click listener, so the listener added by SetupButton(true) next is not stacked on
        // an earlier one.
        base.ShowButton();
        SetupButton(true);
    }
    internal override void SetupButton(bool isButtonOn)
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::SetupButton");
        base.SetupButton(isButtonOn);
        if (isButtonOn)
            packButton.onClick.AddListener(() => { AndroidModel.AdInjectLog("xxz   MasterPack::'<SetupButton>b__5_0'"); OpenBunner(); });
    }
    internal override bool IsPackAvalable()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::IsPackAvalable");
        return base.IsPackAvalable();
    }
    internal void OpenBunner()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::OpenBunner");
        // A click after the pack was bought or its wait ended does nothing, not even the click
        // sound.
        if (!IsPackAvalable())
            return;
        AudioManager.instance?.Click();
        banner.gameObject.SetActive(true);
    }
    public void BuyPack(Product product)
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::BuyPack");
        // The shared onBuyPack callback fires before any reward is given.
        OnBuyPack();
        // Handlers are searched in the scene only when none was assigned in the Inspector; a found
        // one is kept for later purchases.
        if (sHandler == null)
        {
            sHandler = FindObjectOfType<SoulsHandler>();
        }
        if (cHandler == null)
        {
            cHandler = FindObjectOfType<CoinsHandler>();
        }
        sHandler.AddSoulsAnimation(reward.Souls());
        cHandler.AddCoinsAnimation(reward.Coins());
        PlayerGlobalSettings.Instance.IsMasterPurchased = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        foreach (var item in reward.Heros())
        {
            // Each hero in the reward is unlocked and saved one at a time.
            item.isUnlocked = true;
            LoadManager.SaveCharacterData(item);
        }
        // Abort hides the button and panel so the bought pack is no longer offered.
        Abort();
        // The store is rebuilt so newly unlocked heroes appear; the scroll is reset only if the
        // store is open.
        menu?.store.StoreInitialization();
        if (menu != null && menu.IsStoreActive())
            menu?.ScrollPosition();

        // Sends the transaction ID, product ID, localized price and currency code to devToDev when
        // the analytics manager exists.
        AnalyticsModuleManager.instance?.devToDev.LogBuyOffer(product.transactionID,product.definition.id,product.metadata.localizedPrice,product.metadata.isoCurrencyCode);

        Close();

    }
    public void Close()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::Close");
        AudioManager.instance?.Click();
        banner.gameObject.SetActive(false);
    }

    void Update()
    {
        AndroidModel.AdInjectLog("xxz   MasterPack::Update");
        // Escape closes the banner on any frame this component updates.
        if (Input.GetKeyDown(KeyCode.Escape))
            Close();
    }
}
