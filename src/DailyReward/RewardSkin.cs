/*
 * Inspector data for one daily reward type: three sprites, slightly, normally and many, each with
 * amount bounds. The bounds default to the int extremes, so each range stays open until it is set.
 */
using UnityEngine;

namespace DailyReward
{
    [System.Serializable]
    internal class RewardSkin
    {
        [SerializeField] internal DailyRewardType dailyRewardType;
        [Space(10)]
        [SerializeField] internal Sprite slightly;
        [SerializeField] internal int slightlyMax = int.MaxValue;
        [Space(10)]
        [SerializeField] internal Sprite normally;
        [SerializeField] internal int normallyMin = int.MinValue;
        [SerializeField] internal int normallyMax = int.MaxValue;
        [Space(10)]
        [SerializeField] internal Sprite many;
        [SerializeField] internal int manyMin = int.MinValue;
    }
}
