/*
 * Handles melee hits from a limb below a fighter's GunPosition. When it touches another player's
 * body while its owner's joystick is pushed, it deals punch damage, throws the victim's chest
 * along the joystick direction, may knock the victim's gun loose and may poison them. Offline,
 * everything runs locally. Online, only the master client decides, and it broadcasts the result
 * through RPCs so every client applies the same hit. After each punch a cooldown flag blocks
 * further hits until Update has counted meleeCooldown seconds. Start must run first because it
 * caches the owner's GunPosition and Target.
 */
using System;
using Managers;
using Photon.Pun;
using Ragdoll;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;
using UnityEngine;

public class Knuckle : MonoBehaviour
{
    /// <summary>
    /// Only checked for null: when it is unassigned, Start adds a CircleCollider2D sized by
    /// knuckleRadius, so the object always has something to collide with.
    /// </summary>
    public Collider2D punchCollider;
    /// <summary>
    /// The owner's Target. It is the damage source passed on to the victim and is compared against
    /// the victim so that a fighter cannot punch itself.
    /// </summary>
    private Target shootedUnit;
    private GunPosition gp;
    private PhotonView photonView;
    public Animator anim;
    public GameObject buffEffect;
    /// <summary>
    /// Set by Punch or PunchNetwork and cleared by Update once time reaches meleeCooldown; while it
    /// is set, collisions are ignored entirely.
    /// </summary>
    private bool cooldown;
    private float time;
    private HealthDamageManager hdm;

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::Start");
        hdm = FindObjectOfType<HealthDamageManager>();
        // Depends on this object sitting exactly two levels below the GunPosition; both this
        // lookup and the Target lookup on the next line rely on that hierarchy.
        gp = transform.parent.parent.GetComponent<GunPosition>();
        shootedUnit = gp.GetComponent<Target>();
        photonView = GetComponent<PhotonView>();
        // Takes the parent's layer so the collision matrix treats this hitbox like the body it
        // belongs to.
        gameObject.layer = transform.parent.gameObject.layer;
        
