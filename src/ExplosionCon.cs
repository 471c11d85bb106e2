/*
 * Turns a thrown projectile into an explosion that goes off either when it touches a body or after
 * a timer. It then collects every damageable object inside the explosion circle and damages each
 * one once. EnableVirtual prepares each new throw: it unfreezes the rigidbody and starts the timer
 * for timed grenades. CollisionVirtual and the timer both lead into Explosion, and the exploded
 * flag lets it run only once per enable. Offline, or when the target is already dead, damage is
 * applied locally after the one-more-chance check; online with a live target, only the master
 * client sends damage by RPC.
 */
using Ragdoll.HealthSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ragdoll.Targets;
using Photon.Pun;

public class ExplosionCon : CollisionEffectsController
{
    [Header("Explosion")]
    public bool grenadeBodyTime; //взрыв от соприкосновения с телом или через время

    /// <summary>
    /// When false, the unit that launched the explosion is skipped unless noTarget is set; see
    /// ApplyDamageByExplosion.
    /// </summary>
    public bool explodeAllBodies; //взрывать всех или только игрока, от которого был пущен взрыв
    /// <summary>
    /// Fuse in seconds for timed grenades; ExplosionAfterTime adds lifeTimeMod to it.
    /// </summary>
    public float timeToExplosion;
    public CircleCollider2D explosionCol;       // коллайдер на время взрыва

    public float explosionTime;             // время, дата настраивается из вне

    /// <summary>
    /// Reset in EnableVirtual and set in Explosion; blocks a second detonation from later
    /// collisions or the timer.
    /// </summary>
    private bool exploded; // взрылась или нет

