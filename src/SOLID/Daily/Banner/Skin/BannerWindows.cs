/*
 * Serializable set of background sprites for a day window, one per state. There are normal and
 * selected sprites, variants of each for the last day, and normal and selected sprites for claimed
 * days. It extends ActiveWindowEffects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily.Banner.Skin
{
    [Serializable]
    class BannerWindows : ActiveWindowEffects
    {
        [SerializeField]
        internal Sprite normalSprite;
        [SerializeField]
        internal Sprite normalLastSprite;
        [SerializeField]
        internal Sprite selectedSprite;
        [SerializeField]
        internal Sprite selectedLastSprite;
        [SerializeField]
        internal Sprite claimedNormalSprite;
        [SerializeField]
        internal Sprite claimedSelectedSprite;
    }
}
