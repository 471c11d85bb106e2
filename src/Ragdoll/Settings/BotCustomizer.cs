/*
 * In a bot game, spawns up to three bots at the positions in points. Each prefab is taken from
 * allBots by the hero type of BotSkinManager's current bot object. When more than one bot is
 * spawned, a new random bot object is chosen after each spawn, so later bots can use a different
 * prefab. The second and third bots get distinct layers from gameSettings.
 */
using System.Collections.Generic;
using ArtificialIntelligence;
using UnityEngine;

namespace Ragdoll.Settings
{
    class BotCustomizer : MonoBehaviour
    {
        [SerializeField] private Transform[] points;
        [SerializeField] private List<BotStruct> allBots = new List<BotStruct>();
        private Bot bot;

        private void Start()
        {
            if (StaticSettings.IsThisGameThisBot)
            {
                // The count is capped at 3, and points needs at least that many entries.
                if(StaticSettings.botCount > 3)
                {
                    StaticSettings.botCount = 3;
                }
                for (int i = 0; i < StaticSettings.botCount; i++)
                {
                    bot = Instantiate(GetBot(), points[i].transform.position, new Quaternion(0, 0, 0, 0));
                    if (StaticSettings.botCount > 1)
                    {
                        BotSkinManager.SetRandomBotObject();
                    }
                    GlobalController gameCon = GlobalController.instance;
                    // The first bot keeps its prefab's layer.
                    if (i == 1)
                    {                        
                        bot.gameObject.layer = gameCon.gameSettings.layerMask.secondEnemyBodyLayer;
                            
                    }
                    else if (i == 2)
                    {
                        bot.gameObject.layer = gameCon.gameSettings.layerMask.secondBodyLayer;
                    }
                }
            }
        }
        Bot GetBot()
        {
            UnityEngine.UI.Extensions.CharacterStore.HeroType botType = UnityEngine.UI.Extensions.CharacterStore.HeroType.Man;
            // If there is no current bot, a random one is chosen first so characterType can be
            // read.
            if (BotSkinManager.GetBotObject() != null && BotSkinManager.GetBotObject().currentBot != null)
            {
                botType = BotSkinManager.GetBotObject().currentBot.characterType;
            }
            else
            {
                BotSkinManager.SetRandomBotObject();
                botType = BotSkinManager.GetBotObject().currentBot.characterType;
            }
            // Returns the prefab of the first allBots entry whose heroType matches.
            return allBots.Find(a => a.heroType == botType).botPrefab;
        }
    }
}
