/*
 * The amoeba of an Ameba boost: once a fighter takes the boost, it hunts the nearest living other
 * fighter for its work time, flying at its speed toward that fighter's chest. The first body of a
 * hunted fighter it touches takes the boost's amebaDamage (credited to its owner) and the amoeba
 * is spent. Others' bullets and blasts wear its hit points down; at zero it is gone. A spent
 * amoeba goes back to the pool (inactive).
 */
using System.Collections;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.Boosts
{
    internal class SuperAmeba : MonoBehaviour, IDamageable
    {
        #region Variables
        internal BoostData data;
        private Rigidbody2D rb;
        /// <summary>
        /// The fighter that took the boost: it is never hunted, and its own shots pass.
        /// </summary>
        private Target owner;
        private Target prey;
        private float hp;
        #endregion

        private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        internal void StartHunting(Target owner, float speed, float workTime, float hp)
        {
            this.owner = owner;
            this.hp = hp;
            prey = null;
            gameObject.SetActive(true);
            StartCoroutine(Hunt(speed, workTime));
        }

        private IEnumerator Hunt(float speed, float workTime)
        {
            for (float time = 0; time < workTime; time += Time.fixedDeltaTime)
            {
                if (prey == null || prey.TargetHealth() <= 0)
                {
                    prey = ClosestPrey();
                }

                if (prey != null)
                {
                    Vector2 direction = (Vector2)prey.transform.position - rb.position;
                    rb.velocity = direction.normalized * speed * Time.fixedDeltaTime;
                }

                yield return new WaitForFixedUpdate();
            }

            gameObject.SetActive(false);
        }

        private Target ClosestPrey()
        {
            Target closest = null;
            float closestDistance = float.MaxValue;
            foreach (Target target in FindObjectsOfType<Target>())
            {
                float distance = Vector2.Distance(target.transform.position, transform.position);
                if (target != owner && target.TargetHealth() > 0 && distance < closestDistance)
                {
                    closest = target;
                    closestDistance = distance;
                }
            }

            return closest;
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            Health health = other.gameObject.GetComponentInParent<Health>();
            if (health == null || health.current == owner || !health.alive)
            {
                return;
            }

            health.SetDamageFrom(owner);
            health.TakeDamage(data.amebaDamage, other, 0f);
            gameObject.SetActive(false);
        }

        #region IDamageable
        public Target CurrentHealthUser()
        {
            return owner;
        }

        public void SetDamageFrom(Target tg)
        {
        }

        public bool Alive()
        {
            return hp > 0;
        }

        public void TakeDamage(float damageTaken, Collision2D col = null, float deathForce = 0)
        {
            hp -= damageTaken;
            if (hp <= 0)
            {
                gameObject.SetActive(false);
            }
        }

        public PhotonView ThisPhotonView()
        {
            return GetComponent<PhotonView>();
        }

        public Rigidbody2D[] BodyRB()
        {
            return new[] { rb };
        }
        #endregion
    }
}
