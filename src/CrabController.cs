/*
 * Drives a crab-shaped projectile that lands, aligns itself to the terrain and walks toward
 * colCon.targetTransform until it detonates. FixedUpdate casts two downward rays; when both hit
 * terrain, the crab rotates toward their averaged surface normal and sets its walking velocity.
 * Touching a body layer, or running out the colCon.timeToExplosion timer, plays the death
 * animation, and the contact path also triggers colCon's explosion. Walking and contact detection
 * run only offline or on the master client; the contact detonation reaches every client through an
 * RPC. OnEnable resets state and starts two timers, and OnDisable stops them, so re-enabling
 * restarts the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class CrabController : MonoBehaviour
{
    public MovementRayProperties horizontalRayProperties;
    public MovementRayProperties downRayProperties;
    public float maxRotationDegrees;
    public LayerMask defaultTerrainLayerMask;
    public ExplosionCon colCon;
    public Rigidbody2D rb;
    public float horSpeed;
    public Animator endAnim;
    public Animator moveAnim;
    bool touchedGround;
    ProjectileRotation projectileRotation;
    /// <summary>
    /// Set by DeathAnim; it stops PositionOnTerrain from calling Movement, while terrain alignment
    /// continues.
    /// </summary>
    bool stopped;
    public Collider2D trigger;
    TrailRenderer tr;
    PhotonView photonView;

    private void Awake()
    {
        colCon = GetComponent<ExplosionCon>();
        photonView = GetComponent<PhotonView>();
        tr = GetComponent<TrailRenderer>();
        projectileRotation = GetComponent<ProjectileRotation>();
    }
    private void OnEnable()
    {
        tr.Clear();
        // Contact detection stays off until EnableTrigger has waited colCon.startDamageDelay.
        trigger.enabled = false;
        endAnim.enabled = false;
        moveAnim.enabled = true;
        touchedGround = false;
        projectileRotation.enabled = true;
        stopped = false;

        StartCoroutine(TimerDeathAnim());

        StartCoroutine(EnableTrigger());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
        tr.Clear();
    }
    void Movement()
    {
        // Connected non-master clients never set the velocity here.
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
        {
            return;
        }
        // Works in local axes so that x runs along the surface the crab stands on; x is replaced
        // with the walking speed, y is forced to -1 to keep pressing into the ground, and the
        // result is turned back into world space.
        Vector3 currentSpeed = transform.InverseTransformDirection(rb.velocity);

        // Heads toward the target's world x; for example, horSpeed 2 and crabSpeedMod 1 with the
        // target to the left give -3.
        float xSpeed = colCon.targetTransform.position.x < transform.position.x ? -(horSpeed + colCon.crabSpeedMod) : horSpeed + colCon.crabSpeedMod;
        // When the crab's up axis points below the horizon, such as on a ceiling, its local right
        // faces world left, so the sign is flipped to keep it heading toward the target.
        xSpeed = Vector2.Dot(transform.up, Vector2.up) > 0 ? xSpeed : -xSpeed;
        currentSpeed.x = xSpeed;
        currentSpeed.y = -1;
        rb.velocity = transform.TransformDirection(currentSpeed);
    }
    /// <summary>
    /// Casts two rays along local down from points offset ±distanceFromCenter along local right,
    /// and returns true only when both end up with a hit.
    /// </summary>
    bool DoubleRaycastDown(MovementRayProperties movementRay, out RaycastHit2D leftHit, out RaycastHit2D rightHit)
    {
        Vector2 rightDownOrigin = transform.position + movementRay.originOffsetY * transform.up + movementRay.distanceFromCenter * transform.right;
        Vector2 leftDownOrigin = transform.position + movementRay.originOffsetY * transform.up - movementRay.distanceFromCenter * transform.right;

        leftHit = Physics2D.Raycast(leftDownOrigin, -transform.up, movementRay.rayLength, defaultTerrainLayerMask);
        rightHit = Physics2D.Raycast(rightDownOrigin, -transform.up, movementRay.rayLength, defaultTerrainLayerMask);

        // While moving, the side ray in the direction of travel replaces that side's down hit if
        // it strikes a wall. The averaged normal then tilts toward the wall, letting the crab
        // climb it.
        if (rb.velocity.sqrMagnitude > 0)
        {
            // A negative dot product means the velocity points toward local left.
            if (Vector2.Dot(rb.velocity.normalized, transform.right.normalized) < 0)
            {
                if (LeftRay())
                {
                    leftHit = LeftRay();
                }
            }
            else
            {
                if (RightRay())
                {
                    rightHit = RightRay();
                }
            }
        }
        // A RaycastHit2D converts to true only when it hit a collider.
        return leftHit && rightHit;
    }
    RaycastHit2D RightRay()
    {
        return Physics2D.Raycast(transform.position + horizontalRayProperties.originOffsetY * transform.up + transform.right * horizontalRayProperties.distanceFromCenter, transform.right, horizontalRayProperties.rayLength, defaultTerrainLayerMask);
    }

    RaycastHit2D LeftRay()
    {
        return Physics2D.Raycast(transform.position + horizontalRayProperties.originOffsetY * transform.up - transform.right * horizontalRayProperties.distanceFromCenter, -transform.right, horizontalRayProperties.rayLength, defaultTerrainLayerMask);
    }
    /// <summary>
    /// Averages the two normals: (0,1) and (1,0) give (0.5,0.5), a 45-degree tilt. RotateTowards
    /// limits each call's turn to maxRotationDegrees.
    /// </summary>
    void PositionOnTerrain(RaycastHit2D leftHitInfo, RaycastHit2D rightHitInfo, float maxRotationDegrees)
    {
        Vector3 newDir = (leftHitInfo.normal + rightHitInfo.normal) / 2;
        Vector3 newPosition = (leftHitInfo.point + rightHitInfo.point) / 2;

        Quaternion newRotate = Quaternion.FromToRotation(Vector3.up, newDir);
        Quaternion targetRotation = Quaternion.RotateTowards(transform.rotation, newRotate, maxRotationDegrees);

        // Only the z angle is applied, through the Rigidbody2D.
        rb.MoveRotation(targetRotation.eulerAngles.z);

        if (!stopped)
        {
            Movement();
        }
    }
    private void FixedUpdate()
    {
        RaycastHit2D leftHit;
        RaycastHit2D rightHit;
        if (DoubleRaycastDown(downRayProperties, out leftHit, out rightHit))
        {
            // The turn limit per physics step grows with speed: a total speed of 3 allows 9
            // degrees.
            PositionOnTerrain(leftHit, rightHit, (horSpeed + colCon.crabSpeedMod) * 3);
            // ProjectileRotation is turned off once both down rays find ground.
            if (projectileRotation.enabled)
            {
                DisableRotation();
            }
        }
        // It is also turned off when a side ray reaches a wall before both down rays hit.
        if (projectileRotation.enabled)
        {
            if (RightRay() || LeftRay())
            {
                DisableRotation();
            }
        }
    }
    void DisableRotation()
    {
        projectileRotation.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
        {
            return;
        }
        LayerMask layerMask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        // OR-ing the other object's layer bit leaves the mask unchanged only when that bit is
        // already set.
        if (layerMask == (layerMask | (1 << other.gameObject.layer)))
        {
            if (PhotonNetwork.IsConnected)
            {
                // The RPC runs the death sequence on every client; offline it is called directly.
                photonView.RPC("ShowDeathAndExplode", RpcTarget.All);
            }
            else
            {
                ShowDeathAndExplode();
            }
        }
    }
    void DeathAnim()
    {
        stopped = true;
        endAnim.enabled = true;
        moveAnim.enabled = false;
    }

    IEnumerator TimerDeathAnim()
    {
        // The death animation starts 0.35 s before the explosion time; a timeToExplosion of 3
        // gives 2.65 s.
        yield return new WaitForSeconds(colCon.timeToExplosion - 0.35f);
        DeathAnim();
    }
    [PunRPC]
    void ShowDeathAndExplode()
    {
        // StartCoroutine cannot run on an inactive object, so this call is skipped when the object
        // is inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_ShowDeathAndExplode());
        }
    }
    IEnumerator _ShowDeathAndExplode()
    {
        DeathAnim();

        yield return new WaitForSeconds(0.4f);
        // ExplosionWithEffect is not called when colCon's explosion collider is already enabled.
        if (!colCon.explosionCol.enabled)
            colCon.ExplosionWithEffect();
    }
    IEnumerator EnableTrigger()
    {
        yield return new WaitForSeconds(colCon.startDamageDelay);
        trigger.enabled = true;
    }

    /// <summary>
    /// Draws the same four rays in the editor, using the same origin and direction maths as the
    /// raycasts.
    /// </summary>
    void OnDrawGizmos()
    {
        MovementRayProperties movementRay;
        movementRay = downRayProperties;

        Vector2 rightOrigin = transform.position + movementRay.originOffsetY * transform.up + movementRay.distanceFromCenter * transform.right;
        Vector2 leftOrigin = transform.position + movementRay.originOffsetY * transform.up - movementRay.distanceFromCenter * transform.right;
        Gizmos.DrawRay(rightOrigin, -transform.up * movementRay.rayLength);
        Gizmos.DrawRay(leftOrigin, -transform.up * movementRay.rayLength);

        Gizmos.DrawRay(transform.position + horizontalRayProperties.originOffsetY * transform.up + transform.right * horizontalRayProperties.distanceFromCenter, transform.right * horizontalRayProperties.rayLength);
        Gizmos.DrawRay(transform.position + horizontalRayProperties.originOffsetY * transform.up - transform.right * horizontalRayProperties.distanceFromCenter, -transform.right * horizontalRayProperties.rayLength);
    }
}
