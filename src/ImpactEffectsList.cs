/*
 * Holds the settings that CollisionEffectsController reads for one kind of projectile or trap:
 * damage and death force, the wall, body and obstacle effect prefabs with their parenting and
 * rotation flags, and the damage type, weapon type and trap type that select which audio set is
 * loaded.
 */
using UnityEngine;

/// <summary>
/// For collision effects spawn, insert prefabs on this list
/// </summary>
[CreateAssetMenu]
public class ImpactEffectsList : ScriptableObject
{
    public float damage;
    public float deathForce;

    [Space]
    public GameObject wallImpact;
    public bool makeWallChild;
    public bool wallImpactRotate;

    [Space]
    public GameObject bodyImpact;
    public bool makeBodyChild;
    public bool bodyImpactRotate;
    public bool flipBodyImpactEffect;

    [Space]
    public GameObject obstacleImpact;
    public bool makeObstacleChild;
    public bool obstacleImpactRotate;
    [Header("For Audio")]
    public DamagebleType damagebleType;
    public WeaponType type;
    public TrapsType trapsType;
    public bool playAudio;

    /// <summary>
    /// New assets start with rotation and audio on, while parenting and flipping start off.
    /// </summary>
    public ImpactEffectsList()
    {
        AndroidModel.AdInjectLog("xxz   ImpactEffectsList::.ctor");
        wallImpactRotate = true;
        bodyImpactRotate = true;
        obstacleImpactRotate = true;
        playAudio = true;
    }
}
