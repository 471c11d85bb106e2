/*
 * Draws the daily reward strip. Each Day in days switches between a normal and a selected panel,
 * in an unclaimed or a claimed look. The selected day also fills a larger active window with its
 * reward art. Callers set one day at a time through the four Customize...Day methods, or set many
 * days through CustomizeAllToNormal and CustomizeAllToNormalClaimed. Those two read icons, amounts
 * and types from mainComponent.gifts at the same index as days. Skin rewards get a lower, larger
 * icon and no mini text window. Coin, soul and energy rewards show an animated sprite in the
 * active window instead of the static icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    /// <summary>
    /// Inspector pairing of a hero type with its sprite, read back through the two getters.
    /// </summary>
    [Serializable]
    internal class Avatar
    {
        [SerializeField] UnityEngine.UI.Extensions.CharacterStore.HeroType type;
        [SerializeField] Sprite sprite;
        internal UnityEngine.UI.Extensions.CharacterStore.HeroType GetCharacterType()
        {
            return type;
        }
        internal Sprite GetSprite()
        {
            return sprite;
        }
    }
    internal class Customizer : MonoBehaviour
    {
        /// <summary>
        /// Supplies gifts and save data. gifts[i] must line up with days[i] for the bulk methods.
        /// </summary>
        [SerializeField] DailyRewardComponent mainComponent;
        [Space(5)] [SerializeField] internal List<Day> days = new List<Day>();
        /// <summary>
        /// Panel backgrounds. The Last variants are used on chest days, and the claimed sprites
        /// replace both once a day is claimed.
        /// </summary>
        [SerializeField] Sprite normalSprite;
        [SerializeField] Sprite normalLastSprite;
        [SerializeField] Sprite selectedSprite;
        [SerializeField] Sprite selectedLastSprite;
        [SerializeField] Sprite claimedNormalSprite;
        [SerializeField] Sprite claimedSelectedSprite;
        [SerializeField] Image activeWindow;
        [SerializeField] Image activeWindowRewardIcon;
        [SerializeField] Text activeWindowDayText;
        [Header("Activate window Gifs")]
        [SerializeField] internal SpriteRenderer coin2;
        [SerializeField] internal SpriteRenderer coin3;
        [SerializeField] internal SpriteRenderer soul;
        [SerializeField] internal SpriteRenderer blood;

        [SerializeField] internal GameObject skinAnimation;

        /// <summary>
        /// Holds the running claim animation. It stays non-null while SelectedOnClaimed waits, so
        /// repeated selections never overlap it.
        /// </summary>
        Coroutine coroutine;
        /// <summary>
        /// Shows a day in the unclaimed normal look. It hides the selected panel, picks the chest
        /// or regular background, and writes the amount and a one-based day label, so index 0 is
        /// labelled with dayIndex 1.
        /// </summary>
        internal void CustomizeNormalDay(int index, Sprite rewardIcon, int rewardAmount, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(false);
            days[index].rewardNormal.gameObject.SetActive(true);
            if (!days[index].isChestDay)
                days[index].rewardNormal.sprite = normalSprite;
            else
                days[index].rewardNormal.sprite = normalLastSprite;
            days[index].rewardAmountNormal.text = "x" + rewardAmount;
            days[index].rewardAmountNormal.color = Color.white;
            days[index].dayNormal.gameObject.SetActive(true);
            var dayIndex = index + 1;
            days[index].dayNormal.text = "第 " + dayIndex + " 天";
            days[index].rewardNormalIcon.sprite = rewardIcon;
            days[index].rewardNormalIcon.color = Color.white;

            // Skin icons sit 20 units lower (y -25) and hide the mini text window. All other types
            // keep the window and y -5.
            if (type == DailyRewardType.Skin)
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            }
        }
        /// <summary>
        /// Shows a day as the current one. It uses the same layout as CustomizeNormalDay but on the
        /// selected panel, also sizes the icon, mirrors the day into the active window and starts
        /// the one-off claim animation.
        /// </summary>
        internal void CustimizeSelectedDay(int index, Sprite rewardIcon, int rewardAmount, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(true);
            days[index].rewardNormal.gameObject.SetActive(false);
            if (!days[index].isChestDay)
                days[index].rewardSelected.sprite = selectedSprite;
            else
            {
                days[index].rewardSelected.sprite = selectedLastSprite;
                // Only chest days force the day label white here. Regular days keep the label's
                // existing colour.
                days[index].daySelected.color = Color.white;
            }
            days[index].rewardAmountSelected.text = "x" + rewardAmount;
            days[index].daySelected.gameObject.SetActive(true);
            var dayIndex = index + 1;
            days[index].daySelected.text = "第 " + dayIndex + " 天";
            days[index].rewardAmountSelected.color = Color.white;
            days[index].rewardSelectedIcon.sprite = rewardIcon;
            days[index].rewardSelectedIcon.color = Color.white;

            // Passes the background chosen just above, so the active window matches this day's
            // panel. The background must therefore be set before this call.
            CustomizeActiveWindow(days[index].rewardSelected.sprite, rewardIcon, "第 " + dayIndex + " 天", type, rewardAmount);

            if (type == DailyRewardType.Skin)
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                // Selected skin icons grow to 156 square and other rewards go back to 128, so
                // changing a day's type never leaves a stale size.
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }

            // Starts the animation only when none is running. A second selection within its 1.32
            // seconds does not replay it.
            if (coroutine == null)
                coroutine = StartCoroutine(SelectedOnClaimed(days[index].ClaimedSelectedAnimator));
        }
        /// <summary>
        /// Greys out a past day on the normal panel: claimed background, grey amount and icon, and
        /// a hidden day label.
        /// </summary>
        internal void CustomizeNormalClaimedDay(int index, Sprite rewardClaimedIcon, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(false);
            days[index].rewardNormal.gameObject.SetActive(true);
            days[index].rewardNormal.sprite = claimedNormalSprite;
            days[index].rewardAmountNormal.color = Color.grey;
            days[index].rewardNormalIcon.sprite = rewardClaimedIcon;
            days[index].rewardNormalIcon.color = Color.gray;
            days[index].dayNormal.gameObject.SetActive(false);
            if (type == DailyRewardType.Skin)
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);

            }
        }
        /// <summary>
        /// Gives the selected panel the same claimed look as CustomizeNormalClaimedDay, including
        /// the 156/128 icon sizing.
        /// </summary>
        internal void CustomizeSelectedClaimedDay(int index, Sprite rewardClaimedIcon, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(true);
            days[index].rewardNormal.gameObject.SetActive(false);
            days[index].rewardSelected.sprite = claimedSelectedSprite;
            days[index].rewardAmountSelected.color = Color.grey;
            days[index].rewardSelectedIcon.sprite = rewardClaimedIcon;
            days[index].rewardSelectedIcon.color = Color.grey;
            days[index].daySelected.gameObject.SetActive(false);
            if (type == DailyRewardType.Skin)
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }

        }
        /// <summary>
        /// First hides all five animated objects. Coin, soul and energy rewards then show their
        /// animated sprite in place of the icon. Chests and skins show the static icon instead, and
        /// skins also turn on skinAnimation.
        /// </summary>
        void CustomizeActiveWindow(Sprite windowSprite, Sprite rewardIcon, string dayText, DailyRewardType type, int amount)
        {
            coin2.gameObject.SetActive(false);
            coin3.gameObject.SetActive(false);
            soul.gameObject.SetActive(false);
            blood.gameObject.SetActive(false);
            skinAnimation.SetActive(false);
            activeWindow.sprite = windowSprite;
            activeWindowRewardIcon.sprite = rewardIcon;
            activeWindowDayText.text = dayText;
            if (type != DailyRewardType.Chest && type != DailyRewardType.Skin)
            {
                activeWindowRewardIcon.enabled = false;
                GetTypedSpriteRendererAW(type, amount).gameObject.SetActive(true);
            }
            else
            {
                if (type == DailyRewardType.Skin)
                {
                    activeWindowRewardIcon.enabled = true;
                    skinAnimation.SetActive(true);
                }
                else
                    activeWindowRewardIcon.enabled = true;
            }
        }
        /// <summary>
        /// Resets every day to the unclaimed look, using the gift at the same index, so gifts needs
        /// at least as many entries as days. IndexOf returns the first match, so a Day listed twice
        /// is drawn twice with its first index.
        /// </summary>
        internal void CustomizeAllToNormal()
        {
            foreach (var item in days)
            {
                var index = days.IndexOf(item);
                CustomizeNormalDay(index, mainComponent.gifts[index].icon, mainComponent.gifts[index].GetAmount(), mainComponent.gifts[index].GetDailyRewardType());
            }
        }
        internal void CustomizeAllToNormalClaimed()
        {
            // Greys the days before the current one, and only when 1 < nextGiftID < gifts.Count.
            // For example, nextGiftID 3 with 7 gifts gives length 2, so days 0 and 1 are greyed. A
            // nextGiftID of 1, or one at or past the gift count, returns with nothing changed.
            if (mainComponent.data.nextGiftID > 0)
            {
                var length = mainComponent.data.nextGiftID;
                if (length > 1 && length < mainComponent.gifts.Count)
                {
                    length--;
                }
                else
                {
                    return;
                }
                for (int i = 0; i < length; i++)
                {
                    CustomizeNormalClaimedDay(i, mainComponent.gifts[i].icon, mainComponent.gifts[i].GetDailyRewardType());
                }
            }
        }
        /// <summary>
        /// Coins below 1200 use coin2 and 1200 or more use coin3, so 800 gives coin2 and 1500 gives
        /// coin3. Souls use soul, energy uses blood, and any other type returns null.
        /// </summary>
        internal SpriteRenderer GetTypedSpriteRendererAW(DailyRewardType type, int rewardAmount)
        {
            if (type == DailyRewardType.Coins)
            {
                if (rewardAmount <= 1199)
                {
                    return coin2;
                }
                else if (rewardAmount >= 1200)
                {
                    return coin3;
                }
            }
            if (type == DailyRewardType.Souls)
            {
                return soul;
            }
            if (type == DailyRewardType.Energy)
            {
                return blood;
            }
            return null;
        }
        /// <summary>
        /// Shows the animator's object for 1.32 seconds, then hides it and clears coroutine so the
        /// next selection can start it again.
        /// </summary>
        IEnumerator SelectedOnClaimed(Animator anim)
        {
            anim.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.32f);
            anim.gameObject.SetActive(false);
            coroutine = null;
        }
    }
}
