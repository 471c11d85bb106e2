/*
 * Paints the daily reward banner from a gift table. SetupGifts starts a coroutine that waits one
 * second, then picks each gift's icon from its type and amount, or resolves a skin prize through
 * the table. After that it skins every day window in its normal state. SkinningAllToClaimed
 * separately repaints the days before the next gift as claimed. Days and gifts are matched by
 * index, so the gift list must have at least as many entries as days.
 */
using SOLID.Daily.Gifts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Banner.Skin
{
    class DailyBannerCustomizer : MonoBehaviour
    {
        [SerializeField]
        private List<DailyReward.Day> days = new List<DailyReward.Day>();

        [SerializeField]
        BannerWindows windows;

        SkinningDay skinningDay = new SkinningDay();

        SkinningSelectedDay skinningSelectedDay = new SkinningSelectedDay();

        SkinningClaimedDay skinningClaimedDay = new SkinningClaimedDay();

        SkinningClaimedSelectedDay skinningClaimedSelectedDay = new SkinningClaimedSelectedDay();

        SkinningActiveWindow skinningActiveWindow = new SkinningActiveWindow();

        /// <summary>
        /// Day i gets gifts[i], plus i for its "DAY n" label. If the gift list is shorter than
        /// days, the index runs past its end and throws.
        /// </summary>
        internal void SkinningAllWindowsToNormalDay(List<DailyGift> gifts)
        {
            for(int i = 0; i < days.Count; i++)
            {
                skinningDay.SkinTheDay(days[i], windows, i, gifts[i].icon, gifts[i].amount, gifts[i].type);
            }
        } 

        /// <summary>
        /// Marks days as claimed only when nextGiftIndex is from 2 to giftsCount - 1; the first
        /// nextGiftIndex - 1 days are then repainted. For example, nextGiftIndex 3 with 7 gifts
        /// makes currentIndex 2, so days 0 and 1 become claimed. Values 0, 1, or giftsCount and
        /// above change nothing.
        /// </summary>
        internal void SkinningAllToClaimed(int nextGiftIndex, int giftsCount, List<DailyGift> gifts)
        {
            int currentIndex = nextGiftIndex;

            if(nextGiftIndex > 0)
            {
                if (currentIndex > 1 && currentIndex < giftsCount)
                {
                    currentIndex--;
                }
                else
                {
                    return;
                }

                for(int i = 0; i < currentIndex; i++)
                {
                    skinningClaimedDay.SkinTheDay(
                        days[i],
                        windows,
                        gifts[i].icon,
                        gifts[i].amount,
                        gifts[i].type);
                }
            }
        }

        internal void SetupGifts(DailyTable table)
        {
            StartCoroutine(SetupGiftsInUI(table));
        }

        IEnumerator SetupGiftsInUI(DailyTable table)
        {
            // The first gift is read one second after SetupGifts is called.
            yield return new WaitForSeconds(1);

            foreach (DailyGift gift in table.gifts)
            {
                // Find returns null when no skin matches the gift's type, and a non-skin gift then
                // throws on the range checks below.
                Skins.DailyGiftSkin.Skin currentSkin = table.skins.skins.Find(
                    (a) => a.dailyRewardType == gift.type);

                if (gift.type == DailyReward.DailyRewardType.Skin)
                {
                    table.SetSkinReward(table.skins, gift);
                }
                else
                {
                    // Ranges are tested in order (slightly, normally, many), and the first match
                    // wins. For example, with slightlyMax 10, normallyMin 11, normallyMax 50 and
                    // manyMin 51, amount 30 takes the normally sprite and 80 takes many. An amount
                    // that matches none keeps its previous icon.
                    if (gift.amount >= 0 && gift.amount <= currentSkin.slightlyMax)
                    {
                        gift.icon = currentSkin.slightly;
                    }
                    else if (gift.amount >= currentSkin.normallyMin && gift.amount <= currentSkin.normallyMax)
                    {
                        gift.icon = currentSkin.normally;
                    }
                    else if (gift.amount >= currentSkin.manyMin)
                    {
                        gift.icon = currentSkin.many;
                    }
                }

                // One gift is processed per frame.
                yield return new WaitForEndOfFrame();
            }

            yield return null;

            // Windows are painted only after every gift has its icon, so each day shows the icon
            // resolved above.
            SkinningAllWindowsToNormalDay(table.gifts);
        }


    }
}
