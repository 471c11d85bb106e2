/*
 * Does the same search as the coin check but against the soul price, returning the first locked,
 * non-ad, non-Facebook, non-Instagram, non-premium character that fits.
 */
using UnityEngine.UI.Extensions.CharacterStore;

class CheckCharactersForSoul
{
    internal CharacterObject CheckForSouls(int souls, StoreCharacters store)
    {
        // Zero or negative souls return null; unlike the coin check, special characters are not
        // excluded.
        if (souls > 0)
        {
            if (store.maker.all.Exists(a => !a.isUnlocked() && !a.storeData.CanBuyForAds() && a.storeData.GetPriceSouls() <= souls && !a.storeData.forFacebook && !a.storeData.forInstagram && !a.storeData.isPremiumChar))
                return store.maker.all.Find(a => !a.isUnlocked() && !a.storeData.CanBuyForAds() && !a.storeData.isPremiumChar && !a.storeData.forFacebook && !a.storeData.forInstagram && (!(a.storeData.GetPriceSouls() > souls))).data;
        }
        return null;
    }
}
