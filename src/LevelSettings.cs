/*
 * Designer-edited asset holding tuning values for rounds, multiplayer, aiming, melee, sharing,
 * notifications, specials and upgrades. GlobalController holds it as gameSettings, and SocialShare
 * reads the share text and post link from it. Only roundTime has a code default, 60 seconds
 * according to its tooltip; the other numeric fields default to zero and reference fields to null
 * until they are set in the asset.
 */
using Ragdoll.Upgrades;
using UnityEngine;
using VoxelBusters.ReplayKit;

[CreateAssetMenu]
public class LevelSettings : ScriptableObject
{
    #region Variables

    [Tooltip("The time for the round")] public float roundTime = 60f;
    public float energyCheckTime;
    public float coinAnimationTime;
    public float soulAnimationTime;
    public float delayBeforeSceneLoad;
    public int effectsForScreenshot1;
    public int effectsForScreenshot2;

    public float disableGunTime;
    public float trampolineCooldown;

    public GameObject healEffect;
    public GameObject damageEffect;

    public BotLevels botLevels;

    public LevelPack pvpLevels;

    [Header("MultiPlayer setup")] public float timeToLoadSingle;
    public string OverallMultiVersion;
    public bool changeRate;
    public int sendRate;
    public int sendRateOnSerialize;
    public bool showPing;
    public float photonTimeOut;

    [Header("Aim assist")] public float distanceToCheck;
    public float assistAngle;


    [Header("Aim Setup")] public AimSettings aimSettings;

    [Header("Punch")] public float punchDamage;
    public float punchDeathForce;
    public GameObject punchEffect;
    public float punchForce;
    public Vector2 dropGunForce;
    public float dropChance;
    public float takeCooldown;
    public float knuckleRadius;
    public float meleeCooldown;
    public float charStopTimer;

    [Header("Share")] public string facebookLinkText;
    public string instagramText;

    /// <summary>
    /// Rebuilt on every read by appending Application.identifier to the fixed store-page address,
    /// so it always follows the package id of the running build rather than a stored value.
    /// </summary>
    public string facebookPostLink
    {
        get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
    }
    
    [Header("Notifications")] public Notifications notifications;

    [Header("Specials")] public SpecialSetup specials;

    [Header("LayerMask setup")] public LayerSetup layerMask;

    [Header("Upgrades")] public UpgradeSettings upgradeSettings;

    [Header("Shield Effects")] public ShieldEffects shieldEffects;
    #endregion
}
