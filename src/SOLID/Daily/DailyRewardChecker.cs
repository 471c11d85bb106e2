/*
 * A TimeManager that shows the daily button once the given minutes have passed since lastGiftTime.
 * Otherwise it starts the countdown text and hides the button. The result tells the caller which
 * case applied.
 */
using SOLID.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily
{
    class DailyRewardChecker : SOLID.Managers.TimeManager
    {
        #region Methods
        internal bool IsDailyRewardReady(Button button, ulong lastGiftTime, float minutes)
        {
            if (checker.IsReady(lastGiftTime, minutes) == true)
            {
                button.gameObject.SetActive(true);
                return true;
            }
            else
            {
                SetTimer(lastGiftTime, minutes);
                button.gameObject.SetActive(false);
                return false;
            }
        }
        #endregion
    }
}
