// Stand-in for UnityEngine's animation (Animator, RuntimeAnimatorController, AnimatorStateInfo,
// AnimatorClipInfo, AnimationClip): no state machine runs. An Animator records the triggers and
// parameters it is given and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_Name;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;

        public AnimationClip clip { get { return m_Clip; } }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;

        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private int state;
        private float stateTime;
        private AnimationClip stateClip;

        /// <summary>A fixed hash of the name (FNV-1a), the same in every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "")
                {
                    h = (h ^ c) * 16777619;
                }
                int hash = (int)h;
                names[hash] = name;
                return hash;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// A trigger stays set until ResetTrigger or Rebind. In Unity, a transition that uses the
        /// trigger also clears it.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }

        /// <summary>A trigger reads as a bool that is true while it is set, as in Unity.</summary>
        public bool GetBool(string name)
        {
            int id = StringToHash(name);
            bool value;
            return triggers.Contains(id) || (bools.TryGetValue(id, out value) && value);
        }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }

        /// <summary>
        /// An unknown name gives 0 here with no message, and GetInteger and GetBool do the same
        /// with 0 and false. Unity logs that the parameter does not exist.
        /// </summary>
        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(StringToHash(name), out value) ? value : 0f;
        }

        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(StringToHash(name), out value) ? value : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// The layer argument is ignored, and normalizedTime never moves after Play sets it. Unity
        /// plays the state on the given layer and advances its time every frame.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != state || stateClip == null)
            {
                string name;
                stateClip = new AnimationClip();
                stateClip.name = names.TryGetValue(stateNameHash, out name) ? name : stateNameHash.ToString();
            }
            state = stateNameHash;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>Back to the start: parameters and the played state are forgotten.</summary>
        public void Rebind()
        {
            triggers.Clear();
            bools.Clear();
            floats.Clear();
            ints.Clear();
            state = 0;
            stateTime = 0f;
            stateClip = null;
        }

        /// <summary>
        /// layerIndex is ignored, so every layer reports the one state that was played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = state, m_NormalizedTime = stateTime };
        }

        /// <summary>One clip, named after the state it was told to play ("" before any).</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (stateClip == null)
            {
                stateClip = new AnimationClip();
            }
            return new[] { new AnimatorClipInfo { m_Clip = stateClip } };
        }
    }
}
