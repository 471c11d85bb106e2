/*
 * A roulette reward group whose pick weight depends on persisted tries and goods counted within a
 * window of length tries. GroupAssetInitialization must run first, because it loads or creates the
 * RouletteReward data and initializes every item. Each increment saves the data at once, and
 * CheckAndSet clears both counters when the window fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ragdoll.Roulette
{
    [Serializable]
    class Group
    {
        [SerializeField] internal GroupType groupType;
        [SerializeField] int length = 5; //tries
        [SerializeField] internal float max;
        [SerializeField] internal float k;
        [SerializeField] internal List<Item> itemsInGroup = new List<Item>();
        internal RouletteReward data;
        internal float totalChanceHelperI;
        internal float percent;
        internal float rangeFrom;
        internal float rangeTo;
        internal void GroupAssetInitialization()
        {
            data = ScriptableObject.CreateInstance<RouletteReward>();
            data.name = groupType.ToString();
            data.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave;
            // A missing file is created by saving the new asset under the group type's name. An
            // existing file is loaded instead.
            if (!File.Exists(PathsAndNames.RewardFolder() + data.name))
            {
                data = SaveAndLoad.SaveRewardAsset(data);
            }
            else
            {
                data = SaveAndLoad.LoadRewardAsset(data);
            }
            foreach (var item in itemsInGroup)
            {
                // Each item gets its group type before initializing, because that type selects the
                // folder its data file lives in.
                item.groupType = groupType;
                item.DataInitialization();
            }
        }
        internal void IncrementTries()
        {
            data.tries++;
            data = SaveAndLoad.SaveRewardAsset(data);
        }
        internal void IncrementGoods()
        {
            data.goods++;
            data = SaveAndLoad.SaveRewardAsset(data);
        }
        internal void CheckAndSet()
        {
            // Resets only when tries equals length exactly. As long as tries rises by one at a
            // time, this keeps length - tries above zero for Chance.
            if (data.tries == length)
            {
                data.tries = 0;
                data.goods = 0;
                data = SaveAndLoad.SaveRewardAsset(data);
            }
        }
        /// <summary>
        /// The weight is (max - goods) / (length - tries) * (max - goods)^k. With max 2, goods 0,
        /// length 5, tries 1 and k 1 it gives 2/4 * 2 = 1.
        /// </summary>
        internal float Chance()
        {
            return ((max - data.goods) / (length - data.tries) * (float)Math.Pow((max - data.goods), k));
        }
    }
}
