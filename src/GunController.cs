/*
 * Runs a pickup-and-fire gun that lies in the world, is grabbed when a body touches it, and then
 * shoots bullets, flashes and shells from its shoot point. A trigger contact resolves the grabbing
 * GunPosition, either directly offline or through the CollisionControlNetwork RPC under Photon,
 * and stores it in gp, which the fire loop, bullet setup and flash code all read afterwards.
 * FixedUpdate accumulates time and a wind-up delay, then fires in one of two ways: one-shot, or a
 * burst coroutine followed by a cooldown. Bullets are seeded so every client draws the same
 * spread. An unclaimed gun fades out and disables itself after a timer, and ResetState returns it
 * to that loose, untaken state.
 */
using ArtificialIntelligence.Events;
using Cinemachine;
using Photon.Pun;
using Ragdoll.Upgrades;
using System;
using System.Collections;
using UnityEngine;

public class GunController : MonoBehaviour
{
    /// <summary>
    /// When true, ResetState starts the DisableGun coroutine, so a gun that is left lying around
    /// fades out and stops being takeable.
    /// </summary>
    public bool disableAfterSpawn = true;
    public GunObject asset;

    public Transform shootPoint, shellPosition;
    public ParticleSystem notTakenEffect;
    /// <summary>
    /// The GunPosition currently holding this gun, or null while the gun is loose. Most firing and
    /// bullet code assumes it is set.
    /// </summary>
    internal GunPosition gp;

    /// <summary>
    /// Seconds since the last shot. Firing requires it to reach asset.fireRate plus the upgrade
    /// Rate.
    /// </summary>
    float time;

    public ParticleSystem flash;
    public bool rotateFlash, isFlashChild = true;

    ParticleSystem.MainModule flashMain;
    /// <summary>
    /// Initial flash rotation in degrees, read once in Awake from the particle system's constant
    /// start rotation. Flash adds the gun angle to it.
    /// </summary>
    float flashStartRot;
    public ParticleSystem flashParticleToRotate;

    /// <summary>
    /// Chooses the formula Flash uses to turn the muzzle particle to match the gun's angle and
    /// facing.
    /// </summary>
    public enum rotType { type1, type2, type3 };
    public rotType rotationType;

    /// <summary>
    /// Cleared for the whole of a burst-and-cooldown cycle so FixedUpdate cannot start another one.
    /// </summary>
    internal bool canShoot = true;
    Collider2D col;
    internal Rigidbody2D rb;
    SpriteRenderer rend;
    SpriteRenderer[] renderers;
    AudioClip shootAudio;
    [HideInInspector]
    public PhotonView pView;
    /// <summary>
    /// Handle of the running DisableGun coroutine, kept so StopDisableGun can cancel it.
    /// </summary>
    Coroutine disableGun;
    DisableGunEffect disableGunEffect;
    AimController aim;
    AudioSource source;
    /// <summary>
    /// Blocks pickup after a punch drop or a timed disable, until NewTakeCooldown sets it back.
    /// </summary>
    bool canBeTaken = true;
    /// <summary>
    /// Per-weapon upgrade values. OnEnable clears this and it is only filled by SetUpgrades when
    /// the gun is picked up.
    /// </summary>
    WeaponUpgradeData upgrades;
    CinemachineImpulseSource impulse;

    public GunController()
    {
        AndroidModel.AdInjectLog("xxz   GunController::.ctor");
    }

    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   GunController::Awake");

