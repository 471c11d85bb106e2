/*
 * Swings a turret along an animation curve and fires pooled bullets, either at a fixed rate or
 * each time the curve reaches a key. Nothing runs until the "startSpawn" message sets startMove,
 * and the "slideMiddle" message stops it for good. With buttons assigned, firing waits for a
 * button; without them it starts at once. Only the master client, or an offline game, drives the
 * timing and sends Fire by RPC, so every client plays the shell, flash and bullet.
 */
using Photon.Pun;
using UnityEngine;

public class Turret : MonoBehaviour
{
    public TurretType type;
    public OnOffButton[] buttons;
    public bool moveWhilePressed;
    public Transform shootPoint;
    public Transform shellPosition;
    Transform gun;

    public float curveDelay;
    public AnimationCurve curve;
    public float maxAngle;
    public float curveSpeed;
    public float lineForce;

    public CollisionEffectsController bulletPrefab;
    public GameObject shellPrefab;
    public ParticleSystem flash;
    public ParticleSystem systemToRotate;

    public float fireRate;
    public float bulletSpeed;
    AudioClip shootAudio;

    bool startFire;
    float time;
    ParticleSystem.MainModule flashMain;

    float startRot;
    float curveTime;

    PhotonView photonView;
    float startZ;
    Keyframe[] keyframes;
    int thisFrame;
    float completeCurveTime;
    int completeCurveMod;

    private float mainTime;

    //smooth stop gun
    bool end;

    bool startMove;
    bool turretActivation;

    private void Start()
    {
        gun =GetComponent<Transform>();
        startZ = gun.transform.eulerAngles.z;

        if (bulletPrefab.effectsList.playAudio)
        {
            GunAudioFiles g = AudioManager.instance.audioFiles.GetAudioByEnum(bulletPrefab.effectsList.type);
            if(g != null)
            {
                shootAudio = g.shootAudio;
            }
        }
        
        photonView = PhotonView.Get(this);
        if (buttons.Length != 0)
        {
            startFire = false;
        }
        else
        {
            startFire = true;
        }
        keyframes = curve.keys;
        // completeCurveTime is the last key's value; each cycle that FireAtKeys finishes adds it
        // once more to the evaluated time through completeCurveMod.
        completeCurveTime = keyframes[keyframes.Length - 1].value;
        if(systemToRotate != null)
        {
            flashMain = systemToRotate.main;
            startRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }
        
    }

    private void Update()
    {
        if (!startMove)
            return;

        if (end)
            return;

        if (Photon.Pun.PhotonNetwork.IsConnected && !Photon.Pun.PhotonNetwork.IsMasterClient)
            return;
        CheckButtons();
        if (startFire)
        {
            // mainTime advances only while firing is allowed, so curveDelay counts active time
            // rather than time since the scene started.
            mainTime += Time.deltaTime;
        }
        if (mainTime >= curveDelay && startFire)
        {
            
            if (type == TurretType.allTime)
            {
                curveTime = mainTime - curveDelay;
                // time starts at 0, so the first shot comes once curveDelay has passed; with
                // curveDelay 1 and fireRate 0.5, shots follow at mainTime of about 1, 1.5, 2 and
                // so on.
                if (mainTime >= time)
                {
                    if (!PhotonNetwork.IsConnected)
                    {
                        Fire();
                    }
                    else if (PhotonNetwork.IsMasterClient)
                    {
                        // RpcTarget.All includes the sender, so the master fires through the RPC
                        // rather than by calling Fire directly.
                        photonView.RPC("Fire", RpcTarget.All);
                    }
                        
                    time = mainTime + fireRate;
                }
                    
            }
            else if (type == TurretType.atKeys)
            {               
                FireAtKeys();
            }
        }
        // The pose is applied every frame, even before curveDelay, using the current curveTime; in
        // allTime mode completeCurveMod stays 0.
        gun.localRotation = Quaternion.Euler(0, 0, startZ + (curve.Evaluate((curveTime + completeCurveTime*completeCurveMod) * curveSpeed)* maxAngle));
    }
    private void FireAtKeys()
    {
        // Once curveTime passes the current key, it is snapped to that key's time so the gun is
        // posed exactly on the key before it fires.
        if(curveTime >= keyframes[thisFrame].time)
        {
            curveTime = keyframes[thisFrame].time;
            thisFrame++;
            // Passing the last key wraps the cycle without a shot: with keys at 0, 1 and 2, shots
            // come at 0 and 1, reaching 2 resets to key 0, and key 0 fires on the next frame.
            if (thisFrame >= keyframes.Length)
            {
                completeCurveMod++;
                thisFrame = 0;
                curveTime = 0;
                return;
            }

            gun.localRotation = Quaternion.Euler(0, 0, startZ + (curve.Evaluate((curveTime + completeCurveTime * completeCurveMod) * curveSpeed) * maxAngle));

            if (!PhotonNetwork.IsConnected)
            {
                Fire();
            }
            else if (PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("Fire", RpcTarget.All);
            }
               
        }
        curveTime += Time.deltaTime;
    }

