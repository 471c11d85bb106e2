/*
 * Plays the achievement clip through AudioManager's UI mixer when PlaySound is called.
 */
using UnityEngine;

public class PlayAchievementSound : MonoBehaviour
{

    public void PlaySound()
    {
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.achievementAudio);
    }
}
