/*
 * Arms a pooled bomb on every enable: a coroutine waits timeBeforeTheExplosion seconds, spawns the
 * body-impact effect at the bomb, then explodes. The explosion damages each distinct damageable
 * inside the collider's radius on layerToExplode, either locally or, in a networked match, through
 * master-client RPCs. After explosionTime seconds the collider is switched off and the object
 * deactivated, which stops any coroutine until the next enable.
 */
using System.Collections;
using System.Collections.Generic;

using Photon.Pun;

using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;

using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField] internal float timeBeforeTheExplosion;
    [SerializeField] internal float explosionTime;
    [SerializeField] internal ImpactEffectsList effectsList;
    [SerializeField] internal CircleCollider2D explosionCol;
    [SerializeField] internal LayerMask layerToExplode;
    Managers.HealthDamageManager hdm;
    GameObject effect;
    RotateTextureSheet rotTex;
    PhotonView photonView;

    public Bomb()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + ".ctor");
    }

    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "Awake");

        hdm = FindObjectOfType<Managers.HealthDamageManager>();
        photonView = PhotonView.Get(this);
    }
    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "OnEnable");

        // Each enable starts a fresh countdown, so a pooled bomb re-arms whenever it is
        // reactivated.
        StartCoroutine(ExplosionAfterTime());

        if (explosionCol != null)
            explosionCol.enabled = false;

        effect = null;
    }
    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "OnDisable");

        // Cancels a pending countdown, so a bomb disabled before it fires does not explode.
        StopAllCoroutines();
    }
    IEnumerator ExplosionAfterTime()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "ExplosionAfterTime");

        yield return new WaitForSeconds(timeBeforeTheExplosion);
        // With no collision and atPosition true, the effect sits at the bomb, the contact-based
        // rotation is skipped and the effect is not parented.
        GetEffect(effectsList.bodyImpact, null, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, true);

        Explosion();
    }

    /// <summary>
    /// other is read for its first contact whenever atPosition is false, so it may be null only
    /// when atPosition is true.
    /// </summary>
    void GetEffect(GameObject go, Collision2D other, bool rotate, bool flip, bool makeChild, bool atPosition)
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "GetEffect");

        if (go != null)
        {
            effect = ObjectPooler.instance.GetPooledObject(go, new Vector3(), new Quaternion());
            if (!atPosition)
                effect.transform.position = other.contacts[0].point;
            else
                effect.transform.position = transform.position;

            if (rotate && !atPosition)
            {
                if (!flip)
                {
                    effect.transform.forward = other.contacts[0].normal;
                    rotTex = effect.GetComponent<RotateTextureSheet>();
                    if (rotTex != null)
                        rotTex.normal = other.contacts[0].normal;
                }
                else
                {
                    effect.transform.forward = -other.contacts[0].normal;
                    rotTex = effect.GetComponent<RotateTextureSheet>();
                    if (rotTex != null)
                        rotTex.normal = -other.contacts[0].normal;
                }
            }
            if (makeChild && other != null)
                effect.transform.parent = other.transform;

            effect.SetActive(true);
        }
    }

    void Explosion()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "Explosion");

        explosionCol.enabled = true;
        var objs = new List<IDamageable>();
        // Damage targets come from this overlap circle using the collider's centre and radius, not
        // from collision callbacks.
        var cols = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius, layerToExplode);
        foreach (var col in cols)
        {
            // A collider without IDamageable falls back to its parent's, so limb colliders resolve
            // to the parent's health script.
            var bodyPart = col.GetComponent<IDamageable>();
            if (bodyPart == null)
            {
                if (col.transform.parent != null)
                    bodyPart = col.transform.parent.GetComponent<IDamageable>();
            }
            // Two limb colliders under one damageable parent produce a single entry, so that
            // target is damaged only once.
            if (bodyPart != null && !objs.Contains(bodyPart))
                objs.Add(bodyPart);
        }
        for (int i = 0; i < objs.Count; i++)
        {
            ApplyDamageByExplosion(objs[i]);
        }
        Invoke("DisableCollider", explosionTime);
    }

    void ApplyDamageByExplosion(IDamageable damageScript)
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "ApplyDamageByExplosion");

        Target dc = null;

        // dc is never assigned, so this block runs only when CurrentHealthUser returns a non-null
        // target.
        if (dc != damageScript.CurrentHealthUser())
        {
            var go = (damageScript as MonoBehaviour).gameObject;
            // When offline, or online with a target that is no longer alive, damage is applied
            // locally; a live target in a networked match goes to the master-client branch.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageScript.Alive()))
            {
                var oneMoreChance = new OneMoreChance();

                // Because dc is null, a true result from GetOneMoreChanse returns before any
                // damage is recorded or applied.
                if (oneMoreChance.GetOneMoreChanse(dc, damageScript.CurrentHealthUser(), effectsList.damage, null, effectsList.deathForce, hdm, damageScript))
                    if (dc is null || (dc != null && dc.TargetHealth() > 0))
                        return;

                if (hdm != null)
                    hdm.UpdateDamageAmount(dc, damageScript.CurrentHealthUser(), effectsList.damage);
                damageScript.TakeDamage(effectsList.damage, null, effectsList.deathForce);
            }
            else
            {
                // Only the master client sends these RPCs to all clients, so a single client
                // issues the hit for everyone.
                if (PhotonNetwork.IsMasterClient)
                {
                    var damageReceiverView = damageScript.ThisPhotonView();

                    if (hdm != null)
                    {
                        var damageSenderView = dc == null ? null : PhotonView.Get(dc.gameObject);
                        // -2 stands for no sender; with dc null it is always -2.
                        int senderID = damageSenderView == null ? -2 : damageSenderView.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All,
                            senderID, damageReceiverView.ViewID, effectsList.damage);
                    }
                    damageReceiverView.RPC("TakeDamageNetwork", RpcTarget.All,
                            effectsList.damage, null, null, effectsList.deathForce, -1);
                }
            }
        }
    }

    void DisableCollider()
    {
        AndroidModel.AdInjectLog("xxz   " + "Bomb" + "::" + "DisableCollider");

        explosionCol.enabled = false;
        this.gameObject.SetActive(false);
    }
}
