/*
 * Styles one reward day as the current, unclaimed day: it shows the selected frame and hides the
 * normal one, sets the icon, the "DAY n" label and the amount in white, then lays out the icon by
 * reward type. SkinTheSelectedDay runs these steps in this order and ends by calling the day's
 * StartRoutine.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningSelectedDay
    {
        internal void SkinTheSelectedDay(DailyReward.Day day, BannerWindows windows, int dayIndex, Sprite icon, 
            int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, dayIndex, amount);
            CustomSkinner(day, type);
            day.StartRoutine();
        }

        private void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(true);
            day.rewardNormal.gameObject.SetActive(false);
            // Chest days get the last-day frame sprite and a white day label. Other days keep the
            // label color they already had.
            day.rewardSelected.sprite = !day.isChestDay ? windows.selectedSprite : windows.selectedLastSprite;
            day.daySelected.color = !day.isChestDay ? day.daySelected.color : Color.white;
            day.rewardSelectedIcon.sprite = icon;
            day.rewardSelectedIcon.color = Color.white;
        }

        private void SetupWindowText(DailyReward.Day day, int dayIndex, int amount)
        {
            day.daySelected.gameObject.SetActive(true);
            // dayIndex is zero-based, so index 0 shows "DAY 1".
            day.daySelected.text = "DAY " + (dayIndex + 1);
            day.rewardAmountSelected.text = "x" + amount;
            day.rewardAmountSelected.color = Color.white;
        }

        private void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                day.selectedTextMiniWindow.gameObject.SetActive(false);
                // Skin rewards hide the small amount window, so the icon moves down to -25 and
                // grows to 156 to fill the space. Other types sit at -5 with size 128.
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
