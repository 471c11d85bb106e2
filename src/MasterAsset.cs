/*
 * Asset created from the editor menu that holds one reward pack's souls, coins, premium days and
 * heroes, exposed through read-only accessors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

[CreateAssetMenu(menuName = "Pack/Reward/Master Pack")]
public class MasterAsset : ScriptableObject
{
    [SerializeField] int SoulsToBuy; 
    [SerializeField] int CoinsToBuy;
    [SerializeField] int premiumDays;
    [SerializeField] List<CharacterObject> heroes = new List<CharacterObject>();

    internal int Souls()
    {
        return SoulsToBuy;
    }

    internal int Coins()
    {
        return CoinsToBuy;
    }

    internal int PremiumDays()
    {
        return premiumDays;
    }

    /// <summary>
    /// Returns the serialized list itself, so changes to it alter the asset's data.
    /// </summary>
    internal List<CharacterObject> Heros() 
    { 
        return heroes;
    }
}
