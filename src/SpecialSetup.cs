/*
 * Tuning for each hero's special ability, grouped by inspector header: hit counts and shield
 * prefabs, shield absorb, health and enable threshold, poison damage, rate and duration, bonus
 * health and shield time, raycast length, cooldown and hammer lifetime, teleport effects, move
 * time and check cycles, and healing amount and interval.
 */
using UnityEngine;

[System.Serializable]
public struct SpecialSetup
{
    [Header("WonderWoman")]
    public int hitsToBlock;
    public GameObject wwShield;
    
    [Header("AquaMan")] 
    public float shieldAbsorb;
    public float shieldHealth;
    public float healthToEnable;
    public GameObject shield;
    public GameObject shieldHit;
    
    [Header("Poison Ivy")] 
    public float damage;
    public float rate;
    public float timeEnabled;
    
    [Header("Herald")] 
    public GameObject witcherShieldPrefab;
    public float witcherHealthBonus;
    public float witcherShieldTime;
    
    [Header("HarleyQueen")] 
    public float raycastLength;
    public float harleyHitCooldown;
    public float hammerLiveTime;
    public GameObject harleyGround;
    public GameObject harleyHit;
    
    [Header("Rick")] 
    public GameObject teleport;
    public GameObject portalExpl;
    public float rickMoveTime;
    public int cyclesToCheck;
    
    [Header("Deadpool")] 
    public float hpToHeal;
    public float healDeltaTime;
}
