/*
 * Fills the large active reward window for the current day. It first hides every reward effect,
 * then sets the frame sprite, the day text and the icon, and last shows one effect based on the
 * reward type. Plain currency rewards hide the static icon and show the sprite renderer that
 * GetTypedSpriteRendererAW picks. Chests show the icon alone, and skins show the icon plus the
 * skin animation. The serializable classes hold the scene references this method reads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningActiveWindow
    {
        internal void CustomizeActiveWindow(BannerWindows windows, Sprite windowSprite, Sprite icon, string dayText, 
            DailyReward.DailyRewardType type, int amount)
        {
            // Hiding every effect first stops an effect from an earlier shown day from staying
            // visible.
            windows.coin2.gameObject.SetActive(false);
            windows.coin3.gameObject.SetActive(false);
            windows.blood.gameObject.SetActive(false);
            windows.souls.gameObject.SetActive(false);
            windows.skinAnimation.SetActive(false);

            windows.activeWindow.sprite = windowSprite;
            windows.activeWindowDayText.text = dayText;
            windows.activeWindowRewardIcon.sprite = icon;


            if (type != DailyReward.DailyRewardType.Chest && type != DailyReward.DailyRewardType.Skin)
            {
                windows.activeWindowRewardIcon.enabled = false;
                // A type with no matching renderer returns null, and the null-conditional calls
                // then skip activation. The window then shows neither an icon nor an effect.
                windows.GetTypedSpriteRendererAW(type, amount)?.gameObject?.SetActive(true);
            }
            else
            {
                if (type == DailyReward.DailyRewardType.Skin)
                {
                    windows.activeWindowRewardIcon.enabled = true;
                    windows.skinAnimation.SetActive(true);
                    return;
                }
                windows.activeWindowRewardIcon.enabled = true;
            }
        }
    }

    [System.Serializable]
    internal class ActiveWindowEffects : ActiveWindowUIElements
    {
        [SerializeField] internal SpriteRenderer coin2;
        [SerializeField] internal SpriteRenderer coin3;
        [SerializeField] internal SpriteRenderer souls;
        [SerializeField] internal SpriteRenderer blood;
        [SerializeField] internal GameObject skinAnimation;

        internal SpriteRenderer GetTypedSpriteRendererAW(DailyReward.DailyRewardType type, int rewardAmount)
        {
            // Coins split at 500: an amount of 500 picks coin2, and 501 picks coin3.
            if (type == DailyReward.DailyRewardType.Coins && rewardAmount <= 500) return coin2;
            if (type == DailyReward.DailyRewardType.Coins && rewardAmount > 500) return coin3;
            if (type == DailyReward.DailyRewardType.Souls) return souls;
            if (type == DailyReward.DailyRewardType.Energy) return blood;
            return null;
        }
    }
    [System.Serializable]
    internal class ActiveWindowUIElements
    {
        [SerializeField] internal Image activeWindow;
        [SerializeField] internal Image activeWindowRewardIcon;
        [SerializeField] internal Text activeWindowDayText;
    }
}
