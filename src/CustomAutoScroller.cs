/*
 * Scrolls a shop list to the character of a given hero type, then switches the custom menu into
 * its shop state. When no scroll controller is passed in, the first one found in the scene is
 * used.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

class CustomAutoScroller
{
    public CustomAutoScroller()
    {
        AndroidModel.AdInjectLog("xxz   CustomAutoScroller::.ctor");
    }
    internal void CustomScrollPosition(UnityEngine.UI.Extensions.CharacterStore.HeroType type, ScrollPositionController scroll, UnityEngine.UI.Extensions.CharacterStore.StoreCharacters store, CustomMenu.CustomMenuManager customMenuManager)
    {
        AndroidModel.AdInjectLog("xxz   CustomAutoScroller::CustomScrollPosition");
        if (scroll == null)
        {
            scroll = Object.FindObjectOfType<ScrollPositionController>();
        }
        // The position is the list index of the first entry whose data reports the requested hero
        // type.
        var index = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == type));
        scroll.SetScrollPosition(index);
        customMenuManager.TurnForShopOn();
    }
}
