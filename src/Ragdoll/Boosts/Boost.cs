/*
 * A pickup that, when a player or bot body enters its trigger, grants either a timed jetpack or a
 * hunting amoeba depending on its type, then deactivates itself. OnTriggerEnter2D first reports
 * the pickup as spawned when it touches walkable ground or an object on its own layer. It then
 * hands body contacts to EnterToTrigger, which finds the Player or Bot and runs both activation
 * methods; each method returns at once unless the type matches. The trigger collider is switched
 * off on the first body contact and back on in OnEnable.
 */
using UnityEngine;
using Ragdoll.HealthSystem;
using Ragdoll.Upgrades;
using System;
using ArtificialIntelligence.Events;

namespace Ragdoll.Boosts
{
    class Boost : MonoBehaviour
    {
        [SerializeField]
        private BoostType type;
        [SerializeField]
        private BoostData upgradableData;
        [SerializeField]
        private BoostsPropertyes propertyes;
        [SerializeField]
        private CircleCollider2D trigger;

        /// <summary>
        /// Holds the jet sprite that SetSprite creates and that is handed to BoostCounter; it is
        /// cleared in OnDisable.
        /// </summary>
        private RectTransform hashedRectTransform;
        /// <summary>
        /// Holds the amoeba only while it is being set up; it is reset to null right after
        /// StartHunting.
        /// </summary>
        private SuperAmeba hashedAmeba;

        private void OnValidate()
        {
            // Runs in the editor when values change, so the trigger reference is filled without
            // manual assignment.
            trigger = GetComponent<CircleCollider2D>();
        }

        private void Awake()
        {
            // Replaces the serialized data with whatever BoostDataHolder returns, so all later jet
            // and amoeba values come from that result.
            upgradableData = BoostDataHolder.InitializeData(upgradableData);
        }

        private void OnEnable()
        {
            trigger.enabled = true;
        }

        private void OnDisable()
        {
            hashedRectTransform = null;
            trigger.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // This is a bit test: OR-ing the other layer's bit leaves the walkable mask unchanged
            // only when that bit is already set. With mask 0b0100 and layer 2, 4|4 == 4 is true;
            // layer 3 gives 4|8 = 12, which is false.
            bool isWalkableSurface = GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer));
            bool isSameGroup = gameObject.layer == other.gameObject.layer;

            if (isWalkableSurface || isSameGroup)
            {
                EventManager.OnSpawnBoost(this);
            }

