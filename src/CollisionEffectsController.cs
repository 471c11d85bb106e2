/*
 * Turns a projectile's or trap's collisions into hit effects, sounds and damage. On each new
 * contact, a mirror shield first deflects the body and stops further handling. Otherwise, while
 * canDamage is set, ApplyDamage spawns a pooled effect and plays a sound for the kind of surface
 * hit, then damages any IDamageable found up the hierarchy. Damage is applied directly offline
 * and, when online, only by the master client through RPCs. The canDamage flag is shared by the
 * damage path, the start delay and the cooldown coroutines, and OnEnable resets it with the other
 * per-hit state.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Ragdoll;
using Ragdoll.Targets;
using UnityEngine;

public class CollisionEffectsController : MonoBehaviour
{
    public ImpactEffectsList effectsList;
    /// <summary>
    /// Seconds after a damaging hit before canDamage is set again; zero or less leaves damage off
    /// until the object is next enabled.
    /// </summary>
    public float damageCooldown;

    /// <summary>
    /// Seconds after enabling before damage is allowed; zero or less lets damage start at once.
    /// </summary>
    public float startDamageDelay;
    /// <summary>
    /// Unit credited with the hit; a damageable whose CurrentHealthUser is this unit is not damaged
    /// unless noTarget is set.
    /// </summary>
    internal Target shootedUnit;
    internal bool noTarget;
    internal Managers.HealthDamageManager hdm;
    internal bool canDamage;
    internal PhotonView photonView;
    internal GunAudioFiles audioData;
    internal TurretAudioFiles turretAudioData;
    internal TrapAudioFiles trapAudioData;
    /// <summary>
    /// Added to effectsList.damage on every hit and reset to zero on enable, so damage 10 with
    /// extraDamage 5 deals 15.
    /// </summary>
    internal float extraDamage;
    internal Rigidbody2D rb;
    internal LineDrawer ld;
    internal Collider2D col;
    internal Transform targetTransform;
    internal float lifeTimeMod;
    internal float crabSpeedMod;
    internal ExplosionCon explosionCon;
    /// <summary>
    /// Guards the delayed thorns sound so it starts at most once until the fixed step after it
    /// began.
    /// </summary>
    protected bool isPlaying;

    void Awake()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::Awake");
        // Components are cached once here, while OnEnable and OnDisable switch the collider on and
        // off each time the object is enabled or disabled.
        rb = GetComponent<Rigidbody2D>();
        ld = GetComponent<LineDrawer>();
        
        hdm = FindObjectOfType<Managers.HealthDamageManager>();
        photonView = PhotonView.Get(this);
        col = GetComponent<Collider2D>();
        // Only the audio set matching damagebleType is loaded, and only when playAudio is on; the
        // others stay null, and the play methods skip a null set.
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (effectsList.playAudio)
            {
                audioData = AudioManager.instance.audioFiles.GetAudioByEnum(effectsList.type);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Turret)
        {
            if (effectsList.playAudio)
            {
                turretAudioData = AudioManager.instance.audioFiles.GetTurretAudioByEnum(effectsList.type);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Traps)
        {
            if (effectsList.playAudio)
            {
                trapAudioData = AudioManager.instance?.audioFiles?.GetTrapAudioByEnum(effectsList.trapsType);
            }
        }
    }
    void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::OnEnable");
        // Clears every per-hit value so nothing from the previous use leaks into this one.
        shootedUnit = null;
        noTarget = false;
        col.enabled = true;
        extraDamage = 0;
        lifeTimeMod = 0;
        crabSpeedMod = 0;
        canDamage = true;
        // Called after the reset and before the start delay, so an override sees cleared state and
        // canDamage is still true.
        EnableVirtual();
        if (startDamageDelay > 0)
        {
            StartCoroutine(StartDamageDelay());
        }
    }

    public virtual void EnableVirtual()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::EnableVirtual");
    }

    void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::OnDisable");
        targetTransform = null;
        col.enabled = false;
        // Stops any running cooldown, start delay or thorns coroutine, whose ends would otherwise
        // never run.
        StopAllCoroutines();
        // a delayed thorns sound cut short here is over, so the next hit plays it again
        if (isPlaying)
            AudioManager.instance.isThornsPlaying = false;
        isPlaying = false;
    }

    internal void BodyEffectAudio(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::BodyEffectAudio");
        // The body effect is the only one that can be flipped against the contact normal.
        GetEffect(effectsList.bodyImpact, other, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, false);
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
            {
                AudioManager.instance.PlayOneShotEffectsMixer(audioData.bodyImpactAudio);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Turret)
        {
            if (turretAudioData != null)
            {
                AudioManager.instance?.PlayOneShotEffectsMixer(turretAudioData.bodyImpactAudio);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Traps)
        {
            // Traps only sound on a body hit and only for thorns, which go through the delayed
            // path rather than a direct one-shot.
            if (effectsList.trapsType == TrapsType.Thorns)
            {
                PlayWithDelayMethod();
            }
        }
    }

    public virtual void PlayWithDelayMethod()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::PlayWithDelayMethod");
        if (!isPlaying)
        {
            StartCoroutine(PlayWithDelay());
        }
    }

    IEnumerator PlayWithDelay()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::PlayWithDelay");
        // Both flags stay raised for one fixed step, so repeated body contacts in that step do not
        // play the clip again.
        isPlaying = true;
        AudioManager.instance.isThornsPlaying = true;
        if (trapAudioData != null)
        {
            AudioManager.instance?.PlayOneShotTrapEffectsMixer(trapAudioData.damageClip);
        }
        yield return new WaitForFixedUpdate();
        AudioManager.instance.isThornsPlaying = false;
        isPlaying = false;
    }

    void ObstacleEffectAudio(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::ObstacleEffectAudio");
        // A missing obstacle prefab falls back to the wall effect, and a missing obstacle clip
        // falls back to the wall clip below; traps play nothing here.
        if (effectsList.obstacleImpact != null)
        {
            GetEffect(effectsList.obstacleImpact, other, effectsList.obstacleImpactRotate, false, effectsList.makeObstacleChild, false);

        }
        else
        {
            GetEffect(effectsList.wallImpact, other, effectsList.wallImpactRotate, false, effectsList.makeWallChild, false);
        }
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
            {
                if (audioData.obstacleImpactAudio != null)
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(audioData.obstacleImpactAudio);
                }
                else
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(audioData.wallImpactAudio);
                }
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Turret)
        {
            if (turretAudioData != null)
            {
                if (turretAudioData.obstacleImpactAudio != null)
                {

                    AudioManager.instance?.PlayOneShotEffectsMixer(turretAudioData.obstacleImpactAudio);
                }
                else
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(turretAudioData.wallImpactAudio);

                }
            }
        }

    }

    void WallEffectAudio(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::WallEffectAudio");
        GetEffect(effectsList.wallImpact, other, effectsList.wallImpactRotate, false, effectsList.makeWallChild, false);
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
            {
                AudioManager.instance.PlayOneShotEffectsMixer(audioData.wallImpactAudio);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Turret)
        {
            if (turretAudioData != null)
            {
                AudioManager.instance?.PlayOneShotEffectsMixer(turretAudioData.wallImpactAudio);

            }
        }
    }

    internal void SelectAudioEffect(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::SelectAudioEffect");
        // The body layer check wins over tags, so a body-layer object tagged obstacle still gets
        // body effects.
        if (CheckBody(other.gameObject))
        {
            BodyEffectAudio(other);
        }
        else if (other.gameObject.CompareTag("obstacle") || other.gameObject.CompareTag("trampoline"))
        {
            ObstacleEffectAudio(other);
        }
        else
        {
            WallEffectAudio(other);
        }
    }
    // Physics Collisions
    void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::OnCollisionEnter2D");
        bool mirrorImpact = false;
        // A mirror-shield contact neither spawns effects nor deals damage.
        MirrorShieldImpact(other, out mirrorImpact);
        if (mirrorImpact)
        {
            return;
        }
        CollisionVirtual(other);
    }

    /// <summary>
    /// Overridable hook for the normal, non-mirror collision; the base version damages only while
    /// canDamage is set.
    /// </summary>
    public virtual void CollisionVirtual(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::CollisionVirtual");
        if (canDamage)
        {
            ApplyDamage(other);
        }
    }

    void MirrorShieldImpact(Collision2D other, out bool ifReturn)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::MirrorShieldImpact");
        ifReturn = false;
        // Both the shield layer and the mirrorShield tag must match.
        if (other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.shieldLayer
            && other.gameObject.CompareTag("mirrorShield"))
        {
            // otherRigidbody is this object's own body, and kinematic bodies keep their velocity.
            if (!other.otherRigidbody.isKinematic)
            {
                // Keeps the speed but sends it along the contact normal: a relative velocity of
                // (3, 4) with normal (0, 1) gives (0, 5).
                other.otherRigidbody.velocity = other.relativeVelocity.magnitude * other.GetContact(0).normal;
                other.otherRigidbody.angularVelocity = 0;
            }
            ifReturn = true;
        }
    }
    // Physics Collisions

    internal void ApplyDamage(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::ApplyDamage");
        // Effects and sound play for every hit, even one on an object that cannot take damage.
        SelectAudioEffect(other);
        var damageableObj = other.gameObject.GetComponentInParent<Ragdoll.HealthSystem.IDamageable>();
        if (damageableObj != null)
        {
            // Skips damaging the shooter's own unit, yet canDamage and the cooldown below are
            // still applied.
            if (shootedUnit != damageableObj.CurrentHealthUser() || noTarget)
            {
                damageableObj.SetDamageFrom(shootedUnit);
                // Damage is applied on this machine when offline, or when online and the target is
                // already dead; otherwise only the master client sends it.
                if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageableObj.Alive()))
                {
                    global::Ragdoll.Offers.OneMoreChance omc = new global::Ragdoll.Offers.OneMoreChance();
                    //Chance Of One More Kill
                    if (omc.GetOneMoreChanse(
                        shootedUnit,
                        damageableObj.CurrentHealthUser(),
                        effectsList.damage + extraDamage,
                        other,
                        effectsList.deathForce,
                        hdm,
                        damageableObj))
                    {
                        // When the extra chance is granted and the shooter is missing or still
                        // alive, the method returns before canDamage is cleared, so this object
                        // can damage again at once.
                        if (shootedUnit == null || (shootedUnit != null && shootedUnit.TargetHealth() > 0))
                            return;
                    }

                    // Damage statistics are recorded only for hits on the body layer, though
                    // damage itself is dealt either way.
                    if (CheckBody(other.gameObject))
                    {
                        if (hdm != null)
                        {
                            hdm.UpdateDamageAmount(
                            shootedUnit,
                            damageableObj.CurrentHealthUser(),
                            effectsList.damage + extraDamage
                         );
                        }
                    }


                    damageableObj.TakeDamage(
                        effectsList.damage + extraDamage,
                        other,
                        effectsList.deathForce
                    );

                }
                else if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView unityTarget = damageableObj.ThisPhotonView();
                    int boneIndex;
                    if (hdm != null)
                    {
                        // A missing shooter or a shooter without a PhotonView is sent as view id
                        // -2.
                        var pv = shootedUnit == null ? null : PhotonView.Get(shootedUnit.gameObject);
                        int pvId = pv == null ? (-2) : pv.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All,
                                                pvId,
                                                unityTarget.ViewID,
                                                effectsList.damage + extraDamage
                                             );
                    }

                    // boneIndex is the hit rigidbody's position in the target's body array; it is
                    // -1 when the array is empty, and Array.IndexOf also gives -1 when the body is
                    // not in it.
                    if (damageableObj.BodyRB().Length > 0)
                    {
                        boneIndex = System.Array.IndexOf(damageableObj.BodyRB(), other.rigidbody);
                    }
                    else
                    {
                        boneIndex = -1;
                    }

                    unityTarget.RPC("TakeDamageNetwork", RpcTarget.All,
                             effectsList.damage + extraDamage,
                             other.GetContact(0).point,
                             other.GetContact(0).normal,
                             effectsList.deathForce,
                             boneIndex
                             );
                }
            }
            // Any damageable hit switches damage off, and only a positive cooldown turns it back
            // on before the next enable.
            canDamage = false;
            if (damageCooldown > 0)
            {
                StartCoroutine(DamageCooldown());
            }
        }

    }

    /// <summary>
    /// Same rules as ApplyDamage, but for a hit known only by its rigidbody: no effects or sound
    /// are played, and null stands in for the collision and the contact point and normal.
    /// </summary>
    internal void ApplyDamageMirror(Rigidbody2D other)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::ApplyDamageMirror");
        var damageableObj = other.gameObject.GetComponentInParent<Ragdoll.HealthSystem.IDamageable>();
        if (damageableObj != null)
        {
            if (shootedUnit != damageableObj.CurrentHealthUser() || noTarget)
            {
                damageableObj.SetDamageFrom(shootedUnit);
                if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageableObj.Alive()))
                {
                    global::Ragdoll.Offers.OneMoreChance omc = new global::Ragdoll.Offers.OneMoreChance();
                    //Chance Of One More Kill
                    if (omc.GetOneMoreChanse(
                        shootedUnit,
                        damageableObj.CurrentHealthUser(),
                        effectsList.damage + extraDamage,
                        null,
                        effectsList.deathForce,
                        hdm,
                        damageableObj))
                    {
                        if (shootedUnit == null || (shootedUnit != null && shootedUnit.TargetHealth() > 0))
                            return;
                    }

                    if (CheckBody(other.gameObject))
                    {
                        if (hdm != null)
                        {
                            hdm.UpdateDamageAmount(
                            shootedUnit,
                            damageableObj.CurrentHealthUser(),
                            effectsList.damage + extraDamage
                         );
                        }
                    }


                    damageableObj.TakeDamage(
                        effectsList.damage + extraDamage,
                        null,
                        effectsList.deathForce
                    );

                }
                else if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView unityTarget = damageableObj.ThisPhotonView();
                    int boneIndex;
                    if (hdm != null)
                    {
                        var pv = shootedUnit == null ? null : PhotonView.Get(shootedUnit.gameObject);
                        int pvId = pv == null ? (-2) : pv.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All,
                                                pvId,
                                                unityTarget.ViewID,
                                                effectsList.damage + extraDamage
                                             );
                    }

                    if (damageableObj.BodyRB().Length > 0)
                    {
                        // The index is looked up for the given rigidbody itself rather than a
                        // collision's.
                        boneIndex = System.Array.IndexOf(damageableObj.BodyRB(), other);
                    }
                    else
                    {
                        boneIndex = -1;
                    }

                    unityTarget.RPC("TakeDamageNetwork", RpcTarget.All,
                             effectsList.damage + extraDamage,
                             null,
                             null,
                             effectsList.deathForce,
                             boneIndex
                             );
                }
            }
            canDamage = false;
            if (damageCooldown > 0)
            {
                StartCoroutine(DamageCooldown());
            }
        }
    }

    /// <summary>
    /// Takes an instance from the pool for the given prefab and places it before activating it, so
    /// its own enable logic sees the final position, rotation and parent; a null prefab does
    /// nothing.
    /// </summary>
    internal void GetEffect(GameObject go, Collision2D other, bool rotate, bool flip, bool makeChild, bool atPosition)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::GetEffect");
        if (go != null)
        {
            var effect = ObjectPooler.instance.GetPooledObject(go);
            if (!atPosition)
            {
                // With atPosition the effect sits at this object's position, otherwise at the
                // first contact point.
                effect.transform.position = other.GetContact(0).point;
            }
            else
            {
                effect.transform.position = transform.position;
            }

            // Rotation needs a contact, so it is skipped in atPosition mode.
            if (rotate && !atPosition)
            {
                var ro = effect.GetComponent<RotateTextureSheet>();
                if (!flip)
                {
                    effect.transform.forward = other.GetContact(0).normal;
                    if (ro != null)
                    {
                        ro.normal = other.GetContact(0).normal;
                    }

                }
                else
                {
                    // Flipping turns the effect to face against the normal, and a
                    // RotateTextureSheet on it gets the same flipped normal.
                    effect.transform.forward = -other.GetContact(0).normal;
                    if (ro != null)
                    {
                        ro.normal = -other.GetContact(0).normal;
                    }
                }
            }
            // Parenting to the hit object makes the effect follow it.
            if (makeChild && other != null)
            {
                effect.transform.parent = other.transform;
            }
            effect.SetActive(true);
        }
    }

    internal bool CheckBody(GameObject go)
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::CheckBody");
        // The mask is unchanged by OR-ing in the object's layer bit only when that bit is already
        // set: with mask 0b0100, layer 2 gives 0b0100, which is equal, so true; layer 3 gives
        // 0b1100, so false.
        return GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << go.layer));
    }

    /// <summary>
    /// While this waits, canDamage stays false; StopAllCoroutines in OnDisable ends it early, and
    /// OnEnable then restores canDamage.
    /// </summary>
    IEnumerator DamageCooldown()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::DamageCooldown");
        canDamage = false;
        yield return new WaitForSeconds(damageCooldown);
        canDamage = true;
    }

    /// <summary>
    /// Holds damage off for startDamageDelay seconds after each enable.
    /// </summary>
    IEnumerator StartDamageDelay()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::StartDamageDelay");
        canDamage = false;
        yield return new WaitForSeconds(startDamageDelay);
        canDamage = true;
    }

    public CollisionEffectsController()
    {
        AndroidModel.AdInjectLog("xxz   CollisionEffectsController::.ctor");
///<summary>
/// Can Collision Effects Applly Damage
/// </summary>
        canDamage = true;
    }
}
