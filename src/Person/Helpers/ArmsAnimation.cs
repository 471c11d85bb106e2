using UnityEngine;

namespace Person.Helpers
{
    /// <summary>
    /// The elbows of a fighter and their angle limits facing right (normal) and left (flip);
    /// GunPosition applies one pair or the other through ChangeJointLimit when the hands turn.
    /// </summary>
    [System.Serializable]
    internal class ArmsAnimation
    {
        [SerializeField] internal HingeJoint2D[] elbowJoints;
        [SerializeField] internal float elbowNormalMin;
        [SerializeField] internal float elbownNormalMax;
        [SerializeField] internal float elbowFlipMin;
        [SerializeField] internal float elbowFlipMax;
    }
}