        if (punchCollider == null)
        {
            gameObject.AddComponent<CircleCollider2D>().radius =
                GlobalController.instance.gameSettings.knuckleRadius;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::OnCollisionEnter2D");
        if (cooldown) return;
        // A touch only counts while the owner is steering; that same joystick vector later sets
        // the knockback direction.
        if (gp != null && gp.joystick != Vector2.zero)
        {
            GunPosition otherGp;
            // The hit qualifies when the touched object or its direct parent is tagged Player; the
            // GunPosition is then searched upward from the touched object.
            if (other.gameObject.CompareTag("Player") ||
                other.transform.parent != null && other.transform.parent.CompareTag("Player"))
            {
                otherGp = other.gameObject.GetComponentInParent<GunPosition>();
            }
            else
            {
                otherGp = null;
            }

            if (otherGp != null)
            {
                // Damage runs on every client that sees the collision; ApplyDamage itself limits
                // the networked part to the master client.
                ApplyDamage(other);

                if (!PhotonNetwork.IsConnected)
                {
                    Punch(otherGp);
                }
                else
                {
                    // Non-master clients do nothing further here and receive the knockback through
                    // PunchNetwork. The RPC also reaches the master itself, which is where its
                    // cooldown gets set.
                    if (PhotonNetwork.IsMasterClient)
                    {
                        photonView.RPC("PunchNetwork", RpcTarget.All, otherGp.photonView.ViewID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the victim's chest velocity rather than adding to it. For example, joystick (0.6,
    /// 0.8) with punchForce 20 gives (12, 16) whatever the chest was doing before.
    /// </summary>
    private void Punch(GunPosition otherGp)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::Punch");
        if (otherGp.type == CharacterType.Player)
        {
            var chest = otherGp.player.ChestRB();
            chest.velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
            otherGp.player.AfterPunch();
        }
        else
        {
            var chest = otherGp.bot.ChestRB();
            chest.velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
            otherGp.bot.AfterPunch();
        }

        EffectSound();
        DropGun(otherGp);
        SetBuff(otherGp);

        cooldown = true;
    }

    /// <summary>
    /// Runs on every client with the victim's view ID and uses this client's copy of the owner's
    /// joystick. It always goes through the victim's player reference.
    /// </summary>
    [PunRPC]
    private void PunchNetwork(int viewID)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::PunchNetwork");
        PhotonView otherPhotonView = PhotonView.Find(viewID);
        // If the victim's view no longer exists, nothing happens and the cooldown is not started.
        if (otherPhotonView == null) return;
        var otherGp = otherPhotonView.GetComponent<GunPosition>();
        var chest = otherGp.player.ChestRB();
        chest.velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
        otherGp.player.AfterPunch();
        EffectSound();
        DropGun(otherGp);
        SetBuff(otherGp);

        cooldown = true;
    }

    /// <summary>
    /// Finds the damageable up the hierarchy, records the attacker, then either applies damage
    /// locally or has the master broadcast it.
    /// </summary>
    internal void ApplyDamage(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::ApplyDamage");
        IDamageable otherTest = other.gameObject.GetComponentInParent<IDamageable>();

        if (otherTest != null && shootedUnit != otherTest.CurrentHealthUser())
        {
            otherTest.SetDamageFrom(shootedUnit);

            // Equivalent to offline, or online with a target that is already not alive; only those
            // cases take damage locally.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !otherTest.Alive()))
            {
                OneMoreChance offer = new OneMoreChance();
                if (offer.GetOneMoreChanse(shootedUnit, otherTest.CurrentHealthUser(),
                    GlobalController.instance.gameSettings.punchDamage, other,
                    GlobalController.instance.gameSettings.punchDeathForce, hdm, otherTest))
                {
                    // When the offer accepts, damage is skipped if the attacker is missing or
                    // still has health; otherwise it falls through to normal damage.
                    if (shootedUnit == null || shootedUnit != null && shootedUnit.TargetHealth() > 0f)
                    {
                        return;
                    }
                }

                // Damage statistics are counted only when the touched collider lies on a body
                // layer, but TakeDamage below runs either way.
                if (CheckBody(other.gameObject) && hdm != null)
                    hdm.UpdateDamageAmount(shootedUnit, otherTest.CurrentHealthUser(),
                        GlobalController.instance.gameSettings.punchDamage);

                otherTest.TakeDamage(GlobalController.instance.gameSettings.punchDamage, other,
                    GlobalController.instance.gameSettings.punchDeathForce);
            }
            else
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView otherPhotonView = otherTest.ThisPhotonView();
                    if (hdm != null)
                    {
                        PhotonView shootPhotonView = shootedUnit == null ? null : PhotonView.Get(shootedUnit.gameObject);
                        // -2 is sent in place of a view ID when the attacker has no PhotonView.
                        int shootViewID = shootPhotonView == null ? -2 : shootPhotonView.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, shootViewID, otherPhotonView.ViewID,
                            GlobalController.instance.gameSettings.punchDamage);
                    }

                    // Index of the hit rigidbody within the victim's body list. It is -1 when the
                    // list is empty or the rigidbody is not in it.
                    var bodyIndex = otherTest.BodyRB().Length > 0 ? Array.IndexOf(otherTest.BodyRB(), other.rigidbody) : -1;
                    otherPhotonView.RPC("TakeDamageNetwork", RpcTarget.All,
                        GlobalController.instance.gameSettings.punchDamage,
                        other.GetContact(0).point, other.GetContact(0).normal,
                        GlobalController.instance.gameSettings.punchDeathForce, bodyIndex);
                }
            }
        }
    }

    private void DropGun(GunPosition otherGp)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::DropGun");
        // Range(0, 101) on ints yields 0 to 100 inclusive. With dropChance 30, rolls 0 to 29 drop
        // the gun, so 30 of 101 outcomes. A value of 0 never drops and 101 or more always does.
        if (UnityEngine.Random.Range(0, 101) < GlobalController.instance.gameSettings.dropChance)
        {
            if (PhotonNetwork.IsConnected)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    var photonViewOther = PhotonView.Get(otherGp);
                    photonViewOther.RPC("DropGunOnPunch", RpcTarget.All, false);
                }
            }
            else
            {
                otherGp.DropGunOnPunch(false);
            }
        }
    }

    /// <summary>
    /// Reads the owner's special type from its player or bot. A PoisonIvy owner poisons the victim
    /// only if the victim has no poisonEffect yet, so poison never stacks.
    /// </summary>
    private void SetBuff(GunPosition otherGp)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::SetBuff");
        SpecialType type = SpecialType.none;
        if (gp.type == CharacterType.Player)
        {
            if (gp.player.specials != null)
            {
                type = gp.player.specials.specialType;
            }
        }
        else
        {
            if (gp.bot.specials != null)
            {
                type = gp.bot.specials.specialType;
            }
        }

        if (type == SpecialType.PoisonIvy)
        {
            if (otherGp.type == CharacterType.Player)
            {
                if (otherGp.player.poisonEffect == null)
                {
                    otherGp.player.SetPoison(buffEffect);
                }
            }
            else
            {
                if (otherGp.bot.poisonEffect == null)
                {
                    otherGp.bot.SetPoison(buffEffect);
                }
            }
        }
    }

    private void EffectSound()
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::EffectSound");
        AudioManager.instance.RandomPunch();
        
        if (GlobalController.instance.gameSettings.punchEffect != null)
        {
            // The pooled effect is requested at the origin, then moved to this hitbox's position
            // with no rotation before being activated.
            var effect = ObjectPooler.instance.GetPooledObject(
                GlobalController.instance.gameSettings.punchEffect, default(Vector3), default(Quaternion));
            effect.transform.position = transform.position;
            effect.transform.rotation = Quaternion.identity;
            effect.SetActive(true);
        }
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::Update");
        if (cooldown)
        {
            time += Time.deltaTime;
            // For example, with meleeCooldown 0.5 at 60 fps, the flag clears after about 30
            // frames. time returns to 0, discarding any overshoot.
            if (time >= GlobalController.instance.gameSettings.meleeCooldown)
            {
                cooldown = false;
                time = 0;
            }
        }
    }

    internal bool CheckBody(GameObject go)
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::CheckBody");
        // Bitmask membership test: a layer of 8 gives 1 << 8 = 256, and OR-ing it into the mask
        // leaves the mask unchanged only if that bit is already set.
        LayerMask bodyMask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        return bodyMask == (bodyMask | (1 << go.layer));
    }

    public Knuckle()
    {
        AndroidModel.AdInjectLog("xxz   Knuckle::.ctor");
    }
}
