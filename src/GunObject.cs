/*
 * A gun's data: its kind, how it fires (one shot per fireRate, or a burst of shotsToCooldown shots
 * and then cooldownTime), its spread, bullet and bullet speed, or for a line gun the line's push,
 * and the length of its aiming line. GunController and AimController read it.
 */
using UnityEngine;

[CreateAssetMenu]
public class GunObject : ScriptableObject
{
    /// <summary>
    /// oneShot fires every fireRate seconds; hasCooldown fires a burst, then cools down.
    /// </summary>
    public enum type
    {
        oneShot,
        hasCooldown
    }

    /// <summary>
    /// basic bullets fly at bulletSpeed; a line bullet draws a line that pushes with lineForce.
    /// </summary>
    public enum btype
    {
        basic,
        line
    }

    public WeaponType weaponType;
    public type shootType;
    public btype bulletType;

    [Header("Fire")]
    public float fireRate;
    /// <summary>
    /// How long the trigger is held before the first shot.
    /// </summary>
    public float shootDelayTime;
    public float cooldownTime;
    public int shotsToCooldown;
    /// <summary>
    /// Bullets per shot.
    /// </summary>
    public int burstAmount;
    /// <summary>
    /// Each bullet turns by a random angle within plus or minus this.
    /// </summary>
    public float halfSpreadAngle;

    [Header("Bullet")]
    public CollisionEffectsController bullet;
    public float bulletSpeed;
    public float lineForce;
    public GameObject shellPrefab;

    [Header("Aim")]
    public float aimLength;
}
