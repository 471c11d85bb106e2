using Ragdoll.HealthSystem;

namespace Ragdoll.Boosts
{
    /// <summary>
    /// The Witcher's special makes boosts and shields last longer: their time is multiplied by the
    /// level's witcherHealthBonus for him, and by 1 for everyone else.
    /// </summary>
    internal class WitcherBonusMultiplicator
    {
        internal float HeraltBonus(Health health)
        {
            if (health != null && health.specials != null && health.specials.specialType == SpecialType.Witcher)
            {
                return GlobalController.instance.gameSettings.specials.witcherHealthBonus;
            }

            return 1f;
        }
    }
}
