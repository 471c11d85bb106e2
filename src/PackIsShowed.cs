/*
 * Reports whether a pack offer was shown and whether it was bought, reading flags from the shared
 * PlayerGlobalSettings instance; PackSaveAsset, further down the subclass chain, sets the shown
 * flags.
 */
using UnityEngine;

public class PackIsShowed
{
    public PackIsShowed()
    {
        AndroidModel.AdInjectLog("xxz   PackIsShowed::.ctor");
    }

    internal bool IsShowed(PackType type)
    {
        AndroidModel.AdInjectLog("xxz   PackIsShowed::IsShowed");
        if (type == PackType.Starter)
        {
            return PlayerGlobalSettings.Instance.IsStarterShowed;
        }
        
        // Any type other than Starter, not only Master, reads the Master flag.
        return PlayerGlobalSettings.Instance.IsMasterShowed;
    }
    
    /// <summary>
    /// Получить пак, купили или нет.
    /// true = да
    /// false = нет
    /// </summary>
    internal bool Purchased(PackType type)
    {
        AndroidModel.AdInjectLog("xxz   PackIsShowed::Purchased");
        if (type == PackType.Starter)
        {
            return PlayerGlobalSettings.Instance.IsStarterPurchased;
        }
        
        return PlayerGlobalSettings.Instance.IsMasterPurchased;
    }
}
