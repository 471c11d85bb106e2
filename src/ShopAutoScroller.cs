/*
 * Finds a character for the given coins and souls through GetCharacter and scrolls the store to
 * the cell whose data has the same characterType. When none is found it returns false and leaves
 * the scroll alone.
 */
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;

internal class ShopAutoScroller : CheckForCharacter
{
    internal bool ScrollPosition(ScrollPositionController scroll, StoreCharacters store, int coins, int souls)
    {
        var hero = GetCharacter(coins, souls, store);

        if (hero != null)
        {
            var ind = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == hero.characterType));
            scroll.SetScrollPosition(ind);
            return true;
        }
        return false;
    }
}
