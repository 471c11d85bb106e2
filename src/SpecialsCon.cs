/*
 * Gives a character one hero ability chosen by specialType, with all tuning read from
 * GlobalController's gameSettings.specials. On Awake it finds Health and registers itself as
 * health.specials. Most entry points return early unless the type matches. Deadpool heals on a
 * repeating timer, and Wonder Woman and Witcher spawn pooled shields parented to the character.
 * Aquaman routes a percentage of damage into a shield pool. Rick samples free spots inside the
 * level bounds at start, then teleports to the first spot that is still clear, through an RPC when
 * connected.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine.PlayerLoop;
using Random = UnityEngine.Random;

public class SpecialsCon : MonoBehaviour {
    private Health health;
    public SpecialType specialType;

    /// <summary>
    /// Remaining absorb pool of the Aquaman shield; SetAquaManShield fills it and AquaMan drains
    /// it.
    /// </summary>
    private float aquaManShieldHealth;
    internal GameObject aquaShield;
    /// <summary>
    /// Hits counted toward the next Wonder Woman shield; it resets to zero when a shield spawns.
    /// </summary>
    private int damageCounter;
    internal WonderShield wwShield;
    internal WitcherShield witcherShield;

    private PolygonCollider2D levelBounds;
    /// <summary>
    /// Set true on every teleport and never cleared here, unlike isRickTeleporting, which is true
    /// only while _Teleport runs.
    /// </summary>
    internal bool rickTeleported;
    internal bool isRickTeleporting;
    /// <summary>
    /// Filled to exactly seven clear spots by FindRickPoints; RickTeleport scans them in list
    /// order.
    /// </summary>
    private List<Vector2> rickPositions = new List<Vector2>();
    private int rickLayermask;

    private void Awake() {
        health = GetComponent<Health>();
        health.specials = this;
    }

    void Start() {
        if (specialType == SpecialType.Deadpool) {
            // DeadpoolHeal first runs after healDeltaTime seconds and then every healDeltaTime
            // seconds.
            InvokeRepeating("DeadpoolHeal", GlobalController.instance.gameSettings.specials.healDeltaTime, GlobalController.instance.gameSettings.specials.healDeltaTime);
        }

        if (specialType == SpecialType.Rick) {
            // Inverting the OR of four layer bits gives a mask of every other layer, so colliders
            // on those four layers never block a teleport spot.
            rickLayermask = ~(1 << LayerMask.NameToLayer("SecurityPoint") | 1 << LayerMask.NameToLayer("NodeTrigger") | 1 << LayerMask.NameToLayer("Gun") | 1 << LayerMask.NameToLayer("Ignore Raycast"));
            StartCoroutine(FindRickPoints());
        }
    }

    private void DeadpoolHeal() {
        health.AddHealth(GlobalController.instance.gameSettings.specials.hpToHeal);
    }

    /// <summary>
    /// Each call counts one hit; with hitsToBlock 3, the third call resets the counter and places a
    /// pooled shield at deathEffect's position, matched to this rotation and parented here.
    /// </summary>
    internal void WonderWomanShield() {
        if (specialType == SpecialType.WonderWoman) {
            damageCounter++;
            if (damageCounter >= GlobalController.instance.gameSettings.specials.hitsToBlock) {
                damageCounter = 0;
                var shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.wwShield);
                shield.transform.position = health.deathEffect.transform.position;
                shield.transform.transform.rotation = transform.rotation;
                shield.transform.SetParent(transform);
                wwShield = shield.GetComponent<WonderShield>();
                shield.SetActive(true);
            }
        }
    }

    internal void WitcherShield() {
        if (specialType == SpecialType.Witcher) {
            // No new shield spawns while the current one's collider is on; WitcherShield turns
            // that collider off when its time runs out.
            if (witcherShield != null && witcherShield.col.enabled)
                return;
            var shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.witcherShieldPrefab);
            shield.transform.position = health.deathEffect.transform.position;
            shield.transform.transform.rotation = transform.rotation;
            shield.transform.SetParent(transform);
            witcherShield = shield.GetComponent<WitcherShield>();
            shield.SetActive(true);
        }
    }

    /// <summary>
    /// Passes damage through unchanged unless the Aquaman shield is active. If it is, while the
    /// pool is positive and the host is alive, the shield absorbs shieldAbsorb percent: 40 damage
    /// with shieldAbsorb 25 takes 10 from the pool and leaves 30.
    /// </summary>
    internal void AquaMan(float damageTaken, out float damage) {
        damage = damageTaken;
        if (specialType == SpecialType.Aquaman
         && aquaShield != null && aquaShield.activeSelf) {
            if (aquaManShieldHealth > 0f && health.alive) {
                // The pool is drained before damage is reduced; swapping these two lines would
                // drain it by the already reduced amount.
                aquaManShieldHealth -= damage * GlobalController.instance.gameSettings.specials.shieldAbsorb / 100;
                damage -= damage * GlobalController.instance.gameSettings.specials.shieldAbsorb / 100;
                var go = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.shieldHit);
                go.transform.rotation = transform.rotation;
                go.transform.position = health.deathEffect.transform.position;
                go.SetActive(true);
            }
            // Checked even when nothing was absorbed, so an empty pool always stops the shield
            // effect.
            if (aquaManShieldHealth <= 0f) {
                DisableWaterShield();
            }
        }
    }

    /// <summary>
    /// Refills the pool and places a fresh pooled shield at deathEffect, parented here; unlike the
    /// other entry points it does not check specialType.
    /// </summary>
    internal void SetAquaManShield() {
        aquaManShieldHealth = GlobalController.instance.gameSettings.specials.shieldHealth;
        aquaShield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.shield);
        aquaShield.transform.position = health.deathEffect.transform.position;
        aquaShield.transform.rotation = transform.rotation;
        aquaShield.transform.SetParent(transform);
        aquaShield.SetActive(true);
    }

    internal void DisableWaterShield() {
        // Only stops the child particle system; the shield object itself stays active.
        if (aquaShield != null && aquaShield.activeSelf)
            aquaShield.GetComponentInChildren<ParticleSystem>().Stop();
    }

    internal void RickTeleport() {
        if (specialType != SpecialType.Rick)
            return;

        // Only the owner, or an offline game, picks the spot, so the choice is made once.
        if (PhotonNetwork.IsConnected && !health.photonView.IsMine)
            return;

        // A pair of float.MaxValue values marks that no spot was found; if every sampled spot is
        // now blocked, nothing happens.
        var pos = new Vector2(float.MaxValue, float.MaxValue);
        for (int i = 0; i < rickPositions.Count; i++) {
            // A 5 by 7 box centred one unit below the spot must overlap nothing on the mask, the
            // same test used when sampling.
            if (Physics2D.OverlapBox(rickPositions[i] - new Vector2(0f, 1f), new Vector2(5f, 7f), 0f, rickLayermask) == null) {
                pos = rickPositions[i];
                break;
            }
        }

        if (pos!=new Vector2(float.MaxValue, float.MaxValue)) {
            if (PhotonNetwork.IsConnected) {
                // RpcTarget.All includes the sender, so every client runs the same teleport
                // sequence.
                health.photonView.RPC("Teleport", RpcTarget.All, pos);
            } else {
                Teleport(pos);
            }
        }
    }

    /// <summary>
    /// Samples random points in the world-space bounding box of the levelBounds polygon and keeps
    /// those whose test box is clear.
    /// </summary>
    private IEnumerator FindRickPoints() {
        if (specialType != SpecialType.Rick)
            yield break;

        if (PhotonNetwork.IsConnected && !health.photonView.IsMine)
            yield break;

        if (levelBounds == null) {
            levelBounds = GameObject.FindGameObjectWithTag("levelBounds").GetComponent<PolygonCollider2D>();
        }

        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        foreach (var p in levelBounds.points) {
            // Polygon points are local to the collider's transform, so they are converted to world
            // space before the box is measured.
            var v = (Vector2)levelBounds.transform.TransformPoint(p);
            if (v.x < minX)
                minX = v.x;
            if (v.x > maxX)
                maxX = v.x;
            if (v.y < minY)
                minY = v.y;
            if (v.y > maxY)
                maxY = v.y;
        }
        // The box is pulled in by 5 on the top and sides and by 10 at the bottom; y bounds of -20
        // to 40 become -10 to 35.
        maxY -= 5f;
        minY += 10f;
        maxX -= 5f;
        minX += 5f;

        // Each pass retries up to cyclesToCheck times and waits one frame per retry, spreading the
        // work over frames. A pass that gives up adds nothing, so the loop continues until seven
        // spots are kept.
        while (rickPositions.Count < 7) {
            int cycleCounter = 0;
            var newPos = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
            var col = Physics2D.OverlapBox(newPos - new Vector2(0f, 1f), new Vector2(5f, 7f), 0f, rickLayermask);
            while (col != null) {
                cycleCounter++;
                if (cycleCounter > GlobalController.instance.gameSettings.specials.cyclesToCheck)
                    break;
                newPos = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
                col = Physics2D.OverlapBox(newPos - new Vector2(0f, 1f), new Vector2(5f, 7f), 0f, rickLayermask);
                yield return null;
            }
            // cycleCounter only goes past cyclesToCheck when the retry loop gave up, so the point
            // is added only when its box was clear.
            if (cycleCounter <= GlobalController.instance.gameSettings.specials.cyclesToCheck)
                rickPositions.Add(newPos);
            yield return null;
        }
    }

    /// <summary>
    /// PunRPC lets RickTeleport call this by name on every client; offline it is called directly.
    /// </summary>
    [PunRPC]
    private void Teleport(Vector2 newPos) {
        StartCoroutine(_Teleport(newPos));
    }

    /// <summary>
    /// Freezes the chest body and lerps it into a portal placed 2.3 units right of deathEffect. It
    /// then moves the whole character to newPos and restores physics and controls.
    /// </summary>
    private IEnumerator _Teleport(Vector2 newPos) {
        isRickTeleporting = true;
        rickTeleported = true;
        var tp = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.teleport);
        tp.transform.position = health.deathEffect.transform.position + new Vector3(2.3f, 0f, 0f);
        tp.SetActive(true);
        health.ChestRb().velocity = Vector2.zero;
        health.ChestRb().angularVelocity = 0f;
        // Kinematic so forces do not fight the scripted lerp; it is switched back off at the end.
        health.ChestRb().isKinematic = true;
        // Only Player targets have their input switched off for the move.
        if (health.current.type == TargetType.Player)
            health.pl.inputManager.disableControls = true;
        var startPos = health.ChestRb().position;
        float t = 0;
        while (t < 1f) {
            // t grows by deltaTime / rickMoveTime, so with rickMoveTime 0.5 it reaches 1 after
            // about half a second of frames.
            t += Time.deltaTime / GlobalController.instance.gameSettings.specials.rickMoveTime;
            health.ChestRb().position = Vector3.Lerp(startPos, tp.transform.position, t);
            yield return null;
        }
        tp.GetComponent<ParticleSystem>().Stop();
        var ps = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.portalExpl);
        ps.transform.position = tp.transform.position;
        ps.SetActive(true);
        transform.position = newPos;
        transform.rotation = Quaternion.identity;
        if (health.current.type == TargetType.Player) {
            // The gun body is moved along with the root so it ends up at newPos as well.
            if (health.pl.gunPos.gunRB != null)
                health.pl.gunPos.gunRB.position = newPos;
        }
        else {
            if (health.bot.gunPos.gunRB != null)
                health.bot.gunPos.gunRB.position = newPos;
        }
        health.ChestRb().isKinematic = false;
        if (health.current.type == TargetType.Player)
            health.pl.inputManager.disableControls = false;
        isRickTeleporting = false;
    }
}
