/*
 * Drives a thrown hammer. On enable it hides the gun's sprites and its particles not named
 * GlowGun, then after hitDelay pushes the hammer toward target with a growing impulse. The first
 * collision spawns a pooled hit effect, body or ground depending on the layer, stops the hammer
 * and deactivates it 0.1 seconds later. Without a hit, it deactivates after hammerLiveTime.
 * OnDisable restores the gun visuals, the start position and a random tilt, and cancels the
 * coroutine and pending invokes, so a reused hammer starts clean.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarleyHammer : MonoBehaviour
{
    #region Variables

    public Rigidbody2D rb;
    public GunPosition gp;                  //для айди игрока
    public Transform forcePoint;            //точка применения силы первоначального броска
    public float force;                     //сила
    public float rotationSpeed;             //скорость вращения вокруг себя при броске

    public float hitDelay;                  //начать бросать через    
    public float timeToAddForce;            //время, в течение которого применять силу    

    SpriteRenderer[] gunSprite;             //спрайты оружия
    ParticleSystem[] particles;             //партиклсистемы оружия (дым, глоу)

    /// <summary>
    /// World point that AddForceOverTime pushes the hammer toward.
    /// </summary>
    internal Vector2 target;                //куда прилетит молот

    Collider2D col;                         //коллайдер

    /// <summary>
    /// Non-null once a hit effect has spawned during this activation; prevents a second effect.
    /// </summary>
    GameObject hitEffect;                   //эффект при столкновении с поверхностью

    #endregion Variables

    public HarleyHammer()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::.ctor");
    }

    void Awake()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::Awake");

        col = GetComponent<Collider2D>();

        // Taken once as the local position, so every throw restarts from the same pose under its
        // parent.
        startPos = transform.localPosition;
    }

    // CollisionEffectsController.OnEnable clears shootedUnit on every activation, so the thrower
    // is set again when the hammer is enabled and when it is thrown.
    void SetShooter()
    {
        // The character type chooses the player's or the bot's current target as shootedUnit, so
        // damage is credited to the thrower.
        if (gp.type == CharacterType.Player)
            GetComponent<CollisionEffectsController>().shootedUnit = gp.player.current;       //от цели бросившего молоток = добавить для статистики
        else
            GetComponent<CollisionEffectsController>().shootedUnit = gp.bot.current;       //от цели бросившего молоток = добавить для статистики
    }

    Vector2 startPos;

    void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::OnEnable");

        hitEffect = null;

        // Re-enables the collider that the last hit switched off.
        col.enabled = true;

        SetLayer();
        SetShooter();

        if (gp.gunRB != null)
        {
            gunSprite = gp.gunRB.GetComponentsInChildren<SpriteRenderer>();
            particles = gp.gunRB.GetComponentsInChildren<ParticleSystem>();
            
        }
        if (gunSprite != null)
        {
            for (int i = 0; i < gunSprite.Length; ++i)
                gunSprite[i].enabled = false;                   //отключить спрайты
        }
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (!particles[i].gameObject.name.StartsWith("GlowGun"))        //привязать эффект кольца вокруг молотка к Gun, а не бросаемому молоту
                    particles[i].gameObject.SetActive(false);
            }
        }

        // Both are invoked by name; CancelInvoke in OnDisable drops whichever is still pending.
        Invoke("AddForce", hitDelay);                                   //через время hitDelay применить силу
        Invoke("Disable", GlobalController.instance.gameSettings.specials.hammerLiveTime);     //молоток во взмахе достаточно время жив
    }

    void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::OnDisable");

        if (gunSprite != null)
        {
            for (int i = 0; i < gunSprite.Length; ++i)
                gunSprite[i].enabled = true;                    //вернуть спрайты
        }

        if (particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                if (!particles[i].gameObject.name.StartsWith("GlowGun"))
                    particles[i].gameObject.SetActive(true);
            }
        }
        gunSprite = null;
        particles = null;

        // The int overload of Random.Range excludes its maximum, so the tilt is -15 to 14 degrees.
        transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-15, 15));
        transform.localPosition = startPos;

        StopAllCoroutines();
        CancelInvoke();
    }

    void SetLayer()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::SetLayer");

        // Uses the thrower's layer, so the hammer collides like the thrower's own parts.
        gameObject.layer = gp.gameObject.layer;
    }

    // каждый фред первоначальную силу увеличивать, чтобы молоточек летел дальше
    void AddForce()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::AddForce");

        SetShooter();
        StartCoroutine(AddForceOverTime());
    }

    IEnumerator AddForceOverTime()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::AddForceOverTime");

        // i ramps from 0 toward 1 over timeToAddForce seconds, so each frame's impulse is larger;
        // with 0.5 seconds at 60 fps that is about 30 pushes.
        for (float i = 0; i < 1; i += Time.deltaTime / timeToAddForce)
        {
            // Applying the impulse at forcePoint rather than at the centre of mass also makes the
            // hammer spin.
            rb.AddForceAtPosition((target - (Vector2)forcePoint.position).normalized * force * i, forcePoint.position, ForceMode2D.Impulse);
            yield return null;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::OnCollisionEnter2D");

        // Switched off at once so further contacts do not trigger again.
        col.enabled = false;
        
        if(hitEffect == null)
        {
            // OR-ing in the layer's bit leaves the mask unchanged only if that bit was already
            // set, meaning the other object is on a body layer.
            if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))          //если попадание по телу
            {
                hitEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.harleyHit);      //вывести бафф, кровь и т.д.
                hitEffect.transform.position = other.GetContact(0).point;
                hitEffect.SetActive(true);
            }
            else
            {
                hitEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.harleyGround);      //взрыв от декорации
                hitEffect.transform.position = other.GetContact(0).point;
                hitEffect.SetActive(true);
            }

            // The hammer disappears 0.1 seconds after impact; OnDisable cancels the longer
            // lifetime Invoke.
            Invoke("Disable", 0.1f);

            // Stops the growing force and zeroes motion, so the hammer stays at the contact point.
            StopAllCoroutines();
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }
    }

    void Disable()
    {
        AndroidModel.AdInjectLog("xxz   HarleyHammer::Disable");

        gameObject.SetActive(false);
    }
}
