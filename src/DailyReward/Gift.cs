using System;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace DailyReward
{
    // One day's gift: its kind and amount (a Skin gift unlocks its hero); the icon is chosen when the
    // gifts are set up.
    [Serializable]
    internal class Gift
    {
        [SerializeField] DailyRewardType type;
        [SerializeField] int amount;
        [SerializeField] internal HeroType hero;
        internal Sprite icon;

        internal int GetAmount()
        {
            return amount;
        }

        internal DailyRewardType GetDailyRewardType()
        {
            return type;
        }

        internal void SetReward(DailyRewardType _type, int _amount)
        {
            type = _type;
            amount = _amount;
        }
    }
}
