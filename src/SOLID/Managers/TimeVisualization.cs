/*
 * Writes a count of seconds into a UI Text as HH:MM:SS and does nothing when no Text is assigned.
 * For example, 3725 seconds shows 01:02:05, and fractions of a second are dropped by the int
 * casts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Managers
{
    [Serializable]
    class TimeVisualization
    {
        [SerializeField]
        Text TimeText;

        internal void SetText(float seconds)
        {
            if(TimeText != null)
            {
                TimeText.text = ((int)seconds / 3600).ToString("00") + ":";
                seconds -= ((int)seconds / 3600) * 3600;

                TimeText.text += ((int)seconds / 60).ToString("00") + ":" + ((int)seconds % 60).ToString("00");
            }
        }
    }
}
