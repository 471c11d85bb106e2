/*
 * Makes the legs walk by pushing each leg's rigidbody along its local right axis at the knee, with
 * a force read from a shared curve. Each leg keeps its own animTime, so different startTime values
 * put the legs out of phase. InitializeLegs sets those start times. Each MoveLegs call advances
 * time by one fixed step.
 */
using UnityEngine;

namespace Person.Helpers
{
    [System.Serializable]
    internal class LegsAnimation
    {
        #region Variables
        [SerializeField] internal Leg rightLeg;
        [SerializeField] internal Leg leftLeg;

        [Header("Animation Variables")]
        [SerializeField] internal AnimationCurve forceCurve;
        [SerializeField] internal float force = 80f;
        [SerializeField] internal float timeMod = 3f;
        #endregion

        internal bool flip;

        internal void InitializeLegs()
        {
            rightLeg.animTime = rightLeg.startTime;
            leftLeg.animTime = leftLeg.startTime;
        }

        internal void FlipLegs(bool _flip)
        {
            flip = _flip;
        }

        internal void MoveLegs()
        {
            // With timeMod 3 and a fixedDeltaTime of 0.02, each call advances the curve by 0.06.
            // Past the last key, the curve's wrap mode decides the value.
            rightLeg.animTime += Time.fixedDeltaTime * timeMod;
            leftLeg.animTime += Time.fixedDeltaTime * timeMod;
            // Flipping reverses each push to the leg's negative right axis. The knee position is
            // kept the same.
            if (!flip)
            {
                rightLeg.rb.AddForceAtPosition((Vector2)rightLeg.rb.transform.right *
                       forceCurve.Evaluate(rightLeg.animTime) * force, rightLeg.knee.position);
                leftLeg.rb.AddForceAtPosition((Vector2)leftLeg.rb.transform.transform.right *
                       forceCurve.Evaluate(leftLeg.animTime) * force, leftLeg.knee.position);
            }
            else
            {
                rightLeg.rb.AddForceAtPosition((Vector2)(-rightLeg.rb.transform.transform.right) *
                       forceCurve.Evaluate(rightLeg.animTime) * force, rightLeg.knee.position);
                leftLeg.rb.AddForceAtPosition((Vector2)(-leftLeg.rb.transform.transform.right)*
                       forceCurve.Evaluate(leftLeg.animTime) * force, leftLeg.knee.position);
            }
        }
    }
}
