/*
 * The body that the hero (Player) and the bot (Bot) share: a ragdoll whose chest is pushed to walk,
 * jump, fly a jetpack or swim in anti-gravity, whose legs step while it walks and whose chest is
 * kept upright. A punch knocks it limp for a moment, a teleport (DoodleJump) pulls it in and throws
 * it out elsewhere, a trampoline bounces it once per cooldown, and a lethal hit throws the hit body
 * and lets the ragdoll fall. Player steers it from its InputManager and Bot from the AI's path,
 * both through Move and Jump in FixedUpdate.
 *
 * Expects on the same object a Target, a GunPosition and a PhotonView; iBalance.chestRb, the legs
 * and the elbows are set on the prefab.
 */
using System.Collections;
using Managers;
using Person.Helpers;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.HealthSystem;
using UnityEngine;

namespace Person
{
    internal abstract class Fighter : Health, Itrampoline
    {
        #region Variables
        [Header("Body")]
        [SerializeField] internal Balance iBalance;
        [SerializeField] internal ArmsAnimation iAnimation;
        [SerializeField] internal LegsAnimation legs;

        /// <summary>
        /// Force on the chest while walking, until it runs at maxSpeed.
        /// </summary>
        [Header("Movement")]
        [SerializeField] internal float moveForce = 100f;
        [SerializeField] internal float maxSpeed = 8f;
        /// <summary>
        /// Impulse of a jump, given only while the ground is within groundDistance below the chest.
        /// </summary>
        [SerializeField] internal float jumpForce = 20f;
        [SerializeField] internal float groundDistance = 1.5f;
        /// <summary>
        /// Upward force on the chest at each physics step of a jetpack.
        /// </summary>
        [SerializeField] internal float jetForce = 150f;

        internal GunPosition gunPos;
        internal BoostCounter boostCounter;
        internal HealthDamageManager hm;
        /// <summary>
        /// Faces left; set by the last walk. GunPosition turns the hands this way when not aiming.
        /// </summary>
        internal bool flip;
        internal bool isTeleporting;

        private bool isJetPack;
        /// <summary>
        /// Bodies of this fighter inside anti-gravity zones (each enters and leaves on its own).
        /// </summary>
        private int gravityPacks;
        private bool punched;
        private float lastTrampolineTime = float.NegativeInfinity;
        #endregion

        #region MonoBehaviourCallbacks
        protected virtual void Awake()
        {
            // Health finds its Target and bodies in the editor (OnValidate); the same lookup at load.
            OnValidate();
            startHealth = health;
            photonView = PhotonView.Get(this);
            gunPos = GetComponent<GunPosition>();
            boostCounter = GetComponent<BoostCounter>();
            hm = FindObjectOfType<HealthDamageManager>();
            legs.InitializeLegs();
        }

        protected virtual void Start()
        {
            RegisterOnline();
        }

        protected virtual void FixedUpdate()
        {
            if (alive && !punched && !isTeleporting)
            {
                iBalance.KeepUpright();
            }
        }
        #endregion

        #region Movement
        /// <summary>
        /// Steering is off while dead, knocked by a punch or inside a teleport.
        /// </summary>
        protected bool CanSteer()
        {
            return alive && !punched && !isTeleporting;
        }

        /// <summary>
        /// Walks along direction.x (-1 left, 1 right, 0 stands): turns the body, pushes the chest up
        /// to maxSpeed and steps the legs on the ground. While flying (jetpack or anti-gravity)
        /// direction.y pushes up or down too.
        /// </summary>
        protected void Move(Vector2 direction)
        {
            Rigidbody2D chest = ChestRB();
            if (direction.x != 0f)
            {
                bool left = direction.x < 0f;
                if (left != flip)
                {
                    flip = left;
                    legs.FlipLegs(flip);
                }

                if (chest.velocity.x * direction.x < maxSpeed)
                {
                    chest.AddForce(Vector2.right * direction.x * moveForce);
                }

                if (IsGrounded())
                {
                    legs.MoveLegs();
                }
            }

            if ((isJetPack || gravityPacks > 0) && direction.y != 0f)
            {
                chest.AddForce(Vector2.up * direction.y * moveForce);
            }
        }

        protected void Jump()
        {
            if (!IsGrounded())
            {
                return;
            }

            Rigidbody2D chest = ChestRB();
            chest.velocity = new Vector2(chest.velocity.x, 0f);
            chest.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
        }

        /// <summary>
        /// Ground (the level's walkable layers) lies within groundDistance below the chest.
        /// </summary>
        internal bool IsGrounded()
        {
            return Physics2D.Raycast(ChestRB().position, Vector2.down, groundDistance,
                GlobalController.instance.gameSettings.layerMask.walkableLayer);
        }

        /// <summary>
        /// Sets the angle limits of the given joints (GunPosition: the elbows, facing right or left).
        /// </summary>
        internal void ChangeJointLimit(HingeJoint2D[] joints, float min, float max)
        {
            foreach (HingeJoint2D joint in joints)
            {
                JointAngleLimits2D limits = joint.limits;
                limits.min = min;
                limits.max = max;
                joint.limits = limits;
            }
        }
        #endregion

