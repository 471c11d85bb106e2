/*
 * Holds audio clip references for the game, grouped under inspector headers, in an asset created
 * from the Data menu. Most clips are read directly as fields. Gun, turret and trap sounds are
 * looked up by their type enum. Background themes are found by matching a scene name against a
 * prefix on each entry.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Audio Data", order = 1)]
public class AudioFiles : ScriptableObject {
    [Header("BackGround Audio")]
    public AudioClip endSiren;
    public float sirenDrumsDelay;
    public AudioClip endDrums;
    public AudioClip winAudio;
    public AudioClip loseAudio;
    public AudioClip loadSceneBG;
    public BgAudio[] bgAudio;
    
    [Header("Character Audio")]
    
    public AudioClip shieldPickUp;
    public AudioClip firstAidPickUp;
    
    public AudioClip jumpAudio;
    
    public AudioClip deathAudio;
    public AudioClip damageAudio;
    
    [Header("UI audio")]
    public AudioClip addRewardForQuest;
    public AudioClip addRewardForAchievement;
    public AudioClip homeButton;
    public AudioClip fightButton;
    public AudioClip waitCharacters;
    public AudioClip selectSound;
    public AudioClip buttonMenuAndSettingsClick;
    public AudioClip scrolling;
    public AudioClip turnSoundOn;
    public AudioClip turnSoundOff;
    public AudioClip slidePlane;
    public AudioClip backButton;
    public AudioClip click;
    public AudioClip addEnergy;
    public AudioClip addCoins;
    public AudioClip addSouls;
    public AudioClip removeCoins;
    public AudioClip removeSouls;
    public AudioClip notEnoughtCoins;
    public AudioClip notEnoughSouls;
    public AudioClip startTimerSecond;
    public AudioClip startTimerEnd;
    public AudioClip achievementAudio;
    public AudioClip startGameClick;
    
    [Header("Roulette")] 
    public AudioClip rouletteCellAudio;
    public AudioClip roulettePrizeAudio;
    
    [Header("Game Over")]
    public AudioClip flawless;
    public AudioClip gameOverChestOpenWin;
    public AudioClip gameOverChestOpenLose;
    
    
    [Header("Objects Audio")]
    public AudioClip barrelExplosion;
    public AudioClip trampolineAudio;
    public AudioClip objectDestroy;
    public AudioClip otherObjectDestroy;
    public AudioClip activateTurret;
    
    [Header("Gun Audio")] 
    public AudioClip firstBlood;
    public AudioClip punchAudio;
    public AudioClip[] punches;
    public AudioClip takeGunAudio;
    public AudioClip shellAudio;
    public AudioClip laserOverload;
    public AudioClip acidPoolAudio;
    public GunAudioFiles[] gunAudioList;
    public TurretAudioFiles[] turretAudioList;
    public TrapAudioFiles[] trapAudioList;
    
    /// <summary>
    /// Scans gunAudioList in order and returns the first entry whose type matches, so any later
    /// entry with the same type is never reached. Returns null when no entry matches.
    /// </summary>
    public GunAudioFiles GetAudioByEnum(WeaponType type) {
        foreach (GunAudioFiles item in gunAudioList) {
            if (type == item.type) {
                return item;
            }
        } 
        return null;
    }

    /// <summary>
    /// System.Array.Find returns the first match in array order, or the default value of
    /// TrapAudioFiles when no entry has this type.
    /// </summary>
    public TrapAudioFiles GetTrapAudioByEnum(TrapsType type) {
        return System.Array.Find(trapAudioList, element => element.type == type);
    }

    /// <summary>
    /// Turret sounds are keyed by WeaponType like gun sounds but are kept in a separate list, so
    /// the same weapon type can resolve to different clips here than in gunAudioList.
    /// </summary>
    public TurretAudioFiles GetTurretAudioByEnum(WeaponType type) {
        return System.Array.Find(turretAudioList, element => element.type == type);
    }

    /// <summary>
    /// Walks bgAudio in array order and returns the theme of the first entry whose prefix begins
    /// the given scene name. A shorter prefix listed earlier therefore shadows a longer one listed
    /// later: with prefixes "Lev" then "Level", scene "Level2" gets the "Lev" theme. Returns null
    /// when no prefix matches.
    /// </summary>
    public AudioClip GetBgTheme(string name) {
        foreach (var pair in bgAudio) {
            if (name.StartsWith(pair.sceneNameStartsWith)) {
                return pair.bgTheme;
            }
        }

        return null;
    }
}
