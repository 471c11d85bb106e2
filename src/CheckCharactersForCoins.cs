/*
 * Finds a character the player could buy with coins now: the first entry of store.maker.all that
 * is locked, not sold for ads, not special, not a Facebook, Instagram or premium character, and
 * priced within the coins.
 */
using UnityEngine.UI.Extensions.CharacterStore;

class CheckCharactersForCoins
{
    internal CharacterObject CheckForCoins(int coins, StoreCharacters store)
    {
        if (coins > 0)
        {
            // Exists and Find test the same conditions, so Find returns a match here; a price
            // equal to the coins qualifies, e.g. price 100 with 100 coins.
            if (store.maker.all.Exists(a => !a.isUnlocked() && !a.storeData.CanBuyForAds() && !a.data.isSpecial && a.storeData.GetPricePoints() <= coins && !a.storeData.forFacebook && !a.storeData.forInstagram && !a.storeData.isPremiumChar))
                return store.maker.all.Find(a => !a.isUnlocked() && !a.storeData.CanBuyForAds() && !a.storeData.isPremiumChar && !a.storeData.forFacebook && !a.storeData.forInstagram && !a.data.isSpecial &&  (!(a.storeData.GetPricePoints() > coins))).data;
        }

        return null;
    }
}
