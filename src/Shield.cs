/*
 * A shield pickup that, on the first body contact, gives the collector's Health a shield of its
 * type and attaches a matching visual effect. Offline, SetShield(GameObject) resolves the Health
 * and calls SetShield(Health) directly. Online, only the owner of that Health sends an RPC, so
 * every client runs SetShieldNetwork with the same steps. The isUp flag is cleared on enable and
 * on disable and keeps one activation from granting two shields. Both paths end by deactivating
 * the pickup.
 */
using UnityEngine;
using Ragdoll.Targets;
using Ragdoll.HealthSystem;
using Ragdoll.Upgrades;
using ArtificialIntelligence.Events;
using Photon.Pun;

public class Shield : MonoBehaviour
{
    public ShieldType type;
    [SerializeField]
    private Ragdoll.Boosts.BoostData boostData;
    private PhotonView photonView;

    /// <summary>
    /// True once a shield has been granted during the current activation.
    /// </summary>
    bool isUp;

    public Shield()
    {
        AndroidModel.AdInjectLog("xxz   Shield::.ctor");
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   Shield::OnEnable");
        isUp = false;
    }

    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   Shield::OnDisable");
        isUp = false;
    }

	// Use this for initialization
	void Start ()
    {
        AndroidModel.AdInjectLog("xxz   Shield::Start");
        // The view is fetched in Start, so RPCs sent through it depend on Start having already
        // run.
        photonView = GetComponent<PhotonView>();	
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   Shield::OnTriggerEnter2D");
        // This is the body bit test: with mask 0b0100, a collider on layer 2 gives 4|4 == 4 and
        // passes, while layer 3 gives 12 and fails.
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)) && !isUp)
        {
            SetShield(other.gameObject);
            // The flag is set after SetShield even online when this client sent no RPC, so this
            // client ignores any further contact.
            isUp = true;
        }

        // Spawn reporting runs only when offline.
        if(PhotonNetwork.IsConnected == false && GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
        {
            EventManager.OnSpawnShield(this);
        }
    }

    private void SetShield(GameObject other)
    {
        AndroidModel.AdInjectLog("xxz   Shield::SetShield");
        Health health = null;

        // A child collider is resolved upward to its Health; a root object is searched only on
        // itself.
        if(other.transform.parent != null)
        {
            health = other.GetComponentInParent<Health>();
        }
        else
        {
            health = other.GetComponent<Health>();
        }

        if (PhotonNetwork.IsConnected)
        {
            if(health.photonView.IsMine)
            {
                photonView.RPC("SetShieldNetwork", RpcTarget.All, health.photonView.ViewID);
            }
        }
        else
        {
            SetShield(health);
        }          
    }

    private void SetShield(Health health)
    {
        AndroidModel.AdInjectLog("xxz   Shield::SetShield");
        // OnRaisedShield is raised only in this offline path; SetShieldNetwork does not raise it.
        EventManager.OnRaisedShield(this, health.current);
        ShieldUpgradeData data;
        if (health.current.type == TargetType.Player)
        {
            data = UpgradesData.Instance.GetUpgradeData(type, true);
        }
        else
        {
            data = UpgradesData.Instance.GetUpgradeData(type, false);
        }

        // The effect prefab is the main effect whose type equals this shield's type, and it is
        // taken from the pool at the origin.
        GameObject shieldEffectGameObject = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.shieldEffects.GetMainEffect((a)=> { AndroidModel.AdInjectLog("xxz   Shield::'<SetShield>b__9_0'"); return a.type == type; }), Vector3.zero, default(Quaternion));

        // The effect object is passed to Health.SetShield before it is parented, placed at the
        // death effect's position and activated.
        health.SetShield(boostData, data, shieldEffectGameObject, type);
        shieldEffectGameObject.transform.SetParent(health.transform);
        shieldEffectGameObject.transform.position = health.deathEffect.transform.position;
        shieldEffectGameObject.transform.localRotation = Quaternion.identity;
        shieldEffectGameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    [PunRPC] 
    private void SetShieldNetwork(int id)
    {
        AndroidModel.AdInjectLog("xxz   Shield::SetShieldNetwork");
        Health health = PhotonView.Find(id).GetComponent<Health>();
        // Each receiving client chooses the upgrade set with IsLocal on the view ID.
        var bonus = UpgradesData.Instance.GetUpgradeData(type, GlobalController.instance.IsLocal(id));

        GameObject shieldEffectGameObject = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.shieldEffects.GetMainEffect((a) => { AndroidModel.AdInjectLog("xxz   Shield::'<SetShieldNetwork>b__10_0'"); return a.type == type; }), Vector3.zero, default(Quaternion));

        health.SetShield(boostData, bonus, shieldEffectGameObject, type);
        shieldEffectGameObject.transform.SetParent(health.transform);
        shieldEffectGameObject.transform.position = health.deathEffect.transform.position;
        shieldEffectGameObject.transform.localRotation = Quaternion.identity;
        shieldEffectGameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
