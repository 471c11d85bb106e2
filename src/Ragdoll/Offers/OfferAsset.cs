/*
 * Holds the counters and flags behind offers and the rate prompt as a ScriptableObject asset, with
 * no logic of its own. Other code reads and writes the fields, and SerializeField lets Unity store
 * even the internal ones with the asset.
 */
using GlobalPlayerData;
using PersonCharacterDesign;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine;

namespace Ragdoll.Offers
{
    internal class OfferAsset : ScriptableObject
    {
        [SerializeField] internal int games;
        [SerializeField] internal int losesCount;
        [SerializeField] internal CharacterObject lastHero;
        [SerializeField] internal bool isCharacterRenting;
        [SerializeField] internal bool isWinMatch;
        [SerializeField] internal bool isFirstTimeRateUsShowed;
        [SerializeField] internal bool secondTimeRentShowed;
        [SerializeField] internal int showRateUsOnGame;
        [SerializeField] internal bool isWaitingRU;
        [SerializeField] internal bool isRated;
    }
}
