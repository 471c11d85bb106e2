using Ragdoll.Targets;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Урон, нанесённый целью, и кто ударил её последним (сбрасывается корутиной через 5 с).
    /// </summary>
    internal struct DamageStruct
    {
        public float damageDealt;
        public Target lastPlayerHit;
        public Coroutine lastHitRoutine;
    }
}
