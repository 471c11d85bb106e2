/*
 * Builds a list with one CharacterObject per HeroType value, in enum order. Each entry starts as a
 * blank instance with its type set and is passed, with the type's name as file name, to
 * LoadManager.Load from the character path. The list holds what Load returns, while
 * HideAndDontSave is set on the blank instance created here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

namespace SOLID.Managers
{
    class CharactersLoader
    {
        internal List<CharacterObject> DataSet()
        {
            #region Variables
            List<CharacterObject> CharacterObjectPreviews = new List<CharacterObject>();
            String assetPath = PathManager.GetCharacterPath();
            Type SO_Type = typeof(HeroType);
            HeroType[] heroTypes = (HeroType[])Enum.GetValues(SO_Type);
            #endregion

            foreach (HeroType heroType in heroTypes)
            {
                string nameCharacter = heroType.ToString();

                CharacterObject character = ScriptableObject.CreateInstance<CharacterObject>();
                character.characterType = heroType;

                CharacterObjectPreviews.Add(LoadManager.Load(character, nameCharacter, assetPath));

                character.hideFlags = HideFlags.HideAndDontSave;
            }

            return CharacterObjectPreviews;
        }
    }
}
