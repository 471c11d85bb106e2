/*
 * Holds the image and text references of one banner day for Customizer, and isChestDay, which
 * DailyRewardComponent sets from the day's gift. StartRoutine shows the claimed-selected
 * animation's object for 1.32 seconds, then hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    // One day of the daily banner, as Customizer styles it: a normal and a selected window.
    internal class Day : MonoBehaviour
    {
        [SerializeField] internal bool isChestDay;
        [Header("Normal")]
        [SerializeField] internal Image rewardNormal;
        [SerializeField] internal Image rewardNormalIcon;
        [SerializeField] internal Text rewardAmountNormal;
        [SerializeField] internal Text dayNormal;
        [SerializeField] internal Image normalTextMiniWindow;
        [Header("Selected")]
        [SerializeField] internal Image rewardSelected;
        [SerializeField] internal Image rewardSelectedIcon;
        [SerializeField] internal Text rewardAmountSelected;
        [SerializeField] internal Text daySelected;
        [SerializeField] internal Image selectedTextMiniWindow;
        [SerializeField] internal Animator ClaimedSelectedAnimator;

        internal void StartRoutine()
        {
            // Stopping first restarts the timing, so an earlier run cannot hide the animation
            // before 1.32 seconds from this call.
            StopAllCoroutines();
            StartCoroutine(SelectedOnClaimed());
        }

        IEnumerator SelectedOnClaimed()
        {
            ClaimedSelectedAnimator.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.32f);
            ClaimedSelectedAnimator.gameObject.SetActive(false);
        }
    }
}
