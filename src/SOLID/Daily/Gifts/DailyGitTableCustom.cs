/*
 * Defines a daily gift, with its type, amount, index, icon and optional character prize, and the
 * logic that turns a skin gift into a concrete character. SetSkinReward loads every character,
 * then offers Tyson when the gift's index is 7 and Robot for any other index, as long as that
 * character is still locked. If it is already unlocked, the gift becomes one energy. Only type and
 * amount are serialized; index, icon and skinPrize are not.
 */
using SOLID.Daily.Skins;
using SOLID.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Gifts
{
    [System.Serializable]
    class DailyGift
    {
        [SerializeField]
        internal DailyReward.DailyRewardType type;

        [SerializeField]
        internal int amount;

        internal int index;

        internal Sprite icon;

        internal CharacterObject skinPrize;
    }

    class DailyGiftCustomizer
    {
        CharactersLoader loader = new CharactersLoader();

        internal void SetSkinReward(DailyGiftSkin skin, DailyGift currentGift)
        {
            if(currentGift != null && currentGift.type == DailyReward.DailyRewardType.Skin)
            {
                List<CharacterObject> characters = new List<CharacterObject>();
                // DataSet builds the characters from storage on each call, so the isUnlocked
                // checks use the saved state.
                characters.AddRange(loader.DataSet());

                if (currentGift.index == 7)
                {
                    if (characters.Exists((a) => a.characterType == HeroType.Tyson && a.isUnlocked == false))
                    {

                        currentGift.skinPrize = characters.Find((a) => a.characterType == HeroType.Tyson);

                        // Find on a list of structs returns a default Avatar with a null sprite
                        // when no avatar matches.
                        currentGift.icon = skin.avatars.Find((a) => a.type == HeroType.Tyson).sprite;
                    }
                    else
                    {
                        SetEnergyRewardType(skin, currentGift);
                    }
                }
                else
                {
                    if (characters.Exists((a) => a.characterType == HeroType.Robot && a.isUnlocked == false))
                    {
                        currentGift.skinPrize = characters.Find((a) => a.characterType == HeroType.Robot);

                        currentGift.icon = skin.avatars.Find((a) => a.type == HeroType.Robot).sprite;
                    }
                    else
                    {
                        SetEnergyRewardType(skin, currentGift);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the gift into one energy, shown with the slightly sprite of the energy skin entry.
        /// </summary>
        private void SetEnergyRewardType(DailyGiftSkin skin, DailyGift currentGift)
        {
            currentGift.icon = skin.skins.Find((a) => a.dailyRewardType == DailyReward.DailyRewardType.Energy).slightly;
            currentGift.type = DailyReward.DailyRewardType.Energy;
            currentGift.amount = 1;
        }
    }   
}
