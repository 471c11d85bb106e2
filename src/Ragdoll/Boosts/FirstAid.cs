/*
 * A health pickup that heals the first qualifying body to touch it and then deactivates. Offline,
 * SetHealth applies the heal directly. Online, only the client that owns the touched Health sends
 * an RPC, and every client then applies the same heal in SetHealthNetwork. The taken flag, reset
 * in OnEnable, blocks a second pickup during one activation. The pickup is reported to
 * EventManager both when it touches walkable ground and when it is collected.
 */
using UnityEngine;
using Ragdoll.Targets;
using Ragdoll.HealthSystem;
using Ragdoll.Upgrades;
using ArtificialIntelligence.Events;
using Photon.Pun;

namespace Ragdoll.Boosts
{
    public class FirstAid : MonoBehaviour
    {
        public BonusType type;
        [SerializeField]
        internal BoostData bdata;
        private PhotonView photonView;
        private bool taken;
        /// <summary>
        /// When true, only an exact match with bodyLayer can collect the pickup, instead of any
        /// layer in bodyLayerMask.
        /// </summary>
        public bool dontTakeByBot = false;

        public FirstAid()
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::.ctor");
        }

        private void Awake()
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::Awake");
            photonView = GetComponent<PhotonView>();
        }

        private void OnEnable()
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::OnEnable");
            // Cleared each time the object is enabled, so the pickup can be collected again after
            // being re-enabled.
            taken = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::OnTriggerEnter2D");
            if (GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
            {
                EventManager.OnSpawnFirstAid(this);
            }

            // This is the bit test: mask.value equals mask | bit only when the layer's bit is
            // already set. With mask 0b0100, layer 2 passes and layer 3 does not.
            if (dontTakeByBot ? other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer : GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
            {
                Health health = other.GetComponentInParent<Health>();

                if (health != null && !taken)
                {
                    // The flag is set on every client that sees the contact, including clients
                    // that send no RPC, so later contacts on that client are ignored.
                    taken = true;
                    if (PhotonNetwork.IsConnected)
                    {
                        if(health.photonView.IsMine)
                        {
                            photonView.RPC("SetHealthNetwork", RpcTarget.All, health.photonView.ViewID);
                        }
                    }
                    else
                    {
                        SetHealth(health);
                    }
                    // Raised on each client that detects the contact, whether or not that client
                    // healed anything locally.
                    EventManager.OnRaisedFirstAid(this, health.current);
                }          
            }
        }

        private void SetHealth(Health health)
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::SetHealth");
            BonusUpgradeData data;
            if (health.current.type == TargetType.Player)
            {
                data = UpgradesData.Instance.GetUpgradeData(type, true);
            }
            else
            {
                data = UpgradesData.Instance.GetUpgradeData(type, false);
            }
            // The heal is the base firstAidHp plus the upgrade's HitPointAid, for example 25 + 10
            // = 35. The upgrade set depends on whether the collector's target type is Player.
            health.AddHealth(bdata.firstAidHp + data.HitPointAid);
            gameObject.SetActive(false);
        }

        [PunRPC]
        private void SetHealthNetwork(int id)
        {
            AndroidModel.AdInjectLog("xxz   FirstAid::SetHealthNetwork");
            // Each receiving client finds the collector by view ID. The upgrade set is picked with
            // GlobalController.IsLocal on that ID rather than by target type.
            Health health = PhotonView.Find(id).GetComponent<Health>();
            var data = UpgradesData.Instance.GetUpgradeData(type, GlobalController.instance.IsLocal(id));         
            health.AddHealth(bdata.firstAidHp + data.HitPointAid);
            gameObject.SetActive(false);
        }
    }
}