    public ExplosionCon()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::.ctor");
    }

    /// <summary>
    /// Runs on every enable, so the state reset here prepares each new throw; the inherited
    /// explosionCon field is pointed at this instance.
    /// </summary>
    public override void EnableVirtual()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::EnableVirtual");

        // Undoes the FreezeAll left by StopRB after the previous explosion, so the grenade can fly
        // again.
        rb.constraints = RigidbodyConstraints2D.None;
        explosionCon = this;
        exploded = false;
        if (explosionCol != null)
            explosionCol.enabled = false;   //отключить коллайдер с анимированным размером взрыва

        if (grenadeBodyTime)
            StartCoroutine(ExplosionAfterTime());
    }

    /// <summary>
    /// With grenadeBodyTime, only a body contact detonates early; otherwise any first contact
    /// detonates. Nothing happens while canDamage is false.
    /// </summary>
    public override void CollisionVirtual(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::CollisionVirtual");

        if (!canDamage)
            return;
        if (grenadeBodyTime)
        {
            if (CheckBody(other.gameObject))    //если взрыв от тела
            {
                if (!exploded)
                {
                    // Cancels the pending fuse coroutine so its effect and sound do not follow
                    // this contact detonation.
                    StopAllCoroutines();
                    BodyEffectAudio(other);
                    Explosion();                    //взрыв от тела
                }
            }
        }
        else
        {
            if (!exploded)  //если не определенный взрыв по времени - здесь взрыв происходит после каждой брошенной гранаты, так как нужные параметры (кто бросил и т.д.) также очищаются 
            {
                SelectAudioEffect(other);            //плей клип
                Explosion();
            }
        }
    }

    public override void PlayWithDelayMethod()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::PlayWithDelayMethod");

        base.PlayWithDelayMethod();
    }

    void Explosion()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::Explosion");

        exploded = true;
        explosionCol.enabled = true;             //включить коллайдер с анимированным размером взрыва
        List<IDamageable> damageList = new List<IDamageable>();
        // Several limbs of one ragdoll can overlap the circle at once, which is why the loop below
        // deduplicates them.
        Collider2D[] cols = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius);
        if (effectsList.damagebleType == DamagebleType.Traps)
        {
            if (effectsList.trapsType == TrapsType.Bomb)
            {
                PlayWithDelayMethod();
            }
        }
        foreach (var col in cols)
        {
            IDamageable damageScript = col.GetComponent<IDamageable>();     //компонент нужен для проверки на непрошеное уничтожение
            // A body part without its own IDamageable falls back to its parent's component.
            if (damageScript == null)
                if (CheckBody(col.gameObject))
                    if (col.transform.parent != null)
                        damageScript = col.transform.parent.GetComponent<IDamageable>();

            // Each target is damaged only once: three limbs of one ragdoll inside the circle give
            // a single entry.
            if (damageScript != null)
                if (!damageList.Contains(damageScript))
                    damageList.Add(damageScript);
        }
        for (int i = 0; i < damageList.Count; i++)
            ApplyDamageByExplosion(damageList[i]);

        // Freezes the grenade in place for the blast; EnableVirtual unfreezes it on the next use.
        StopRB();
        // DisableCollider is invoked by its name as a string, so renaming that method breaks this
        // call.
        Invoke("DisableCollider", explosionTime);
    }

    /// <summary>
    /// Skips the unit that launched the explosion unless explodeAllBodies or noTarget is set. Every
    /// branch deals effectsList.damage plus extraDamage, e.g. 40 + 10 = 50.
    /// </summary>
    void ApplyDamageByExplosion(IDamageable damageScript)
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::ApplyDamageByExplosion");

        if (shootedUnit != damageScript.CurrentHealthUser() || explodeAllBodies || noTarget)
        {
            damageScript.SetDamageFrom(shootedUnit);            //записать игрока, вызвавшего взрыв
            GameObject shootedObj = (damageScript as MonoBehaviour).gameObject;

            // Offline, every target is damaged here; online, only targets that are already dead
            // are, and live ones go through the RPC branch below.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageScript.Alive()))     //если выстрел в офлайне, или выстрел в онлайне, но противник, в которого попал снаряд, уже мертв
            {
                bool isBodyDamage = CheckBody(shootedObj.gameObject);
                Ragdoll.Offers.OneMoreChance oneMoreChance;
                oneMoreChance = new Ragdoll.Offers.OneMoreChance();
                // When the offer starts, this hit's damage, force and target are handed to it, and
                // the method returns without dealing damage if the shooter is null or still alive.
                if (oneMoreChance.GetOneMoreChanse(shootedUnit, damageScript.CurrentHealthUser(), effectsList.damage + extraDamage, null, effectsList.deathForce, hdm, damageScript))
                {
                    if (shootedUnit == null) { return; }
                    else if (shootedUnit != null && shootedUnit.TargetHealth() > 0) { return; }
                }
                if (isBodyDamage && hdm != null)
                    hdm.UpdateDamageAmount(shootedUnit, damageScript.CurrentHealthUser(), effectsList.damage + extraDamage);
                damageScript.TakeDamage(effectsList.damage + extraDamage, deathForce: effectsList.deathForce);      //урон цели
            }
            else //если в мультиплеере и противник жив
            {
                // Only the master client sends the RPCs, so each hit is applied once across all
                // clients.
                if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView pviewShootedObj = damageScript.ThisPhotonView();
                    if (CheckBody(shootedObj.gameObject) && hdm != null)          //если попали по телу, добавить для статистики
                    {
                        PhotonView shooterPview = shootedUnit == null ? null : PhotonView.Get(shootedUnit.gameObject);  //из этого PhotonView сформировать впоследствии Target для статистики
                        // A missing shooter is sent as view ID -2.
                        int shooterViewID = shooterPview == null ? -2 : shooterPview.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, shooterViewID, pviewShootedObj.ViewID, effectsList.damage + extraDamage);
                    }
                    // TakeDamageNetwork targets all clients including this one, so the master does
                    // not also call TakeDamage locally.
                    pviewShootedObj.RPC("TakeDamageNetwork", RpcTarget.All, effectsList.damage + extraDamage, null, null, effectsList.deathForce, -1);      //урон цели
                }
            }
        }
    }

    IEnumerator ExplosionAfterTime()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::ExplosionAfterTime");

        // lifeTimeMod adjusts the fuse, e.g. 3 + 0.5 gives 3.5 seconds.
        yield return new WaitForSeconds(timeToExplosion + lifeTimeMod);

        ExplosionWithEffect();
    }

    /// <summary>
    /// The timed path spawns the body-impact effect and sound itself, since no collision supplied
    /// them; it returns at once if the grenade has already exploded.
    /// </summary>
    internal void ExplosionWithEffect()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::ExplosionWithEffect");
        if (exploded) { return; }
        GetEffect(effectsList.bodyImpact, null, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, true);            //эффект взрыва
        if (audioData != null)
            AudioManager.instance.PlayOneShotEffectsMixer(audioData.bodyImpactAudio);                     //плей клип
        Explosion();
    }

    void DisableCollider()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::DisableCollider");

        explosionCol.enabled = false;
        // Timed grenades are deactivated after the blast; contact grenades stay active.
        if (grenadeBodyTime)        //если взрыв по истечению времени, а не при соприкосновении, поэтому отрубить гранату после взрыва
            gameObject.SetActive(false);
    }

    void StopRB()
    {
        AndroidModel.AdInjectLog("xxz   ExplosionCon::StopRB");
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
    }
}