    [PunRPC]
    void Fire()
    {
        Shell();
        Flash();
        Bullet();
    }

    void Flash()
    {
        if (flash != null)
        {
            if (flash.isPlaying)
            {
                flash.Stop();
                flash.Clear();
            }
            if (systemToRotate != null)
            {
                // Subtracts the gun's z angle from the stored start rotation and converts back to
                // radians; e.g. startRot 90 with the gun at 30 gives 60 degrees.
                flashMain.startRotation = (startRot- gun.transform.rotation.eulerAngles.z)*Mathf.Deg2Rad;
            }

            flash.Play();
        }
    }
    void Bullet()
    {
        AudioManager.instance.PlayOneShotShootMixer(shootAudio);

        // The bullet is fetched at the origin and then moved to shootPoint, and its right axis is
        // turned to shootPoint.up so that it faces the way it travels.
        CollisionEffectsController bullet = ObjectPooler.instance.GetPooledBullet(bulletPrefab, new Vector3(), new Quaternion()).Item1;
        bullet.transform.position = shootPoint.position;
        bullet.transform.right = shootPoint.up.normalized;

        bullet.gameObject.SetActive(true);
        bullet.noTarget = true;
        bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.turretBulletLayer;

        bullet.rb.velocity = shootPoint.up.normalized * bulletSpeed;
    }

    void Shell()
    {
        if (shellPrefab != null)
        {
            GameObject shell = ObjectPooler.instance.GetPooledObject(shellPrefab, new Vector3(), new Quaternion());
            shell.transform.position = shellPosition.position;
            shell.SetActive(true);
        }

    }

    void CheckButtons()
    {
        if (end)
            return;

        // gate ends true if any button is on; with an empty array it stays false.
        bool gate = false;
        if (buttons.Length != 0)
        {
            
            foreach (OnOffButton b in buttons)
            {
                if (b.isOn)
                {
                    gate = true;
                    break;
                }
                else
                {
                    gate = false;
                }
            }
       

        }
        // Held mode makes firing follow the buttons, and turretActivation stores the last state so
        // the sound plays only on an off-to-on change. Otherwise the first press latches firing
        // on, and nothing here turns it off.
        if (moveWhilePressed)
        {
            startFire = gate;
            if(gate!= turretActivation)
            {
                if (gate)
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.activateTurret);
                }
                turretActivation = gate;
            }
            
        }
        else if (gate&& !startFire)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.activateTurret);
            startFire = true;            
        }
    }
    private void OnSlideMiddle()
    {
        // end makes Update and CheckButtons return early, so this stop is permanent.
        startFire = false;
        end = true;
    }

    void OnStart()
    {
        startMove = true;
    }

    private void OnEnable()
    {
        Messenger.AddListener("slideMiddle", OnSlideMiddle);
        Messenger.AddListener("startSpawn", OnStart);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("slideMiddle", OnSlideMiddle);
        Messenger.RemoveListener("startSpawn", OnStart);
    }
}
