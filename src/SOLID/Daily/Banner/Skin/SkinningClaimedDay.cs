/*
 * Styles a day whose reward is already claimed and that is not the current day: it switches to the
 * normal frame with the claimed sprite and greys the icon and the amount. The day and amount texts
 * keep their current values. For skins the icon only moves; it is not resized.
 */
using UnityEngine;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningClaimedDay
    {
        internal void SkinTheDay(DailyReward.Day day, BannerWindows windows, Sprite icon, int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, amount);
            CustomSkinner(day, type);
        }

        private void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(false);
            day.rewardNormal.gameObject.SetActive(true);
            day.rewardNormal.sprite = windows.claimedNormalSprite;
            day.rewardNormalIcon.sprite = icon;
            day.rewardNormalIcon.color = Color.grey;
        }
        private void SetupWindowText(DailyReward.Day day, int amount)
        {
            day.dayNormal.gameObject.SetActive(true);
            day.rewardAmountNormal.color = Color.grey;
        }
        private void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                // Skin rewards hide the amount window and lower the icon to -25. Every other type
                // restores the window and puts the icon back at -5.
                day.normalTextMiniWindow.gameObject.SetActive(false);
                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                return;
            }
            day.normalTextMiniWindow.gameObject.SetActive(true);
            day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
        }
    }
}
