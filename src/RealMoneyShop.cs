/*
 * Drives the real-money shop panel and the purchase callbacks. Start records the panel's on-screen
 * y, shifts the panel by its width and hides it. OpenShop and CloseShop then slide it between
 * those two positions. The purchase handlers take the product id from the static
 * IAPButton.mIapButton, convert it to a soul amount and add that amount with an animation. The
 * bundle handlers also set and save NoAds. Escape and a lost connection both close the panel.
 */
using UnityEngine;

using UnityEngine.Purchasing;
using Advertisements;
using UnityEngine.Purchasing.Security;

public class RealMoneyShop : MonoBehaviour
{
    public float animTime;
    public SLayout panelS;
    float startY;

    SoulsHandler soulsHandler;
    GameSettingsMenu gameSettingsMenu;

    [SerializeField] IAPButton[] iappbuttons;

    void Start()
    {
        soulsHandler = FindObjectOfType<SoulsHandler>();
        gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();

        // startY is the resting on-screen position; startY + width is the hidden position that
        // CloseShop animates back to.
        startY = panelS.position.y;
        panelS.position += new Vector2(0, panelS.width);
        panelS.gameObject.SetActive(false);
    }

    public void BuySouls(Product product)
    {
        int purchaseCount = PlayerPrefs.GetInt(IAPButton.mIapButton.productId, 0);
        // The amount comes from ConvertShopIdToNumber on IAPButton.mIapButton's product id; an id
        // it doesn't list adds 0 souls.
        soulsHandler.AddSoulsAnimation(ConvertShopIdToNumber(IAPButton.mIapButton.productId), false);
        PlayerPrefs.SetInt(IAPButton.mIapButton.productId, purchaseCount);
        IAPButton.mIapButton.UpdateText();
    }

    public void BuySoulsAndNoAds(Product product)
    {
        int purchaseCount = PlayerPrefs.GetInt(IAPButton.mIapButton.productId, 0);
        soulsHandler.AddSoulsAnimation(ConvertShopIdToNumber(IAPButton.mIapButton.productId), false);
        PlayerGlobalSettings.Instance.NoAds = true;
        // Saved immediately, so NoAds survives a restart even if nothing else is saved afterwards.
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        PlayerPrefs.SetInt(IAPButton.mIapButton.productId, purchaseCount);
        IAPButton.mIapButton.UpdateText();
    }

    /// <summary>
    /// Performs the same steps as BuySoulsAndNoAds: souls for the product id, then NoAds set and
    /// saved.
    /// </summary>
    public void BuySoulsNoAdsPremiumWeek(Product product)
    {

        int purchaseCount = PlayerPrefs.GetInt(IAPButton.mIapButton.productId, 0);
        soulsHandler.AddSoulsAnimation(ConvertShopIdToNumber(IAPButton.mIapButton.productId), false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        PlayerPrefs.SetInt(IAPButton.mIapButton.productId, purchaseCount);
        IAPButton.mIapButton.UpdateText();
    }

    public void BuySoulsNoAdsPremiumMonth(Product product)
    {
        int purchaseCount = PlayerPrefs.GetInt(IAPButton.mIapButton.productId, 0);
        soulsHandler.AddSoulsAnimation(ConvertShopIdToNumber(IAPButton.mIapButton.productId), false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        PlayerPrefs.SetInt(IAPButton.mIapButton.productId, purchaseCount);
        IAPButton.mIapButton.UpdateText();
    }

    /// <summary>
    /// Adds 7 days, or 30 when month is true. An active premium is extended from its current end,
    /// so one with 3 days left ends 33 days out after a month. An inactive one starts from
    /// TimeManager.NtpTime.
    /// </summary>
    void BuyPremium(bool month)
    {
        int premiumTime = month ? 30 : 7;

        if (PlayerGlobalSettings.Instance.Premium)
        {
            PlayerGlobalSettings.Instance.PremiumTime = PlayerGlobalSettings.Instance.PremiumTime.AddDays(premiumTime);
        }
        else
        {
            PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(premiumTime);
        }
        PlayerGlobalSettings.Instance.Premium = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }
    /// <summary>
    /// Does nothing when no AnalyticsModuleManager exists. Otherwise it logs the transaction id,
    /// product id, localized price and currency code.
    /// </summary>
    void ShopAnalytics(Product product)
    {
        var analytics_module_manager = AnalyticsModuleManager.instance;
        if (analytics_module_manager == null) return;

        analytics_module_manager.devToDev.LogIAP(product.transactionID, product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
    }
    public void OpenShop()
    {
        // The shop stays unavailable until CustomMenu reaches 5.
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) return;

        AudioManager am = AudioManager.instance;
        if (am != null) am.Click();

        var analytics_module_manager = AnalyticsModuleManager.instance;
        if (analytics_module_manager != null) analytics_module_manager.devToDev.LogEnterShop();

        panelS.gameObject.SetActive(true);
        // The if covers only CancelAnimations; Animate always runs and slides the panel back to
        // startY.
        if (panelS.isAnimating) panelS.CancelAnimations(); panelS.Animate(animTime, () => panelS.position = new Vector2(panelS.position.x, startY), null);
    }

    public void CloseShop()
    {
        // Without this guard, Escape would replay the close click and animation while the panel is
        // already hidden.
        if (!panelS.gameObject.activeSelf) return;
        AudioManager am = AudioManager.instance;
        if (am != null) am.Click();

        // The panel is deactivated in the completion callback, so it stays visible for the whole
        // slide out.
        if (panelS.isAnimating) panelS.CancelAnimations(); panelS.Animate(animTime, () => panelS.position = new Vector2(panelS.position.x, startY + panelS.width), () => panelS.gameObject.SetActive(false));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseShop();
        }
    }

    public void CheckInternet()
    {
        // Reacts only when the device reports no connection: it closes the shop and opens the
        // no-internet screen if a GameSettingsMenu was found in Start.
        if (Application.internetReachability != NetworkReachability.NotReachable) return;

        CloseShop();

        GameSettingsMenu gsm = gameSettingsMenu;
        if (gsm == null) return;
        gsm.OpenNoInternet();
    }

    /// <summary>
    /// Maps the five souls product ids to 50, 300, 800, 1500 and 3000 souls; any other id gives 0.
    /// </summary>
    public int ConvertShopIdToNumber(string shopId)
    {
        switch (shopId)
        {
            case "com.talrinix.free.ragwars.souls1":
                return 50;
            case "com.talrinix.free.ragwars.souls2":
                return 300;
            case "com.talrinix.free.ragwars.souls3":
                return 800;
            case "com.talrinix.free.ragwars.souls4":
                return 1500;
            case "com.talrinix.free.ragwars.souls5":
                return 3000;
        }

        return 0;
    }
}
