/*
 * Inspector data for gift icons: one avatar sprite per hero type for skin prizes, and, per reward
 * type, three sprites chosen by amount. The thresholds are inclusive and are tested in order
 * slightly, normally, many. With the defaults, every non-negative amount picks the slightly
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Skins
{
    [System.Serializable]
    class DailyGiftSkin
    {
        [SerializeField]
        internal List<Avatar> avatars = new List<Avatar>();
        [SerializeField]
        internal List<Skin> skins = new List<Skin>();

        [System.Serializable]
        internal class Skin
        {
            [SerializeField]
            internal DailyReward.DailyRewardType dailyRewardType;
            [SerializeField, Space(10)]
            internal Sprite slightly;
            [SerializeField, Space(10)]
            internal Sprite normally;
            [SerializeField, Space(10)]
            internal Sprite many;
            /// <summary>
            /// Defaults span the whole int range, so each tier matches any amount until narrowed in
            /// the inspector.
            /// </summary>
            [SerializeField]
            internal int slightlyMax = int.MaxValue;
            [SerializeField]
            internal int normallyMin = int.MinValue;
            [SerializeField]
            internal int normallyMax = int.MaxValue;
            [SerializeField]
            internal int manyMin = int.MinValue;
        }

        [System.Serializable]
        internal struct Avatar
        {
            [SerializeField]
            internal HeroType type;

            [SerializeField]
            internal Sprite sprite;
        }
    }
}