            // This is the same bit test against the body mask. Spawn reporting above and pickup
            // here are independent, so one contact can do both.
            if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
            {
                EnterToTrigger(other);
            }
        }

        private void EnterToTrigger(Collider2D other)
        {
            // The trigger is disabled first so that other body colliders touching at once do not
            // cause a second pickup. If neither a Player nor a Bot is found, the trigger stays off
            // until the object is enabled again.
            trigger.enabled = false;
            Person.Player p = null;

            // A collider under a parent is resolved upward; a root object is searched only on
            // itself.
            if (other.gameObject.transform.parent != null)
            {
                p = other.gameObject.GetComponentInParent<Person.Player>();
            }
            else
            {
                p = other.gameObject.GetComponent<Person.Player>();
            }

            if (p != null)
            {
                EventManager.OnRisedBoost(this, p.current);
                PlayerJetActivation(p);
                PlayerAmeobaActivation(p);

                // The pickup stat is counted when offline, or online only on the client that owns
                // the player's view.
                if (!Photon.Pun.PhotonNetwork.IsConnected || p.photonView.IsMine)
                {
                    PlayFabStats.instance?.IncrementLocalStat(StatName.takeBonus, 1, false);
                }

                gameObject.SetActive(false);
            }
            else
            {
                ArtificialIntelligence.Bot b = null;

                if (other.gameObject.transform.parent != null)
                {
                    b = other.gameObject.GetComponentInParent<ArtificialIntelligence.Bot>();
                }
                else
                {
                    b = other.gameObject.GetComponent<ArtificialIntelligence.Bot>();
                }

                if (b != null)
                {
                    EventManager.OnRisedBoost(this, b.current);
                    BotJetActivation(b);
                    BotAmeobaActivation(b);

                    this.gameObject.SetActive(false);
                }
            }
        }

        private void SetSprite(Rigidbody2D chest)
        {
            if (chest == null)
            {
                return;
            }
            // The sprite is spawned under the chest with the configured local offset and scale and
            // no rotation, so it follows the body. The reference is kept for CountBoost.
            hashedRectTransform = Instantiate(propertyes.JetSpritePrefab);
            hashedRectTransform.SetParent(chest.transform);
            hashedRectTransform.localPosition = propertyes.JetSpritePrefabLocalPosition;
            hashedRectTransform.localScale = propertyes.JetSpritePrefabScale;
            hashedRectTransform.localRotation = Quaternion.identity;
        }

        private void PlayerJetActivation(Person.Player p)
        {
            if (type != BoostType.JetPack)
            {
                return;
            }
            // BoostCounter is added on the first jet pickup and reused afterwards.
            if (p.boostCounter == null)
            {
                p.boostCounter = p.gameObject.AddComponent<BoostCounter>();
            }
            SetSprite(p.ChestRB());

            var wbm = new WitcherBonusMultiplicator();
            var hb = wbm.HeraltBonus(p);
            BonusUpgradeData data = UpgradesData.Instance.GetUpgradeData(BonusType.jetPack, true);

            // The duration is the base jet time scaled by the HeraltBonus multiplier, plus the
            // flat upgrade time: for example, 10 × 1.5 + 2 = 17. DjetPack is the start action and
            // DjetPackEnd is the end action, and the sprite object is passed along with them.
            p.boostCounter.CountBoost(() => { p.DjetPack(); }, upgradableData.jetWorkTime * hb + data.Time,
                 new Action(p.DjetPackEnd), hashedRectTransform.gameObject);
        }

        private void BotJetActivation(ArtificialIntelligence.Bot b)
        {
            if (type != BoostType.JetPack)
            {
                return;
            }
            if (b.boostCounter == null)
            {
                b.boostCounter = b.gameObject.AddComponent<BoostCounter>();
            }
            SetSprite(b.ChestRB());

            var wbm = new WitcherBonusMultiplicator();
            var hb = wbm.HeraltBonus(b);
            // false selects the bot's upgrade values; the player path passes true.
            BonusUpgradeData data = UpgradesData.Instance.GetUpgradeData(BonusType.jetPack, false);

            b.boostCounter.CountBoost(() => { b.DjetPack(); }, upgradableData.jetWorkTime * hb + data.Time,
               new Action(b.DjetPackEnd), hashedRectTransform.gameObject);
        }

        private void PlayerAmeobaActivation(Person.Player p)
        {
            if (type != BoostType.Ameba)
            {
                return;
            }

            // The amoeba is fetched at the origin, then moved to the boost's position, and it
            // receives the boost's data before StartHunting.
            GameObject amebaGameObject = ObjectPooler.instance.GetPooledObject(propertyes.amoeba.gameObject, Vector3.zero, default(Quaternion));
            hashedAmeba = amebaGameObject.GetComponent<SuperAmeba>();
            hashedAmeba.data = upgradableData;
            hashedAmeba.transform.position = transform.position;

            var wbm = new WitcherBonusMultiplicator();
            var hb = wbm.HeraltBonus(p);
            // Hunting is tied to the collector's current Target. Only the work time is scaled by
            // HeraltBonus; speed and hit points come straight from the data.
            hashedAmeba.StartHunting(p.current, upgradableData.amebaSpeed, upgradableData.amebaWorkTime * hb, upgradableData.amebaHp);
            hashedAmeba = null;
        }

        private void BotAmeobaActivation(ArtificialIntelligence.Bot b)
        {
            if (type != BoostType.Ameba)
            {
                return;
            }

            GameObject amebaGameObject = ObjectPooler.instance.GetPooledObject(propertyes.amoeba.gameObject, Vector3.zero, default(Quaternion));
            hashedAmeba = amebaGameObject.GetComponent<SuperAmeba>();
            hashedAmeba.data = upgradableData;
            hashedAmeba.transform.position = transform.position;

            var wbm = new WitcherBonusMultiplicator();
            var hb = wbm.HeraltBonus(b);
            hashedAmeba.StartHunting(b.current, upgradableData.amebaSpeed, upgradableData.amebaWorkTime * hb, upgradableData.amebaHp);
            hashedAmeba = null;
        }
    }
}
