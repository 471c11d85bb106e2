/*
 * Serializable Inspector records that pair a trap type or weapon type with its audio clips: one
 * damage clip per trap, and for each turret or gun a shot clip plus impact clips for wall,
 * obstacle and body.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class TrapAudioFiles
{
	public TrapsType type;
	public AudioClip damageClip;
}

[System.Serializable]
public class TurretAudioFiles
{
	public WeaponType type;
	public AudioClip shootAudio;
	public AudioClip wallImpactAudio;
	public AudioClip obstacleImpactAudio;
	public AudioClip bodyImpactAudio;
}

[System.Serializable]
public class GunAudioFiles
{
	public WeaponType type;
	public AudioClip shootAudio;
	public AudioClip wallImpactAudio;
	public AudioClip obstacleImpactAudio;
	public AudioClip bodyImpactAudio;
}
