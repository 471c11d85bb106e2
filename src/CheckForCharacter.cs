/*
 * Chooses one affordable character, preferring souls: the soul match if any, else the coin match,
 * else null.
 */
using UnityEngine.UI.Extensions.CharacterStore;

class CheckForCharacter
{
    internal CharacterObject GetCharacter(int coins, int souls, StoreCharacters store)
    {
        CheckCharactersForSoul checkForSoul = new CheckCharactersForSoul();
        CheckCharactersForCoins checkForCoins = new CheckCharactersForCoins();

        // Each check runs twice, once to test for null and once to return, so the store list is
        // scanned again.
        if (checkForSoul.CheckForSouls(souls, store) == null)
        {
            if (checkForCoins.CheckForCoins(coins, store) == null)
                return null;

            return checkForCoins.CheckForCoins(coins, store);
        }

        return checkForSoul.CheckForSouls(souls, store);
    }
}
