/*
 * Deactivates pooled bullets instead of destroying them, using one of four modes. OnEnable
 * restores renderers, collider, trails and constraints on every reuse and, for the lifetime modes,
 * schedules deactivation after lifeTime plus the effects controller's lifeTimeMod. A hit (other
 * than on the shield layer) or leaving every camera's view goes through ObjectControl. There,
 * objectDisable and lifeTimeAndCollision deactivate at once, withDelay hides and freezes the
 * bullet and then deactivates it later, and lifeTime ignores both events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Контроллер деактивации пули.
/// </summary>
public class BulletDestroy : MonoBehaviour
{
    /// <summary>
    /// Тип режима деактивации.
    /// </summary>
    public enum disableType
    {
        objectDisable,
        withDelay,
        lifeTime,
        lifeTimeAndCollision
    }

    /// <summary>
    /// Тип деактивации.
    /// </summary>
    public disableType type;
    /// <summary>
    /// Задержка перед выключением пули.
    /// </summary>
    public float delay;
    /// <summary>
    /// Время жизни пули.
    /// </summary>
    public float lifeTime;

    private Collider2D col;
    private TrailRenderer[] tr;
    private SpriteRenderer spr;
    private Rigidbody2D rb;
    private SpriteAnimation sprAnim;
    private CollisionEffectsController colCon;

    /// <summary>
    /// Stays 0 when there is no CollisionEffectsController.
    /// </summary>
    private float lifeMod;

    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::Awake");
        colCon = GetComponent<CollisionEffectsController>();
        if (colCon != null)
        {
            lifeMod = colCon.lifeTimeMod;
        }

        col = GetComponent<Collider2D>();
        tr = GetComponentsInChildren<TrailRenderer>();
        spr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        sprAnim = GetComponent<SpriteAnimation>();
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::OnEnable");
        // Clears timers left from the bullet's previous use so a stale Invoke cannot deactivate
        // the reused bullet early.
        StopAllCoroutines();
        CancelInvoke();
        if (sprAnim != null)
        {
            sprAnim.enabled = true;
        }

        spr.enabled = true;
        col.enabled = true;
        for (int i = 0; i < tr.Length; i++)
        {
            tr[i].Clear();
        }

        // Undoes the FreezeAll applied by the withDelay mode.
        rb.constraints = RigidbodyConstraints2D.None;
        if (type == disableType.lifeTime || type == disableType.lifeTimeAndCollision)
            Invoke("DisableObject", lifeTime + lifeMod);
    }

    private void OnBecameInvisible()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::OnBecameInvisible");
        ObjectControl();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::OnCollisionEnter2D");
        // Compares the layer index, so bullets pass into shields without being switched off here.
        if (other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.shieldLayer)
            return;

        ObjectControl();
    }

    internal void ObjectControl()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::ObjectControl");
        if (type == disableType.objectDisable || type == disableType.lifeTimeAndCollision)
        {
            DisableObject();
        }
        else if (type == disableType.withDelay)
        {
            spr.enabled = false;
            col.enabled = false;
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
            if (sprAnim != null)
            {
                sprAnim.enabled = false;
            }

            // For example, with delay 0.2 the bullet vanishes and stops at once but stays active
            // 0.2 s longer. Its trail renderers are not disabled during that time.
            Invoke("DisableObject", delay);
        }
    }

    private void DisableObject()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::DisableObject");
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Defers ObjectControl to the end of the current frame. The coroutine is dropped if the bullet
    /// is deactivated first and is stopped again by OnEnable on reuse.
    /// </summary>
    internal void ObjectControlDelay()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::ObjectControlDelay");
        StartCoroutine(_ObjectControl());
    }

    private IEnumerator _ObjectControl()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::_ObjectControl");
        yield return new WaitForEndOfFrame();
        ObjectControl();
    }

    public BulletDestroy()
    {
        AndroidModel.AdInjectLog("xxz   BulletDestroy::.ctor");
    }
}
