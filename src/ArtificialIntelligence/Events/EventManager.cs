/*
 * Acts as a static hub that lets pickup and weapon code announce spawns and pickups of guns,
 * boosts, first aid and shields to any listener. Each delegate field holds subscribers added from
 * elsewhere. Each raise method invokes its field only when it is non-null, so raising an event
 * with no subscribers does nothing. Handlers run synchronously on the caller's thread, in
 * subscription order, and an exception in one handler stops the ones after it.
 */
using Ragdoll.Boosts;
using Ragdoll.Targets;

namespace ArtificialIntelligence.Events
{
    static class EventManager
    {
        /// <summary>
        /// These fields are static, so every subscriber anywhere shares them. For the boost, first
        /// aid and shield pickups shown, Spawn events fire when the pickup touches the walkable
        /// layer, and Raised events fire when a target collects it.
        /// </summary>
        internal static Delegates.OnSpawnGun onSpawnGunEvent;
        internal static Delegates.OnRaisedGun onRaisedGunEvent;

        internal static Delegates.OnSpawnBoost onSpawnBoostEvent;
        internal static Delegates.OnRaisedBoost onRaisedBoostEvent;

        internal static Delegates.OnSpawnFirstAid onSpawnFirstAidEvent;
        internal static Delegates.OnRaisedFirstAid onRaisedFirstAidEvent;

        internal static Delegates.OnSpawnShield onSpawnShieldEvent;
        internal static Delegates.OnRaisedShield onRaisedShieldEvent;

        internal static Delegates.OnTargetGetGun onTargetGetGunEvent;

        internal static void OnSpawnGun(GunController gun)
        {
            if (onSpawnGunEvent != null)
            {
                onSpawnGunEvent(gun);
            }
        }

        internal static void OnRaisedGun(GunController gun)
        {
            if (onRaisedGunEvent != null)
            {
                onRaisedGunEvent(gun);
            }
        }

        internal static void OnSpawnBoost(Boost b)
        {
            if(onSpawnBoostEvent != null)
            {
                onSpawnBoostEvent(b);
            }
        }

        /// <summary>
        /// Raises onRaisedBoostEvent; Boost calls it with the collector's current Target.
        /// </summary>
        internal static void OnRisedBoost(Boost b, Target target)
        {
            if(onRaisedBoostEvent != null)
            {
                onRaisedBoostEvent(b, target);
            }
        }

        internal static void OnSpawnFirstAid(FirstAid firstAid)
        {
            if(onSpawnFirstAidEvent != null)
            {
                onSpawnFirstAidEvent(firstAid);
            }
        }

        internal static void OnRaisedFirstAid(FirstAid firstAid, Target target)
        {
            if(onRaisedFirstAidEvent != null)
            {
                onRaisedFirstAidEvent(firstAid, target);
            }
        }

        /// <summary>
        /// global:: resolves to the Shield class declared in the global namespace.
        /// </summary>
        internal static void OnSpawnShield(global::Shield shield)
        {
            if(onSpawnShieldEvent != null)
            {
                onSpawnShieldEvent(shield);
            }
        }

        internal static void OnRaisedShield(global::Shield shield, Target target)
        {
            if(onRaisedShieldEvent != null)
            {
                onRaisedShieldEvent(shield, target);
            }
        }

        internal static void OnTargetGetGun(GunController gun, Target target)
        {
            if(onTargetGetGunEvent != null)
            {
                onTargetGetGunEvent(gun, target);
            }
        }
    }
}
