// Stand-in for UnityEngine's ParticleSystem (main, shape and texture sheet modules as data): no particles
// are drawn. A system records play and stop; it plays when its object becomes active if it plays on
// awake, and a non-looping one stops when its duration has passed. When it stops, its stop action runs:
// Callback sends OnParticleSystemStopped to its object, Disable deactivates it, Destroy destroys it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> all = new List<ParticleSystem>();

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private ParticleSystemStopAction m_StopAction;
        [SerializeField] private float m_StartRotation;
        [SerializeField] private float m_ShapeRadius = 1f;
        [SerializeField] private float m_StartFrame;

        private bool playing;
        private bool paused;
        private bool stopping;
        private float playTime;
        private bool wasActive;

        public ParticleSystem()
        {
            all.Add(this);
        }

        /// <summary>
        /// Only the constant mode exists in this stub. Unity's MinMaxCurve also has curve and
        /// random-range modes.
        /// </summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Looping; } set { ps.m_Looping = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public ParticleSystemStopAction stopAction { get { return ps.m_StopAction; } set { ps.m_StopAction = value; } }

            /// <summary>Radians.</summary>
            public MinMaxCurve startRotation { get { return ps.m_StartRotation; } set { ps.m_StartRotation = value.constant; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float radius { get { return ps.m_ShapeRadius; } set { ps.m_ShapeRadius = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem ps;

            internal TextureSheetAnimationModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve startFrame { get { return ps.m_StartFrame; } set { ps.m_StartFrame = value.constant; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing && !paused; } }

        /// <summary>Seconds since it started playing.</summary>
        public float time { get { return playTime; } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.gameObject.activeInHierarchy)
                {
                    if (!ps.playing)
                    {
                        ps.playTime = 0f;
                    }
                    ps.playing = true;
                    ps.paused = false;
                    ps.stopping = false;
                }
            }
        }

        /// <summary>
        /// stopBehavior is ignored in this stub. The system is marked stopping, and at the next
        /// Step it counts as stopped and runs its stop action. In Unity, StopEmitting keeps it
        /// playing until its last particles die, and StopEmittingAndClear removes them at once.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.playing || ps.paused)
                {
                    ps.stopping = true;
                }
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.paused = ps.playing;
            }
        }

        /// <summary>Removes the particles; play state is kept.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        /// <summary>Runs the systems' clocks: plays on awake, ends non-looping systems after their
        /// duration, runs the stop actions of those that stopped.</summary>
        internal static void Step(float dt)
        {
            all.RemoveAll(ps => ps == null);
            foreach (ParticleSystem ps in all.ToArray())
            {
                if (ps == null || ps.gameObject == null)
                {
                    continue;
                }
                if (!ps.gameObject.activeInHierarchy)
                {
                    ps.wasActive = false;
                    ps.playing = false;
                    ps.paused = false;
                    ps.stopping = false;
                    continue;
                }
                if (!ps.wasActive)
                {
                    ps.wasActive = true;
                    if (ps.m_PlayOnAwake && !ps.playing)
                    {
                        ps.Play(false);
                    }
                }
                if (ps.playing && !ps.paused && !ps.stopping)
                {
                    // On a looping system playTime keeps growing past the duration, so time does
                    // too. Unity's time wraps back to zero at each loop.
                    ps.playTime += dt * ps.m_SimulationSpeed;
                    if (!ps.m_Looping && ps.playTime >= ps.m_Duration)
                    {
                        ps.stopping = true;
                    }
                }
                if (ps.stopping)
                {
                    ps.playing = false;
                    ps.paused = false;
                    ps.stopping = false;
                    ps.RunStopAction();
                }
            }
        }

        private void RunStopAction()
        {
            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Callback:
                    gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
                    break;
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
            }
        }
    }
}
