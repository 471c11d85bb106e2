/*
 * A damage receiver that soaks hits with Defence first and then Health. TakeDamage takes Absorb
 * percent of the damage off Defence and the rest off Health. For example, 40 damage with Absorb 25
 * costs 10 Defence and 30 Health. Neither value is clamped, so a hit can push either below zero.
 * TakeDamageNetwork and SetDamageFrom have empty bodies, and ThisPhotonView returns null.
 */
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using SOLID;
using Photon.Pun;
using UnityEngine;

namespace SOLID.HealthSystem
{
    class Shield : MonoBehaviour, IDefensible
    {
        #region Variables
        bool alive;
        Rigidbody2D[] bodyParts;
        [SerializeField]
        Target currentHealthUser;
        Target damageFrom;
        #endregion
        #region Defence properties
        public float Defence { get; set; }
        public float Absorb { get; set; }
        public float Health { get; set; }
        #endregion

        #region IHealth methods
        public bool Alive()
        {
            return alive;
        }

        public Rigidbody2D[] BodyRB()
        {
            return bodyParts;
        }

        public Target CurrentHealthUser()
        {
            return currentHealthUser;
        }

        public Target DamageFrom()
        {
            return damageFrom;
        }

        public void ModifyDefence(float amount)
        {
            Defence += amount;
        }

        public void ModifyHealth(float amount)
        {
            Health += amount;
        }

        public void SetDamageFrom(Target target)
        {
        }

        public void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            // Absorption applies only while Defence is positive; at zero or below, the full damage
            // goes to Health.
            if(Defence > 0)
            {
                ModifyDefence(-damageTaken * Absorb / 100);
                damageTaken -= damageTaken * Absorb / 100;
            }

            // Once Health is zero or below, further hits leave it unchanged.
            if(Health > 0)
            {
                ModifyHealth(-damageTaken);
            }
        }

        public void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
        }

        public PhotonView ThisPhotonView()
        {
            return null;
        }
        #endregion
    }
}
