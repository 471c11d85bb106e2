/*
 * One roulette prize with its own persisted tries and goods counters, stored in its group's folder
 * and weighted by the same formula as Group. Group.GroupAssetInitialization sets groupType and
 * then calls DataInitialization. After that, callers raise tries and goods, each change is saved
 * at once, and CheckAndSet restarts the window after length tries.
 */
using System;
using System.IO;
using UnityEngine;

namespace Ragdoll.Roulette
{
    [Serializable]
    class Item
    {
        internal GroupType groupType;
        [SerializeField] internal RewardType type;
        [SerializeField] internal ItemType itemType;
        [SerializeField] internal int count;
        [SerializeField] internal Sprite sprite;
        [SerializeField] internal float max;
        [SerializeField] int length = 5;
        [SerializeField] internal float k;
        internal RouletteReward data;
        internal float percent;
        internal float rangeFrom;
        internal float rangeTo;
        /// <summary>
        /// Copies every field. data is the same RouletteReward reference, so both copies count into
        /// one record until either one reassigns data by saving.
        /// </summary>
        internal Item(Item item)
        {
            groupType = item.groupType;
            type = item.type;
            itemType = item.itemType;
            count = item.count;
            sprite = item.sprite;
            max = item.max;
            length = item.length;
            k = item.k;
            data = item.data;
            percent = item.percent;
            rangeFrom = item.rangeFrom;
            rangeTo = item.rangeTo;
        }
        internal void DataInitialization()
        {
            data = ScriptableObject.CreateInstance<RouletteReward>();
            // The name is the count, a space and the reward type name, so a count of 50 gives a
            // name starting with "50 ". Two items in one group with equal count and type share one
            // file.
            data.name = count + " " + type.ToString();
            data.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
            if (!File.Exists(PathsAndNames.RewardFolderWithType(groupType) + data.name))
            {
                data = SaveAndLoad.SaveRewardAsset(data, groupType);
            }
            else
            {
                data = SaveAndLoad.LoadRewardAsset(data, groupType);
            }
        }
        internal float Chance()
        {
            // When a RouletteModManager exists, k is overwritten: 0.7 for rare items while
            // IsDonateActual holds, otherwise 1. With max - goods = 3, this lowers the factor from
            // 3 to about 2.16. Without a manager, the inspector value of k stays.
            if (RouletteModManager.instance != null)
            {
                if (RouletteModManager.instance.IsDonateActual() && itemType == ItemType.rare)
                {
                    k = 0.7f;
                }
                else
                {
                    k = 1;
                }
            }
            return ((max - data.goods) / (length - data.tries) * (float)Math.Pow((max - data.goods), k));
        }
        internal void IncrementTries()
        {
            data.tries++;
            data = SaveAndLoad.SaveRewardAsset(data, groupType);
        }
        internal void IncrementGoods()
        {
            data.goods++;
            data = SaveAndLoad.SaveRewardAsset(data, groupType);
        }
        internal void CheckAndSet()
        {
            if (data.tries == length)
            {
                data.tries = 0;
                data.goods = 0;
                data = SaveAndLoad.SaveRewardAsset(data, groupType);
            }
        }
    }
}
