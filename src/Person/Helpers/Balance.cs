using UnityEngine;

namespace Person.Helpers
{
    /// <summary>
    /// Keeps a fighter's chest upright: each physics step the chest turns part of the way back to
    /// its upright angle. The chest is also the body that walking, jumps, boosts, punches and
    /// trampolines push.
    /// </summary>
    [System.Serializable]
    internal class Balance
    {
        #region Variables
        [SerializeField] internal Rigidbody2D chestRb;
        [SerializeField] internal float targetRotation;
        /// <summary>
        /// Share of the way back per second: with 10 at 50 steps a second, each step turns the chest a
        /// fifth of the way.
        /// </summary>
        [SerializeField] internal float force = 10f;
        #endregion

        internal void KeepUpright()
        {
            chestRb.MoveRotation(Mathf.LerpAngle(chestRb.rotation, targetRotation, force * Time.fixedDeltaTime));
        }
    }
}
