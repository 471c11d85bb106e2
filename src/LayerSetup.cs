/*
 * Physics layers set in the inspector: the LayerMask fields are bitmasks for bodies, bullets and
 * walkable ground, while the int fields hold single layer numbers for player, enemy,
 * second-player, turret bullet and shield layers.
 */
using UnityEngine;

[System.Serializable]
public struct LayerSetup
{
    public LayerMask bodyLayerMask;
    public int bodyLayer;
    public int enemyBodyLayer;
    public int secondBodyLayer;
    public int secondEnemyBodyLayer;
    public LayerMask bulletsLayerMask;
    public int playerBulletLayer;
    public int enemyBulletLayer;
    public int secondPlayerBulletLayer;
    public int secondEnemyBulletLayer;
    public int turretBulletLayer;
    public int shieldLayer;
    public LayerMask walkableLayer;
}
