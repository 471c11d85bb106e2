/*
 * Callback signatures for arena item events: spawning a boost, first aid kit, gun or shield, and
 * raising one, where boost, first aid and shield raises also pass the Target; OnTargetGetGun pairs
 * a gun with its target.
 */
using Ragdoll.Boosts;
using Ragdoll.Targets;

namespace ArtificialIntelligence.Delegates
{
    internal delegate void OnRaisedBoost(Boost boost, Target target);
    internal delegate void OnRaisedFirstAid(FirstAid firstAid, Target target);
    internal delegate void OnRaisedGun(GunController gun);
    internal delegate void OnRaisedShield(Shield shield, Target target);
    internal delegate void OnSpawnBoost(Boost boost);
    internal delegate void OnSpawnFirstAid(FirstAid firstAid);
    internal delegate void OnSpawnGun(GunController gun);
    internal delegate void OnSpawnShield(Shield shield);
    internal delegate void OnTargetGetGun(GunController gun, Target target);
}
