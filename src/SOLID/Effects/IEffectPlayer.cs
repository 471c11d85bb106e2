using UnityEngine;

namespace SOLID.Effects
{
    /// <summary>
    /// Проигрыватель эффекта.
    /// </summary>
    public interface IEffectPlayer
    {
        void PlayEffect();
        bool IsPlaying();
        /// <summary>
        /// Проигрывает эффект до конца, затем выключает go.
        /// </summary>
        void PlayEnd(GameObject go);
    }
}
