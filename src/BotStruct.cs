/*
 * Serializable pairing of a hero type with the bot prefab used for it, editable in the inspector.
 */
using System;
using ArtificialIntelligence.Commands;
using ArtificialIntelligence.Delegates;
using Ragdoll.Boosts;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Ragdoll.Targets;
using Random = UnityEngine.Random;

[Serializable]
internal struct BotStruct
{
    [SerializeField] internal UnityEngine.UI.Extensions.CharacterStore.HeroType heroType;
    [SerializeField] internal ArtificialIntelligence.Bot botPrefab;
}
