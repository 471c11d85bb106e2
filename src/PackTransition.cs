/*
 * The starter and master offers on the menu (and on the game-over screen): while an offer is
 * available (shown once, still in its time window, not bought) its button with the countdown takes
 * the place of the roulette timer. ShowStarterBanner(true) and ShowMasterBanner(true) also start the
 * offer's time window the first time; each then opens the offer's banner while it is available.
 */
using UnityEngine;

public class PackTransition : MonoBehaviour
{
    [SerializeField] private StarterPack starter;
    [SerializeField] private MasterPack master;

    internal bool IsStarter()
    {
        return starter.IsPackAvalable();
    }

    internal bool IsMaster()
    {
        return master.IsPackAvalable();
    }

    internal void ShowStarter()
    {
        starter.ShowButton();
    }

    internal void ShowMaster()
    {
        master.ShowButton();
    }

    internal void HideStarter()
    {
        starter.HideButton();
    }

    internal void HideMaster()
    {
        master.HideButton();
    }

    internal void ShowStarterBanner(bool show = false)
    {
        if (show && !PlayerGlobalSettings.Instance.IsStarterShowed && !PlayerGlobalSettings.Instance.IsStarterPurchased)
        {
            starter.ShowButton();
        }
        starter.OpenBunner();
    }

    internal void ShowMasterBanner(bool show)
    {
        if (show && !PlayerGlobalSettings.Instance.IsMasterShowed && !PlayerGlobalSettings.Instance.IsMasterPurchased)
        {
            master.ShowButton();
        }
        master.OpenBunner();
    }
}
