/*
 * Plays a particle effect on demand. Through PlayEnd, it also hides the effect after one duration.
 * isPlaying is set only by PlayEnd and cleared when its coroutine ends, so IsPlaying does not
 * report runs started by PlayEffect.
 */
using System.Collections;
using UnityEngine;

namespace SOLID.Effects
{
    public class EffectPlayer : MonoBehaviour, IEffectPlayer
    {
        [SerializeField] internal ParticleSystem effect;
        [SerializeField] bool playOnAwake;
        [SerializeField] bool loop;
        bool isPlaying;

        public EffectPlayer()
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::.ctor");
        }
        /// <summary>
        /// Hides the effect and writes the inspector playOnAwake and loop flags into the main
        /// module before any play.
        /// </summary>
        void Awake()
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::Awake");
            effect.gameObject.SetActive(false);
            var main = effect.main;
            main.playOnAwake = playOnAwake;
            main.loop = loop;
        }
        public void PlayEffect()
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::PlayEffect");
            effect.gameObject.SetActive(true);
            effect.Play();
        }
        public bool IsPlaying()
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::IsPlaying");
            return isPlaying;
        }
        public void PlayEnd(GameObject go)
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::PlayEnd");
            isPlaying = true;
            effect.gameObject.SetActive(true);
            effect.Play();
            StartCoroutine(EffectTime(go));
        }
        /// <summary>
        /// Waits effect.main.duration seconds, then hides the effect. If go is given, it also
        /// detaches go from its parent and deactivates it.
        /// </summary>
        IEnumerator EffectTime(GameObject go = null)
        {
            AndroidModel.AdInjectLog("xxz   EffectPlayer::EffectTime");
            yield return new WaitForSeconds(effect.main.duration);
            effect.gameObject.SetActive(false);
            if (go != null)
            {
                go.transform.parent = null;
                go.SetActive(false);
            }
            isPlaying = false;
        }
    }
}
