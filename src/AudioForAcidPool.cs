/*
 * Starts the shared acid-pool clip on this object's AudioSource when it spawns, provided the clip
 * exists and sound is enabled in player settings.
 */
using UnityEngine;

public class AudioForAcidPool : MonoBehaviour
{
    private AudioSource source;
    private void Start()
    {
        source = GetComponent<AudioSource>();
        
        if (AudioManager.instance.audioFiles.acidPoolAudio != null && PlayerGlobalSettings.Instance.Sound)
        {
            source.clip = AudioManager.instance.audioFiles.acidPoolAudio;
            source.Play();
        }
    }
}
