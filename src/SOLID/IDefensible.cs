/*
 * Declares defence, absorb and health values, an alive check, the body's 2D rigidbodies and the
 * targets for damage source and health user. It has two damage paths, one taking a Collision2D and
 * one taking plain point, normal and rigidbody id values for the network, plus access to its
 * PhotonView.
 */
using Photon.Pun;
using Ragdoll.Targets;
using UnityEngine;

namespace SOLID
{
    /// <summary>
    /// Защита с запасом прочности, поглощающая часть урона (SOLID.HealthSystem.Shield).
    /// </summary>
    internal interface IDefensible
    {
        float Defence { get; set; }
        float Absorb { get; set; }
        float Health { get; set; }

        bool Alive();
        Rigidbody2D[] BodyRB();
        Target CurrentHealthUser();
        Target DamageFrom();
        void ModifyDefence(float amount);
        void ModifyHealth(float amount);
        void SetDamageFrom(Target target);
        void TakeDamage(float damageTaken, Collision2D col, float deathForce);
        void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid);
        PhotonView ThisPhotonView();
    }
}
