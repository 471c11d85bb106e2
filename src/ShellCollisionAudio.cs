/*
 * Plays the shared shell-casing clip for the first soundToPlay particle collisions after each
 * enable, so a burst of casings makes only a limited number of clinks.
 */
using UnityEngine;

public class ShellCollisionAudio : MonoBehaviour
{
    private AudioSource source;
    public int soundToPlay;
    private int played;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        played = 0;
    }

    private void OnParticleCollision(GameObject other)
    {
        if (played < soundToPlay)
        {
            if (AudioManager.instance.audioFiles.shellAudio != null && PlayerGlobalSettings.Instance.Sound)
            {
                source.PlayOneShot(AudioManager.instance.audioFiles.shellAudio);
            }
                
            // Counted even when sound is off, so the cap tracks collisions rather than sounds
            // played.
            played++;
        }
    }
}
