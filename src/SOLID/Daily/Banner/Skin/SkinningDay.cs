/*
 * Paints one day window in its normal, unselected state. It shows the normal background, or the
 * last-day variant when isChestDay is set, and puts the gift icon on it. It then writes the day
 * label and amount and positions the icon according to whether the reward is a skin. SkinTheDay
 * runs these three steps in that order, and DailyBannerCustomizer calls it once per day.
 */
using SOLID.Daily.Gifts;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily.Banner.Skin
{
    class SkinningDay
    {
        internal void SkinTheDay(DailyReward.Day day, BannerWindows windows, int dayIndex, Sprite icon, int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);

            SetupWindowText(day, dayIndex, amount);

            CustomSkinner(day, type);
        }

        private void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            // The selected layer is hidden and the normal layer shown, so a day that was selected
            // returns to the normal look.
            day.rewardSelected.gameObject.SetActive(false);

            day.rewardNormal.gameObject.SetActive(true);

            day.rewardNormal.sprite = 
            day.isChestDay == false ? windows.normalSprite : windows.normalLastSprite;

            day.rewardNormalIcon.sprite = icon;

            day.rewardNormalIcon.color = Color.white;
        }

        private void SetupWindowText(DailyReward.Day day, int dayIndex, int amount)
        {
            day.dayNormal.gameObject.SetActive(true);

            // dayIndex is zero-based, so index 0 shows "DAY 1".
            day.dayNormal.text = "DAY " + (dayIndex + 1);

            day.rewardAmountNormal.text = "x" + amount;

            day.rewardAmountNormal.rectTransform.GetComponent<Text>().color = Color.white;
        }

        private void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            // A skin reward hides the amount window and places its icon lower, at y -25. Every
            // other type shows the amount window and places the icon at y -5.
            if(type == DailyReward.DailyRewardType.Skin)
            {
                day.normalTextMiniWindow.gameObject.SetActive(false);

                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                day.normalTextMiniWindow.gameObject.SetActive(true);

                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            }
        }
    }
}