        #region Hits
        /// <summary>
        /// A punch has just thrown the chest: the body stays limp and unsteered for the level's
        /// charStopTimer seconds.
        /// </summary>
        internal void AfterPunch()
        {
            punched = true;
            CancelInvoke("StandUp");
            Invoke("StandUp", GlobalController.instance.gameSettings.charStopTimer);
        }

        private void StandUp()
        {
            punched = false;
        }

        public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            base.TakeDamage(damageTaken, col, deathForce);
            if (col != null && col.contactCount > 0)
            {
                CheckDeath(col.rigidbody, col.GetContact(0).normal, deathForce);
            }
            else
            {
                CheckDeath(null, Vector2.zero, deathForce);
            }
        }

        [PunRPC]
        public override void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce,
            int bodyRBid)
        {
            base.TakeDamageNetwork(damageTaken, hitPoint, normal, deathForce, bodyRBid);
            Rigidbody2D hitBody = bodyRBid >= 0 && bodyRBid < bodyRB.Length ? bodyRB[bodyRBid] : null;
            CheckDeath(hitBody, normal, deathForce);
        }

        /// <summary>
        /// The first hit that takes health to zero kills: the gun falls, steering stops and the hit
        /// body is thrown away from the hit (against the contact normal) with deathForce.
        /// </summary>
        private void CheckDeath(Rigidbody2D hitBody, Vector2 normal, float deathForce)
        {
            if (!alive || health > 0)
            {
                return;
            }

            alive = false;
            if (gunPos.gunRB != null)
            {
                gunPos.DropGun();
            }

            OnDeath();
            if (hitBody != null)
            {
                hitBody.AddForce(-normal * deathForce, ForceMode2D.Impulse);
            }
        }

        /// <summary>
        /// Stops whatever steers this fighter (its input or its AI).
        /// </summary>
        protected abstract void OnDeath();

        internal float HealthAmount()
        {
            return health;
        }
        #endregion

        #region Boosts
        /// <summary>
        /// One physics step of a jetpack: BoostCounter calls it at every step of the boost's time.
        /// </summary>
        internal void DjetPack()
        {
            isJetPack = true;
            if (alive)
            {
                ChestRB().AddForce(Vector2.up * jetForce);
            }
        }

        internal void DjetPackEnd()
        {
            isJetPack = false;
        }

        /// <summary>
        /// A body of this fighter entered an anti-gravity zone (AntiGrav lightens it itself).
        /// </summary>
        internal void GravityPack()
        {
            gravityPacks++;
        }

        internal void GravityPackEnd()
        {
            if (gravityPacks > 0)
            {
                gravityPacks--;
            }
        }
        #endregion

        #region Teleport
        /// <summary>
        /// A teleport (DoodleJump): pulls the body into the teleport box in suckSteps physics steps,
        /// puts it (with a held gun) at the destination and throws it out along direction with
        /// forceAmount.
        /// </summary>
        internal IEnumerator DoodleJump(BoxCollider2D teleportBox, Transform destination, float forceAmount,
            Vector2 direction, float suckSteps)
        {
            isTeleporting = true;
            Rigidbody2D chest = ChestRB();
            chest.velocity = Vector2.zero;
            chest.isKinematic = true;

            Vector2 start = chest.position;
            Vector2 center = teleportBox.bounds.center;
            for (float step = 1; step <= suckSteps; step++)
            {
                MoveBody(Vector2.Lerp(start, center, step / suckSteps) - chest.position);
                yield return new WaitForFixedUpdate();
            }

            MoveBody((Vector2)destination.position - chest.position);
            chest.isKinematic = false;
            chest.AddForce(direction * forceAmount);
            isTeleporting = false;
        }

        /// <summary>
        /// Shifts the whole body; the gun hangs on joints, not in the hierarchy, so it is moved too.
        /// </summary>
        private void MoveBody(Vector2 offset)
        {
            transform.position += (Vector3)offset;
            if (gunPos.gunRB != null)
            {
                gunPos.gunRB.position += offset;
            }
        }
        #endregion

        #region Itrampoline
        /// <summary>
        /// Every body that lands on a trampoline asks; one bounce per trampolineCooldown.
        /// </summary>
        public bool CanTramp()
        {
            return alive && Time.time >= lastTrampolineTime + GlobalController.instance.gameSettings.trampolineCooldown;
        }

        public void SetTrampoline()
        {
            lastTrampolineTime = Time.time;
        }

        public Rigidbody2D ChestRB()
        {
            return iBalance.chestRb;
        }
        #endregion

        #region Network
        /// <summary>
        /// HealthDamageManager lists the fighters itself only offline; online each one adds itself
        /// when it is spawned: the local one to the left health bar, the other to the first right one.
        /// </summary>
        private void RegisterOnline()
        {
            if (!PhotonNetwork.IsConnected || hm == null || current == null || hm.healthDict.ContainsKey(current))
            {
                return;
            }

            HealthStruct healthStruct = new HealthStruct();
            healthStruct.healthUI = photonView.IsMine ? hm.leftHealth : hm.rightHealths[0];
            healthStruct.heathClass = this;
            healthStruct.healthUI.healthIcon.enabled = true;
            healthStruct.healthUI.fillImage.enabled = true;
            healthStruct.healthUI.healthIcon.sprite = UIImage;
            hm.healthDict.Add(current, healthStruct);
            hm.FillDamageDict(current);
        }
        #endregion
    }
}
