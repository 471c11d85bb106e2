/*
 * A pickup that, once touched by an object on a body layer, hides itself, freezes in place and for
 * a computed time turns into a circular zone. In that zone each entering rigidbody gets the
 * boost's gravity scale and this component's mass, plus an upward impulse. OnCollisionEnter2D
 * starts the Antigravity coroutine, which sets isWorking so that OnTriggerEnter2D captures bodies
 * only while the timer runs. Each body's original gravity scale and mass are kept in gravityHash,
 * keyed by rigidbody, as a Pair. They are restored when the body leaves the trigger or when the
 * timer ends, after which the object deactivates and OnDisable resets it to pickup state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ragdoll.Targets;
using Ragdoll.Upgrades;

namespace Ragdoll.Boosts
{
    class AntiGrav : MonoBehaviour
    {
        /// <summary>
        /// Supplies antigravityWorkTime for the zone duration and gravity for the gravity scale
        /// given to captured bodies.
        /// </summary>
        [SerializeField] private BoostData data;
        [SerializeField] private CircleCollider2D trigger;
        [SerializeField] private Collider2D col;
        [SerializeField] private Rigidbody2D rb;
        [SerializeField] private SpriteRenderer sRenderer;
        [SerializeField] private ParticleSystem effect;
        /// <summary>
        /// Copied into the trigger's radius by OnValidate.
        /// </summary>
        [SerializeField] private float radius = 15f;
        /// <summary>
        /// Mass assigned to every captured rigidbody while it stays in the zone.
        /// </summary>
        [SerializeField] private float mass = 50f;
        [SerializeField] private float impulseForce = 50f;
        /// <summary>
        /// True only between the start and end of the Antigravity timer; trigger entries outside
        /// that window are ignored.
        /// </summary>
        bool isWorking = false;
        
        // hashes
        Dictionary<Rigidbody2D, Pair<float, float>> gravityHash = new Dictionary<Rigidbody2D, Pair<float, float>>();

        /// <summary>
        /// Editor-time wiring from this same object. The solid collider is looked up as a
        /// BoxCollider2D specifically, so it must be a box. If there is no CircleCollider2D, one is
        /// added as a trigger sized to radius.
        /// </summary>
        void OnValidate()
        {
            trigger = gameObject.GetComponent<CircleCollider2D>();
            col = gameObject.GetComponent<BoxCollider2D>();
            rb = gameObject.GetComponent<Rigidbody2D>();
            sRenderer = gameObject.GetComponent<SpriteRenderer>();
            effect = gameObject.GetComponentInChildren<ParticleSystem>();

            // An existing trigger only has its radius synced; a newly added one is fully
            // configured below.
            if (trigger != null)
                trigger.radius = radius;

            if (trigger == null)
            {
                trigger = gameObject.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.usedByEffector = false;
                trigger.usedByComposite = false;
                trigger.radius = radius;
                trigger.offset = Vector2.zero;
            }
        }

        /// <summary>
        /// Puts the object in pickup state: visible, solid collider on, zone trigger off, dynamic
        /// physics.
        /// </summary>
        private void OnEnable()
        {
            sRenderer.enabled = true;
            trigger.enabled = false;
            col.enabled = true;
            effect.Stop();
            rb.isKinematic = false;
            rb.useFullKinematicContacts = false;
        }

        /// <summary>
        /// Same reset as OnEnable, so the object is in pickup state after it is deactivated at the
        /// end of Antigravity, whichever way it is re-enabled.
        /// </summary>
        private void OnDisable()
        {
            sRenderer.enabled = true;
            trigger.enabled = false;
            col.enabled = true;
            effect.Stop();
            rb.isKinematic = false;
            rb.useFullKinematicContacts = false;

        }

        void OnCollisionEnter2D(Collision2D other)
        {
            if (other == null)
                return;

            // OR-ing the layer's bit into the mask leaves the mask unchanged only when that bit is
            // already set. For example, layer 8 adds 256, which changes nothing only if 256 is
            // already in the mask.
            bool body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));

            if (body)
            {
                // Switches from pickup to zone: the trigger is on, the sprite is hidden, the body
                // is kinematic so it stays put, and the solid collider is off so it no longer
                // blocks.
                trigger.enabled = true;
                sRenderer.enabled = false;
                rb.isKinematic = true;
                rb.useFullKinematicContacts = true;
                col.enabled = false;
                StartCoroutine(Antigravity(other));
                effect.Play();
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Bodies already inside the trigger before isWorking becomes true do not raise a new
            // enter event, so they stay uncaptured.
            if(isWorking == true && other != null && other.attachedRigidbody != null)
                SetupRigidbody2DInZone(other.attachedRigidbody, other);
        }

        void OnTriggerExit2D(Collider2D other)
        {
            // SetupBack ignores rigidbodies that are not in gravityHash, so exits by uncaptured
            // bodies do nothing.
            SetupBack(other.attachedRigidbody);
        }

        /// <summary>
        /// Works out the duration, then holds the zone open frame by frame. For example,
        /// antigravityWorkTime 5, multiplier 1.2 and upgrade Time 2 give 5*1.2+2 = 8 seconds.
        /// </summary>
        IEnumerator Antigravity(Collision2D other)
        {
            var target = other.gameObject.GetComponentInParent<Target>();
            
            // A collider with no Target above it ends the coroutine here, before isWorking is set.
            if(target == null)
                yield break;
            
            float multiplicator = new WitcherBonusMultiplicator().HeraltBonus(other.gameObject.GetComponentInParent<HealthSystem.Health>());
            BonusUpgradeData upgradeData;
            // Player and bot targets read separate upgrade entries.
            if (target.type == TargetType.Player)
            {
                upgradeData = UpgradesData.Instance.GetUpgradeData(BonusType.antiGrav, true);
            }
            else
            {
                upgradeData = UpgradesData.Instance.GetUpgradeData(BonusType.antiGrav, false);
            }
            float workTime = data.antigravityWorkTime * multiplicator + upgradeData.Time;
            
            isWorking = true;
            // Yielding a plain float value waits one frame, and each pass subtracts that frame's
            // deltaTime. At 60 fps, 8 seconds is about 480 passes, and each pass re-zeroes
            // velocity and re-forces the body to Kinematic.
            for (float i = workTime; i > 0; i -= Time.deltaTime)
            {
                rb.velocity = Vector2.zero;
                rb.bodyType = RigidbodyType2D.Kinematic;
                yield return Time.fixedDeltaTime;
            }

            // Returns to dynamic and waits one more frame before turning the trigger off.
            rb.bodyType = RigidbodyType2D.Dynamic;
            yield return Time.fixedDeltaTime;
            trigger.enabled = false;

            if (gravityHash != null && gravityHash.Count > 0)
            {
                // The keys are copied with ToList because SetupBack removes entries; removing
                // while enumerating the live Keys collection would throw.
                foreach (var key in gravityHash.Keys.ToList())
                {
                    SetupBack(key);
                }
            }
            effect.Stop();
            isWorking = false;
            // Deactivation runs OnDisable, which restores pickup state.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so SetupRigidbody2DInZone checks ContainsKey
        /// before calling this.
        /// </summary>
        private void HashGravityes(Rigidbody2D rb2D)
        {
            gravityHash.Add(rb2D, Pair(rb2D.gravityScale, rb2D.mass));
        }
        Pair<float, float> Pair(float gravityScale, float mass)
        {
            return new Pair<float, float>(gravityScale, mass);
        }
        /// <summary>
        /// The originals must be saved before gravityScale and mass are overwritten; otherwise
        /// SetupBack would restore the zone values.
        /// </summary>
        void SetupRigidbody2DInZone(Rigidbody2D rb2D, Collider2D other)
        {
            if (rb2D != null && other != null)
            {
                // A rigidbody with several colliders raises one enter per collider. This check
                // keeps its first saved values and applies the impulse only once.
                if (gravityHash.ContainsKey(rb2D))
                    return;

                ActivateCharacterOnEnter(other);
                HashGravityes(rb2D);
                rb2D.gravityScale = data.gravity;
                rb2D.mass = mass;
                rb2D.AddForce(Vector2.up * impulseForce, ForceMode2D.Impulse);
            }
        }

        /// <summary>
        /// Only body-layer colliders notify a character. A parented collider searches upward for
        /// Target, while a root object checks only itself. A Bot target notifies its bot, and any
        /// other type notifies its player.
        /// </summary>
        private void ActivateCharacterOnEnter(Collider2D other)
        {
            bool body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));

            if (body)
            {
                Target target = null;
                if (other.gameObject.transform.parent != null)
                {
                    target = other.gameObject.GetComponentInParent<Target>();
                }
                else
                {
                    target = other.gameObject.GetComponent<Target>();
                }
                
                if (target != null)
                {
                    if (target.type == TargetType.Bot)
                    {
                        target.bot.GravityPack();
                    }
                    else
                    {
                        target.player.GravityPack();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of ActivateCharacterOnEnter for the exit. It takes the rigidbody's object rather
        /// than the collider's.
        /// </summary>
        private void DeactivateCharacterOnExit(Rigidbody2D other)
        {
            bool body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));

            if (body)
            {
                Target target = null;
                if (other.gameObject.transform.parent != null)
                {
                    target = other.gameObject.GetComponentInParent<Target>();
                }
                else
                {
                    target = other.gameObject.GetComponent<Target>();
                }
                
                if (target != null)
                {
                    if (target.type == TargetType.Bot)
                    {
                        target.bot.GravityPackEnd();
                    }
                    else
                    {
                        target.player.GravityPackEnd();
                    }
                }
            }
        }
        
        /// <summary>
        /// Restores, removes the entry, then notifies the character. A rigidbody with no entry is
        /// left untouched.
        /// </summary>
        void SetupBack(Rigidbody2D rb2D)
        {
            if (rb2D != null && gravityHash != null && gravityHash.Count > 0 && gravityHash.ContainsKey(rb2D))
            {
                rb2D.gravityScale = gravityHash[rb2D].Gravity;
                rb2D.mass = gravityHash[rb2D].Mass;
                gravityHash.Remove(rb2D);
                
                DeactivateCharacterOnExit(rb2D);
            }
        }
    }

    /// <summary>
    /// Immutable holder for a saved gravity scale and mass, compared by value. For the hash, the
    /// first value's hash is multiplied by 37 and the second's is added: hashes 3 and 5 give 3*37+5
    /// = 116.
    /// </summary>
    sealed class Pair<TFirst, TSecond> : System.IEquatable<Pair<TFirst, TSecond>>
    {
        private readonly TFirst _gravity;
        private readonly TSecond _mass;

        internal Pair(TFirst gravity, TSecond mass)
        {
            _gravity = gravity;
            _mass = mass;
        }

        internal TFirst Gravity
        {
            get { return _gravity; }
        }
        
        internal TSecond Mass
        {
            get { return _mass; }
        }
        
        public bool Equals(Pair<TFirst, TSecond> other)
        {
            if (other == null) return false;
            return EqualityComparer<TFirst>.Default.Equals(Gravity, other.Gravity) &&
                   EqualityComparer<TSecond>.Default.Equals(Mass, other.Mass);
        }
        
        public override bool Equals(System.Object o)
        {
            return Equals(o as Pair<TFirst, TSecond>);
        }
        
        public override int GetHashCode()
        {
            return (EqualityComparer<TFirst>.Default.GetHashCode(_gravity) * 37) + EqualityComparer<TSecond>.Default.GetHashCode(_mass);
        }
    }
}
