/*
 * Styles the current day when its reward is already claimed: it shows the selected frame with the
 * claimed-selected sprite and greys the icon and the amount. The icon layout matches
 * SkinningSelectedDay. The label texts keep their values, and no routine is started.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningClaimedSelectedDay
    {
        internal void SkinTheSelectedClaimedDay(DailyReward.Day day, BannerWindows windows, int dayIndex, Sprite icon, int amount, 
            DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, amount);
            CustomSkinner(day, type);
        }

        private void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(true);
            day.rewardNormal.gameObject.SetActive(false);
            // Chest days use this same sprite too, unlike the unclaimed selected day.
            day.rewardSelected.sprite = windows.claimedSelectedSprite;
            day.rewardSelectedIcon.sprite = icon;
            day.rewardSelectedIcon.color = Color.grey;
        }

        private void SetupWindowText(DailyReward.Day day, int amount)
        {
            day.daySelected.gameObject.SetActive(true);
            day.rewardAmountSelected.color = Color.grey;
        }

        private void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                // Skin rewards drop the amount window, move the icon to -25 and enlarge it to 156.
                // Any other type restores the window and the -5, 128 layout, so a reused day
                // object never keeps the skin layout.
                day.selectedTextMiniWindow.gameObject.SetActive(false);
                day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
                return;
            }
            day.selectedTextMiniWindow.gameObject.SetActive(true);
            day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
        }
    }
}
