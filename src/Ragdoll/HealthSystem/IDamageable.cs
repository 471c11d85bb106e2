using Photon.Pun;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.HealthSystem
{
    /// <summary>
    /// What bullets, punches, blasts and barrels hurt: a fighter's Health (and the amoeba). They
    /// find it up the hierarchy of the collider they hit.
    /// </summary>
    internal interface IDamageable
    {
        /// <summary>
        /// The Target this damage lands on; a hit from that same Target is skipped.
        /// </summary>
        Target CurrentHealthUser();

        /// <summary>
        /// Records who dealt the hit that follows.
        /// </summary>
        void SetDamageFrom(Target tg);

        bool Alive();

        /// <summary>
        /// Takes a hit; col is the collision that brought it and deathForce throws the body when
        /// the hit kills.
        /// </summary>
        void TakeDamage(float damageTaken, Collision2D col = null, float deathForce = 0);

        /// <summary>
        /// The view that online hits are sent to as TakeDamageNetwork.
        /// </summary>
        PhotonView ThisPhotonView();

        /// <summary>
        /// The bodies of the fighter; online hits name the one hit by its index here.
        /// </summary>
        Rigidbody2D[] BodyRB();
    }
}
