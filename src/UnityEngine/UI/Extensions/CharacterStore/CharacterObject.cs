/*
 * Holds one character's stored type with its unlock, selection, gender, special and ad-count
 * fields as a ScriptableObject, and derives its name from the type.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    [CreateAssetMenu]
    internal class CharacterObject : ScriptableObject
    {
        [SerializeField] internal HeroType characterType;

        [SerializeField] internal bool isUnlocked;

        [SerializeField] internal bool isSelected;

        [SerializeField] internal bool isGirl;

        [SerializeField] internal bool isSpecial;

        [SerializeField] internal int adsShowed;

        internal string GetName()
        {
            return characterType.ToString();
        }
    }
}
