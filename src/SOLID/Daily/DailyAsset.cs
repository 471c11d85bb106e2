/*
 * ScriptableObject holding saved daily and roulette progress: the next gift index and the roulette
 * time indexes. It also holds the last claim times, stored as DateTime.Now tick counts cast to
 * unsigned.
 */
using System;
using UnityEngine;

namespace SOLID.Daily
{
    class DailyAsset : ScriptableObject
    {
        [SerializeField]
        internal int dailyNextGiftIndex;
        [SerializeField]
        internal UInt64 dailyLastGiftTime;
        [SerializeField]
        internal int rouletteNextTimeIndex;
        [SerializeField]
        internal int rouletteCurrentTimeIndex;
        [SerializeField]
        internal UInt64 rouletteLastGiftTime;
    }
}