        // The looping audio source starts muted. AudioControl raises its volume while the trigger
        // is held.
        source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.volume = 0;
        }
        rend = GetComponent<SpriteRenderer>();
        renderers = GetComponentsInChildren<SpriteRenderer>();
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        pView = GetComponent<PhotonView>();
        impulse = GetComponent<CinemachineImpulseSource>();

        // Attaches a helper to the loose-gun particle effect and links it back to this gun object.
        disableGunEffect = notTakenEffect.gameObject.AddComponent<DisableGunEffect>();
        disableGunEffect.gun = gameObject;

        // Adds the aim helper at runtime, so the prefab does not need one. SetAim switches it on
        // and off.
        aim = gameObject.AddComponent<AimController>();
        aim.gun = this;

        // The flash start angle comes from flashParticleToRotate if one is assigned, and from
        // flash otherwise. Flash later writes back into this same flashMain.
        if (flashParticleToRotate != null)
        {
            flashMain = flashParticleToRotate.main;
            flashStartRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }
        else if (flash != null)
        {
            flashMain = flash.main;
            flashStartRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }

        // Looks up this weapon type's audio entry, and the shot clip is cached only when an entry
        // exists.
        if (AudioManager.instance.audioFiles.GetAudioByEnum(asset.weaponType) != null)
        {
            shootAudio = AudioManager.instance.audioFiles.GetAudioByEnum(asset.weaponType).shootAudio;
        }
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   GunController::OnEnable");

        // Drops upgrades from any previous holder, because pooled guns are re-enabled for reuse.
        upgrades = null;

        ResetState();

        col.enabled = true;
        canBeTaken = true;
    }

    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   GunController::OnDisable");

        StopDisableGun();
        SetAim(false);
    }

    /// <summary>
    /// Puts the gun back into its loose state: dynamic physics, unparented, scale one, gravity 3,
    /// no holder, aim off, and the loose-gun effect playing at normal speed. It also restarts the
    /// despawn timer.
    /// </summary>
    void ResetState()
    {
        AndroidModel.AdInjectLog("xxz   GunController::ResetState");

        canShoot = true;
        rb.isKinematic = false;
        disableGunEffect.onCallback = false;
        rend.enabled = true;
        gp = null;
        SetAim(false);
        if (notTakenEffect != null)
        {
            ParticleSystem.MainModule main = notTakenEffect.main;
            main.simulationSpeed = 1f;
            // With a Callback stop action, the particle system notifies its scripts when it
            // finishes.
            main.stopAction = ParticleSystemStopAction.Callback;
            notTakenEffect.Play();
        }

        // Cancels any earlier timer and restores the sprite colours before a new timer may start.
        StopDisableGun();
        if (disableAfterSpawn)
        {
            disableGun = StartCoroutine(DisableGun());
        }

        transform.localScale = Vector3.one;
        transform.parent = null;
        rb.gravityScale = 3;
        if (source != null)
        {
            source.volume = 0;
            source.Stop();
        }

        enabled = true;
        // Sets the shot timer to fireRate, so with an upgrade Rate of zero or less the first shot
        // is ready as soon as the gun is held.
        time = asset.fireRate;
    }

    /// <summary>
    /// Starts out holding a logging lambda, so gunTaken() can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    Action gunTaken = () => AndroidModel.AdInjectLog("xxz   '<>c'::'<.ctor>b__63_0'");
    public event Action GunTaken
    {
        add
        {
            AndroidModel.AdInjectLog("xxz   GunController::add_GunTaken");
            gunTaken += value;
        }
        remove
        {
            AndroidModel.AdInjectLog("xxz   GunController::remove_GunTaken");
            gunTaken -= value;
        }
    }

    /// <summary>
    /// Handles every trigger contact. Ground or same-layer contacts raise OnSpawnGun, and contacts
    /// with a body layer start a pickup if the gun is loose and takeable.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   GunController::OnTriggerEnter2D");

        // A gun whose renderer is hidden ignores contacts.
        if (rend != null && !rend.enabled) return;
        // This checks a bit in the mask: OR-ing in the layer's bit leaves the mask unchanged only
        // if that bit is already set. For example, a mask of 0b1000 with layer 3 gives 0b1000,
        // which is a match.
        bool isWalkableSurface = GlobalController.instance.gameSettings.layerMask.walkableLayer == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer));
        bool isSameGroup = gameObject.layer == other.gameObject.layer;
        if (isWalkableSurface || isSameGroup) EventManager.OnSpawnGun(this);
        //Hit a body
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)) && gp == null && canBeTaken)
        {
            EventManager.OnRaisedGun(this);
            SetAim(true);
            DisableNotTakenEffect();

            // Online, only the client that owns the touching player sends the pickup RPC, so one
            // contact does not produce several claims. The player's view is taken from the
            // collider or from its parent.
            if (PhotonNetwork.IsConnected)
            {
                PhotonView pView = null;
                if (other.CompareTag("Player"))
                {
                    pView = other.GetComponent<PhotonView>();
                }
                else if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
                {
                    pView = other.transform.parent.GetComponent<PhotonView>();
                }

                if (pView != null && pView.Owner == PhotonNetwork.LocalPlayer)
                {
                    // Sent to all clients with the player's view ID, so that every copy of the gun
                    // resolves the same holder.
                    this.pView.RPC("CollisionControlNetwork", RpcTarget.All, pView.ViewID);
                }
            }
            else
            {
                CollisionControl(other);
            }
        }
    }

    [PunRPC]
    void CollisionControlNetwork(int id)
    {
        AndroidModel.AdInjectLog("xxz   GunController::CollisionControlNetwork");

        PhotonView photonView = PhotonView.Find(id);
        gp = photonView.GetComponent<GunPosition>();
        if (IsHarleyHammer(gp))
            return;

        if (gp != null && gp.enabled)
        {
            gunTaken();
            StopDisableGun();
            canBeTaken = false;
            col.enabled = false;
            // Online, the holder's actor number is passed on to decide which upgrade set applies.
            SetUpgrades(photonView.Owner.ActorNumber);
            if (photonView.IsMine)
            {
                photonView.RPC("GetGun", RpcTarget.All, pView.ViewID);
            }
        }
        else
        {
            gp = null;
        }
    }

    /// <summary>
    /// Offline pickup. It finds the GunPosition above a player-tagged collider, marks the gun as
    /// taken, attaches it with GetGun, and reports the new holder, using the bot's or the player's
    /// current target.
    /// </summary>
    void CollisionControl(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   GunController::CollisionControl");

        if (other.CompareTag("Player") || (other.transform.parent != null && other.transform.parent.CompareTag("Player")))
        {
            // A body that is not tagged Player, directly or through its parent, leaves gp as it
            // was. With gp null this falls through to the else branch and no pickup happens.
            gp = other.GetComponentInParent<GunPosition>();
        }

        if (IsHarleyHammer(gp))
            return;

        if (gp != null && gp.enabled)
        {
            gunTaken();
            StopDisableGun();
            canBeTaken = false;
            col.enabled = false;
            if (gp.type != CharacterType.Player)
            {
                // Offline, non-player holders use id 1 and the player uses id 0 for the upgrade
                // lookup.
                SetUpgrades(1);
            }
            else
            {
                SetUpgrades(0);
            }
            gp.GetGun(rb);
            if (gp.type == CharacterType.Bot)
            {
                EventManager.OnTargetGetGun(this, gp.bot.current);
            }
            else
            {
                EventManager.OnTargetGetGun(this, gp.player.current);
            }
        }
        else
        {
            gp = null;
        }
    }

    /// <summary>
    /// Returns true, and clears gp, when the holder has the HarleyQueen special type and its hammer
    /// object is active. In that case both pickup paths stop before taking the gun.
    /// </summary>
    bool IsHarleyHammer(GunPosition gunpos)
    {
        AndroidModel.AdInjectLog("xxz   GunController::IsHarleyHammer");

        //Harley cannot take a gun if her hammer is out there
        if (gunpos != null && gunpos.specialType == SpecialType.HarleyQueen && gunpos.harleyHammer != null && gunpos.harleyHammer.gameObject.activeInHierarchy)
        {
            gp = null;
            return true;
        }
        return false;
    }

    void SetUpgrades(int id)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetUpgrades");

        // Whether id counts as local, as judged by GlobalController, selects which upgrade data is
        // returned for this weapon type.
        upgrades = UpgradesData.Instance.GetUpgradeData(asset.weaponType, GlobalController.instance.IsLocal(id));
    }


    /// <summary>
    /// Fire loop for a held gun. Players fire from joystick input or mouse input; a bot fires
    /// whenever its joystick is non-zero. Each shot waits for the rate timer and then the wind-up
    /// delay. Releasing the joystick fades the sound and resets the wind-up.
    /// </summary>
    private void FixedUpdate()
    {
        AndroidModel.AdInjectLog("xxz   GunController::FixedUpdate");

        if (gp != null)
        {
            // The aim line follows the renderer, so a hidden gun neither aims nor fires.
            SetAim(rend.enabled);
            if (!rend.enabled) return;
            // Online, only the owner of the holder's view runs the timers and sends Fire, which
            // prevents duplicate shots.
            if (PhotonNetwork.IsConnected && !gp.photonView.IsMine) return;
            time += Time.fixedDeltaTime;
            if (gp.type != CharacterType.Bot && gp.player.alive && time >= asset.fireRate + upgrades.Rate)
            {
                // Touch controls fire on any non-zero joystick. Mouse controls need the fire
                // button and a holder whose current target is the Player type.
                if ((PlayerGlobalSettings.Instance.ControlsType != (int)ControlsType.Mouse && gp.joystick != Vector2.zero)
                || (PlayerGlobalSettings.Instance.ControlsType == (int)ControlsType.Mouse && gp.inputManager.FirePressed() && gp.player.current.type == Ragdoll.Targets.TargetType.Player))
                {
                    // gp.gunRB == rb makes sure the holder is currently holding this gun and not
                    // another one.
                    if (canShoot && gp.gunRB == rb && gp.enabled)
                    {
                        shootDelay += Time.fixedDeltaTime;
                        AudioControl(true);

                        // Wind-up: the sound starts at once, but the bullet waits until shootDelay
                        // passes shootDelayTime. For example, with a delay of 0.1 s and a 0.02 s
                        // step, the first shot comes on the sixth step. shootDelay is not reset
                        // after a shot, so later shots only wait for the rate timer.
                        if (shootDelay <= asset.shootDelayTime) return;

                        // One seed per shot is sent with the RPC, so that every client reproduces
                        // the same spread.
                        int seed = UnityEngine.Random.Range(0, 1000);
                        if (PhotonNetwork.IsConnected)
                        {
                            pView.RPC("Fire", RpcTarget.All, gp.joystick, seed);
                        }
                        else
                        {
                            Fire(gp.joystick, seed);
                        }
                        time = 0;
                    }
                }
            }

            if (gp.type == CharacterType.Bot && time >= asset.fireRate + upgrades?.Rate)
            {
                if (gp.joystick != Vector2.zero && canShoot && gp.gunRB != null && gp.gunRB == rb && gp.enabled)
                {
                    shootDelay += Time.fixedDeltaTime;
                    AudioControl(true);

                    if (shootDelay <= asset.shootDelayTime) return;

                    int seed = UnityEngine.Random.Range(0, 1000);
                    // Bots fire locally with no RPC.
                    Fire(gp.joystick, seed);
                    time = 0;
                }
            }
            // Releasing the joystick resets the wind-up, so the next press has to wind up again.
            if (gp.joystick == Vector2.zero)
            {
                AudioControl(false);
                shootDelay = 0;
            }
        }
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   GunController::Update");

        // A gun that falls below y = -30 is deactivated and reported through OnRaisedGun.
        if (transform.position.y < -30f)
        {
            gameObject.SetActive(false);
            EventManager.OnRaisedGun(this);
        }
    }

    float shootDelay;
    /// <summary>
    /// Drives the looping sound. While firing, it ramps the volume up over shootDelayTime and stops
    /// the loop just after the wind-up ends. When released, it plays at lower pitch while the
    /// volume falls by 1 per second.
    /// </summary>
    void AudioControl(bool enable)
    {
        AndroidModel.AdInjectLog("xxz   GunController::AudioControl");

        if (source == null) return;
        // With sound turned off in the settings, the source is only kept muted.
        if (!PlayerGlobalSettings.Instance.Sound)
        {
            if (source.volume != 0)
            {
                source.volume = 0;
            }
            return;
        }
        if (enable)
        {
            // The 0.03 s margin lets the loop play slightly past the wind-up before it is cut.
            if (shootDelay > asset.shootDelayTime + 0.03f)
            {
                if (source.isPlaying)
                {
                    source.Stop();
                }
                return;
            }
            source.pitch = 1;
            if (!source.isPlaying)
            {
                source.Play();
            }
            // For example, with shootDelayTime 0.5 and a fixed step of 0.02, the volume rises by
            // 0.04 each step and reaches full after 25 steps, which is 0.5 s.
            source.volume += 1f / asset.shootDelayTime * Time.fixedDeltaTime;
        }
        else
        {
            if (source.volume > 0 && !source.isPlaying) source.Play();
            source.pitch = 0.7f;
            source.volume -= Time.fixedDeltaTime;
            if (source.volume <= 0 && source.isPlaying) source.Stop();
        }
    }


    [PunRPC]
    void Fire(Vector2 joystick, int seed)
    {
        AndroidModel.AdInjectLog("xxz   GunController::Fire");

        if (asset.shootType == GunObject.type.oneShot)
        {
            Shell();
            Flash();
            Bullet(joystick, seed);
        }
        else if (asset.shootType == GunObject.type.hasCooldown)
        {
            StartCoroutine(BurstFireCooldown());
        }
    }

    /// <summary>
    /// Plays the muzzle flash. A child flash is rotated through flashMain and restarted; a detached
    /// flash is taken from the pool and placed at the shoot point.
    /// </summary>
    void Flash()
    {
        AndroidModel.AdInjectLog("xxz   GunController::Flash");

        if (gp == null)
        {
            return;
        }
        if (gp.gunRB == null)
        {
            return;
        }
        if (flash != null)
        {
            if (isFlashChild)
            {
                if (rotateFlash)
                {
                    if (rotationType == rotType.type2)
                    {
                        // A local x scale of -1 means the gun is mirrored, so the angle is
                        // reflected through 180. For example, with flashStartRot 10 and a gun
                        // angle of 30, the result is 180 - 10 + 30 = 200 degrees, then converted
                        // to radians.
                        if (gp.gunRB.transform.localScale.x == -1)
                        {
                            flashMain.startRotation = (180 - flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        }
                        else
                        {
                            flashMain.startRotation = (flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        }
                    }
                    else if (rotationType == rotType.type1)
                    {
                        if (gp.gunRB.transform.localScale.x == -1)
                        {
                            flashMain.startRotation = (180 - gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        }
                        else
                        {
                            flashMain.startRotation = -gp.gunRB.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                        }
                    }
                    else if (rotationType == rotType.type3)
                    {
                        if (gp.gunRB.transform.localScale.x == -1)
                        {
                            flashMain.startRotation = (180 - flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        }
                        else
                        {
                            flashMain.startRotation = -gp.gunRB.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                        }
                    }
                }

                // Stops and clears a flash that is still playing, so it restarts from the
                // beginning.
                if (flash.isPlaying)
                {
                    flash.Stop();
                    flash.Clear();
                }
                flash.Play();
            }
            else
            {
                GameObject flashObj = ObjectPooler.instance.GetPooledObject(flash.gameObject, new Vector3(), new Quaternion());
                if (rotateFlash)
                {
                    flashObj.transform.right = gp.gunRB.transform.right;
                }
                flashObj.transform.position = shootPoint.position;
                flashObj.SetActive(true);
            }
        }
    }

    [PunRPC]
    void Bullet(Vector2 joystick, int seed)
    {
        AndroidModel.AdInjectLog("xxz   GunController::Bullet");

        AudioManager.instance.PlayOneShotShootMixer(shootAudio);
        if (impulse != null)
        {
            // Online, the shake is for the client that owns the holder. Offline, it requires a
            // player component on the holder.
            if (PhotonNetwork.IsConnected && gp.photonView.IsMine || !PhotonNetwork.IsConnected && gp.player != null)
            {
                impulse.GenerateImpulse();
                if (PlayerGlobalSettings.Instance.Vibro)
                {
                    AndroidVibration.Vibrate(30);
                }
            }
        }

        //Seed network bullets
        UnityEngine.Random.InitState(seed);

        for (int i = 0; i < asset.burstAmount + Mathf.CeilToInt(upgrades.ExtraBurst); i++)
        {
            Quaternion rotation = Quaternion.FromToRotation(Vector3.right, joystick.normalized);

            (CollisionEffectsController bullet, bool isFromNetwork) = ObjectPooler.instance.GetPooledBullet(asset.bullet, shootPoint.position, rotation);
            // If the pool returns no bullet, the remaining bullets of this shot are skipped.
            if (bullet == null) return;

            // A networked bullet from the pool is configured on every client through
            // SetBulletPropsNet. A local one is configured here directly.
            if (isFromNetwork)
            {
                pView.RPC("SetBulletPropsNet", RpcTarget.All, bullet.GetComponent<PhotonView>().ViewID, joystick);
            }
            else
            {
                SetBulletProps(bullet, joystick);
            }
        }
    }

    [PunRPC]
    void SetBulletPropsNet(int id, Vector2 joystick)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetBulletPropsNet");

        SetBulletProps(PhotonView.Find(id).GetComponent<CollisionEffectsController>(), joystick);
    }

    /// <summary>
    /// Places and aims the bullet, copies the holder and upgrade modifiers onto it, sets its layer
    /// and shield collision, adds random spread, and then moves it by velocity or by a drawn line.
    /// </summary>
    void SetBulletProps(CollisionEffectsController bullet, Vector2 joystick)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetBulletProps");

        bullet.transform.position = shootPoint.position;
        bullet.transform.rotation = Quaternion.FromToRotation(Vector3.right, joystick.normalized);
        bullet.gameObject.SetActive(true);
        bullet.shootedUnit = gp.user;
        bullet.extraDamage = upgrades.Damage;
        bullet.targetTransform = gp.otherTarget;
        bullet.lifeTimeMod = upgrades.BulletLifeTime;
        bullet.crabSpeedMod = upgrades.CrabSpeed;

        SetBulletLayer(bullet);
        SetIgnoreCollision(bullet.col);

        // The spread range widens by half the upgrade Spread on each side. For example,
        // halfSpreadAngle 5 with Spread 4 gives a range of -7 to 7 degrees. This draw uses the
        // seeded random state from Bullet.
        float randomRotationDegree = UnityEngine.Random.Range(-asset.halfSpreadAngle - upgrades.Spread / 2, asset.halfSpreadAngle + upgrades.Spread / 2);
        bullet.transform.Rotate(0, 0, randomRotationDegree);

        if (asset.bulletType == GunObject.btype.basic)
        {
            bullet.rb.velocity = bullet.transform.right * (asset.bulletSpeed + upgrades.Distance);
        }
        else if (asset.bulletType == GunObject.btype.line)
        {
            bullet.ld.lineForce = asset.lineForce;
            bullet.ld.DrawLine((LayerMask)bullet.gameObject.layer);
        }
    }

    /// <summary>
    /// Maps the holder's body layer to the matching bullet layer, so that bullets belong to the
    /// shooter's side. Explosives flagged explodeAllBodies keep their existing layer.
    /// </summary>
    void SetBulletLayer(CollisionEffectsController bullet)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetBulletLayer");

        if ((bullet.explosionCon != null && !bullet.explosionCon.explodeAllBodies) || bullet.explosionCon == null)
        {
            if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            }
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
            {
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
            }
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
            {
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
            }
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
            {
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
        }
    }

    /// <summary>
    /// Stops the bullet from hitting the holder's own shield. If both a wwShield and a
    /// witcherShield exist, only the witcherShield is ignored, because it is checked second and
    /// overwrites the first.
    /// </summary>
    void SetIgnoreCollision(Collider2D bulletCol)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetIgnoreCollision");

        Collider2D bodyShieldCollider = null;
        if (gp.type == CharacterType.Player)
        {
            if (gp.player.specials != null && gp.player.specials.wwShield != null)
            {
                bodyShieldCollider = gp.player.specials.wwShield.col;
            }
        }
        else
        {
            if (gp.bot.specials != null && gp.bot.specials.wwShield != null)
            {
                bodyShieldCollider = gp.bot.specials.wwShield.col;
            }
        }

        if (gp.type == CharacterType.Player)
        {
            if (gp.player.specials != null && gp.player.specials.witcherShield != null)
            {
                bodyShieldCollider = gp.player.specials.witcherShield.col;
            }
        }
        else
        {
            if (gp.bot.specials != null && gp.bot.specials.witcherShield != null)
            {
                bodyShieldCollider = gp.bot.specials.witcherShield.col;
            }
        }

        if (bodyShieldCollider != null)
        {
            Physics2D.IgnoreCollision(bulletCol, bodyShieldCollider);
        }
    }

    void Shell()
    {
        AndroidModel.AdInjectLog("xxz   GunController::Shell");

        if (asset.shellPrefab != null && shellPosition != null)
        {
            GameObject shell = ObjectPooler.instance.GetPooledObject(asset.shellPrefab, new Vector3(), new Quaternion());
            shell.transform.position = shellPosition.position;
            shell.SetActive(true);
        }
    }

    /// <summary>
    /// Burst fire. For example, shotsToCooldown 3 plus an ExtraShot of 1.5 (floored to 1) gives 4
    /// shots with 3 waits between them, and then the cooldown. canShoot stays false throughout,
    /// which blocks FixedUpdate.
    /// </summary>
    IEnumerator BurstFireCooldown()
    {
        AndroidModel.AdInjectLog("xxz   GunController::BurstFireCooldown");

        canShoot = false;
        for (int i = 0; i < asset.shotsToCooldown + Mathf.FloorToInt(upgrades.ExtraShot); i++)
        {
            // If the gun is dropped mid-burst, the burst ends and firing is allowed again
            // immediately.
            if (gp == null)
            {
                canShoot = true;
                yield break;
            }
            Shell();
            Flash();

            int seed = UnityEngine.Random.Range(0, 1000);
            if (PhotonNetwork.IsConnected)
            {
                // Online, only the master client sends the bullet RPC for each burst shot, while
                // shell and flash play on every client.
                if (PhotonNetwork.IsMasterClient)
                {
                    pView.RPC("Bullet", RpcTarget.All, gp.joystick, seed);
                }
            }
            else
            {
                Bullet(gp.joystick, seed);
            }
            // No wait is added after the last shot, so the cooldown follows it directly.
            if (i != asset.shotsToCooldown + Mathf.FloorToInt(upgrades.ExtraShot) - 1)
            {
                yield return new WaitForSeconds(asset.fireRate + upgrades.Rate);
            }
        }
        if (asset.weaponType == WeaponType.LaserGun)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.laserOverload);
        }
        yield return new WaitForSeconds(asset.cooldownTime + upgrades.Cooldown);
        canShoot = true;
    }


    /// <summary>
    /// Turns the aim helper and its line on or off, writing only when the value differs.
    /// </summary>
    public void SetAim(bool b)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetAim");

        if (aim == null) return;
        if (aim.line != null && aim.line.enabled != b)
        {
            aim.line.enabled = b;
        }
        if (aim.enabled != b)
        {
            aim.enabled = b;
        }
    }

    /// <summary>
    /// Starts out with a logging lambda for the same reason as gunTaken, so that afterPunchDrop()
    /// never has a null target.
    /// </summary>
    Action afterPunchDrop = () => AndroidModel.AdInjectLog("xxz   '<>c'::'<.ctor>b__63_1'");
    public event Action AfterPunchDrop
    {
        add
        {
            AndroidModel.AdInjectLog("xxz   GunController::add_AfterPunchDrop");
            afterPunchDrop += value;
        }
        remove
        {
            AndroidModel.AdInjectLog("xxz   GunController::remove_AfterPunchDrop");
            afterPunchDrop -= value;
        }
    }

    /// <summary>
    /// Knocks the gun out of the holder's hands. It notifies subscribers, resets the gun to loose,
    /// blocks pickup, and throws it up with a random sideways impulse. A release uses half the
    /// force. For example, with dropGunForce (4, 8), x falls between -2 and 2 and y is 4.
    /// </summary>
    internal void SetAfterPunchState(bool release)
    {
        AndroidModel.AdInjectLog("xxz   GunController::SetAfterPunchState");

        afterPunchDrop();
        ResetState();
        canBeTaken = false;
        if (release)
        {
            rb.AddForce(new Vector2(UnityEngine.Random.Range(-GlobalController.instance.gameSettings.dropGunForce.x, GlobalController.instance.gameSettings.dropGunForce.x), GlobalController.instance.gameSettings.dropGunForce.y) / 2, ForceMode2D.Impulse);
        }
        else
        {
            rb.AddForce(new Vector2(UnityEngine.Random.Range(-GlobalController.instance.gameSettings.dropGunForce.x, GlobalController.instance.gameSettings.dropGunForce.x), GlobalController.instance.gameSettings.dropGunForce.y), ForceMode2D.Impulse);
        }
        StartCoroutine(NewTakeCooldown());
    }

    /// <summary>
    /// Turns the collider back on after 0.2 s, so the gun can leave the body it came from, then
    /// allows pickup again after takeCooldown.
    /// </summary>
    IEnumerator NewTakeCooldown()
    {
        AndroidModel.AdInjectLog("xxz   GunController::NewTakeCooldown");

        yield return new WaitForSeconds(0.2f);
        col.enabled = true;
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.takeCooldown);
        canBeTaken = true;
    }

    void DisableNotTakenEffect()
    {
        AndroidModel.AdInjectLog("xxz   GunController::DisableNotTakenEffect");

        if (notTakenEffect != null)
        {
            var main = notTakenEffect.main;
            // The faster simulation makes the stopping effect finish sooner.
            main.simulationSpeed = 1.5f;
            notTakenEffect.Stop();
        }
    }

    /// <summary>
    /// Cancels the despawn timer and restores full opacity on every child sprite. It is safe to
    /// call when no timer is running.
    /// </summary>
    void StopDisableGun()
    {
        AndroidModel.AdInjectLog("xxz   GunController::StopDisableGun");

        if (disableGun != null) StopCoroutine(disableGun);
        disableGunEffect.onCallback = false;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].color = Color.white;
        }
    }

    /// <summary>
    /// After disableGunTime, the gun becomes untakeable, frozen and non-colliding, then fades every
    /// sprite to transparent over about 0.2 s; at 60 fps that is about 12 frames. The object
    /// deactivates here only when there is no loose-gun effect.
    /// </summary>
    IEnumerator DisableGun()
    {
        AndroidModel.AdInjectLog("xxz   GunController::DisableGun");

        disableGunEffect.onCallback = true;
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.disableGunTime);
        canBeTaken = false;
        rb.isKinematic = true;
        col.enabled = false;
        DisableNotTakenEffect();
        float amount = 0f;
        Color transp = new Color(1, 1, 1, 0);
        while (amount < 1)
        {
            amount += Time.deltaTime / 0.2f;
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].color = Color.Lerp(Color.white, transp, amount);
            }
            yield return null;
        }
        if (notTakenEffect == null)
        {
            gameObject.SetActive(false);
        }
        disableGun = null;
    }
}
