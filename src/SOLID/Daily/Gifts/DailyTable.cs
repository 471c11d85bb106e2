/*
 * Serializable gift table: the ordered list of gifts and the sprite data for them, with
 * SetSkinReward inherited from DailyGiftCustomizer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLID.Daily.Gifts
{
    [System.Serializable]
    class DailyTable : DailyGiftCustomizer
    {
        [SerializeField]
        internal List<DailyGift> gifts = new List<DailyGift>();

        [SerializeField]
        internal Skins.DailyGiftSkin skins = new Skins.DailyGiftSkin();
    }
}
