/*
 * Decides whether a hit that would kill the player's hero should instead open the one-more-chance
 * offer. This happens only offline, in the last round, and only when the offer is enabled for bot
 * levels and not yet used. The hit must also bring the hero's health to zero or below. In that case
 * the game is paused, the hit's data is passed to CustomOffer, and true is returned.
 */
using UnityEngine;
using Ragdoll.Targets;
using Ragdoll.HealthSystem;
using Managers;
using Hovl;
using Photon.Pun;
using Debug = UnityEngine.Debug;
namespace Ragdoll.Offers
{
    internal struct OneMoreChance
    {

        internal bool GetOneMoreChanse(Target damageDealer, Target damageTaker, float damage, Collision2D col, float deathForce, HealthDamageManager hdm, IDamageable damageable)
        {
            if (   CustomOffer.instance != null
                && CustomOffer.instance.useOneMoreChanceForBotLevels
                && damageTaker != null
                && damageTaker.type == TargetType.Player
                )
            {
                // While the offer is open, the hero's further hits (the rest of a volley, a blast
                // after the hit) are held back as well.
                if (CustomOffer.instance.IsOneMoreChance())
                {
                    return true;
                }
                bool isUsedOneMore = CustomOffer.instance.IsUsedOneMoreChance();
                bool isLastRound = CustomOffer.instance.isLastRound;
                // The test is health minus damage <= 0, so 30 health against 30 damage counts as
                // lethal.
                if (!PhotonNetwork.IsConnected && !isUsedOneMore && isLastRound && damageTaker.TargetHealth() - damage <= 0)
                {
                    Time.timeScale = 0;

                    CustomOffer.OnPlayerDeadRunOffer(damageDealer, damageTaker, damage, col, deathForce, hdm, damageable);
                    return true;
                }
                return false;
            }
            return false;
        }

       
    }
}
