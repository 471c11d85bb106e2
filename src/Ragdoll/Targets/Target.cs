/*
 * Marks a GameObject as a match participant, classifies it by layer and type, and forwards health
 * and gun queries to its Player or Bot component. Awake caches that component so TargetHealth and
 * HasGun can use it afterward.
 */
using UnityEngine;

namespace Ragdoll.Targets
{
    internal class Target : MonoBehaviour
    {
        [SerializeField] internal TargetType type;
        internal int TargetDifferences;
        internal Person.Player player;
        internal ArtificialIntelligence.Bot bot;
       
        private void Awake()
        {
            Initialization();
        }
        private void Initialization()
        {
            // On the playerBody layer the value is 0, and on the enemyBody layer it is 1 for
            // Player and 2 otherwise. Any other layer keeps the default 0.
            if (gameObject.layer == LayerMask.NameToLayer("playerBody"))
            {
                TargetDifferences = 0;
            }
            else if (gameObject.layer == LayerMask.NameToLayer("enemyBody"))
            {

                if (type == TargetType.Player)
                {
                    TargetDifferences = 1;
                }
                else
                {
                    TargetDifferences = 2;
                }
            }
           
            if (type == TargetType.Player)
            {
                player = GetComponent<Person.Player>();
            }
            else
            {
                bot = GetComponent<ArtificialIntelligence.Bot>();
            }
        }
        internal float TargetHealth()
        {
            if (type != TargetType.Bot)
            {
                return player.HealthAmount();
            }
            return bot.HealthAmount();

        }
        internal bool HasGun()
        {
            // A cached Bot component takes priority, and otherwise the player's gunPos decides.
            if (bot != null)
            {
                return bot.IsBotHasGun();
            }
            return player.gunPos.hasGun;
        }
    }
}
