// Stand-in for UnityEngine's audio (AudioSource, AudioClip): silent. A source that plays records it and
// stays isPlaying for its clip's length (in unscaled game time, as Unity's audio ignores timeScale) unless
// it loops; one-shots count too. Also EngineLoop.MediaStep, the time-based bookkeeping of audio,
// particle systems and web requests.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        static partial void MediaStep(float dt)
        {
            AudioSource.Step(Time.unscaledDeltaTime);
            ParticleSystem.Step(dt);
            Networking.UnityWebRequest.Step();
        }
    }

    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>Seconds (0 for a blank clip).</summary>
        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> all = new List<AudioSource>();

        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        private bool playing;
        private bool paused;
        private float delay;
        private float position;
        private readonly List<float> oneShots = new List<float>();
        private bool wasActive;

        public AudioSource()
        {
            all.Add(this);
        }

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        /// <summary>Playback position in seconds.</summary>
        public float time { get { return position; } set { position = Mathf.Max(0f, value); } }

        public bool isPlaying
        {
            get { return (playing && !paused) || oneShots.Count > 0; }
        }

        public void Play()
        {
            // A disabled or inactive source returns here without a message, whereas Unity logs a
            // warning that a disabled audio source cannot play.
            if (!isActiveAndEnabled || m_Clip == null)
            {
                return;
            }
            playing = true;
            paused = false;
            delay = 0f;
            position = 0f;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            this.delay = Mathf.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity scales the one-shot's loudness by it;
        /// here only the clip's length is recorded, so the one-shot counts towards isPlaying until
        /// that length has run out.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (isActiveAndEnabled && clip != null)
            {
                oneShots.Add(clip.length);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            oneShots.Clear();
        }

        public void Pause()
        {
            paused = playing;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>Runs the sources' clocks; a source that has become active plays if it plays on awake,
        /// one that has gone inactive or disabled stops.</summary>
        internal static void Step(float dt)
        {
            all.RemoveAll(s => s == null);
            foreach (AudioSource s in all.ToArray())
            {
                bool active = s.isActiveAndEnabled;
                if (!active)
                {
                    if (s.wasActive)
                    {
                        s.Stop();
                    }
                    s.wasActive = false;
                    continue;
                }
                if (!s.wasActive)
                {
                    s.wasActive = true;
                    if (s.m_PlayOnAwake && !s.playing)
                    {
                        s.Play();
                        continue;
                    }
                }
                s.Advance(dt);
            }
        }

        private void Advance(float dt)
        {
            // Mathf.Abs makes a negative pitch move the clock forward at the same rate, whereas
            // Unity plays the clip backwards; the countdown from PlayDelayed below uses dt alone,
            // so pitch does not shorten the delay.
            float step = dt * Mathf.Abs(m_Pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= step;
                if (oneShots[i] <= 0f)
                {
                    oneShots.RemoveAt(i);
                }
            }
            if (!playing || paused)
            {
                return;
            }
            if (delay > 0f)
            {
                delay -= dt;
                return;
            }
            float length = m_Clip != null ? m_Clip.length : 0f;
            position += step;
            if (position < length)
            {
                return;
            }
            if (m_Loop)
            {
                position = length > 0f ? position % length : 0f;
            }
            else
            {
                playing = false;
                position = 0f;
            }
        }
    }
}
