using System;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using Random = UnityEngine.Random;

namespace Ragdoll.Settings
{
    /// <summary>
    /// Выбирает, каким героем выглядит бот следующего боя.
    /// </summary>
    internal static class BotSkinManager
    {
        /// <summary>
        /// Выбор облика бота.
        /// </summary>
        internal class BotObject
        {
            internal CharacterObject currentBot;
        }

        private static BotObject botObject;

        /// <summary>
        /// Выбранный облик; null, пока SetRandomBotObject не вызывали.
        /// </summary>
        internal static BotObject GetBotObject()
        {
            return botObject;
        }

        /// <summary>
        /// Выбирает случайного героя из HeroType.
        /// </summary>
        internal static void SetRandomBotObject()
        {
            var heroTypes = (HeroType[])Enum.GetValues(typeof(HeroType));

            var bot = ScriptableObject.CreateInstance<CharacterObject>();
            bot.characterType = heroTypes[Random.Range(0, heroTypes.Length)];
            bot.name = bot.characterType.ToString();
            bot.hideFlags = HideFlags.HideAndDontSave;

            botObject = new BotObject { currentBot = bot };
        }
    }
}
