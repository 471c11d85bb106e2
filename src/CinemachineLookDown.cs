/*
 * Cinemachine extension that lowers the camera when the local player drops below a height. It
 * caches the player's Rigidbody2D the first time the player instance exists. In the Body stage it
 * eases a vertical offset toward zero or -maxDownOffset and adds it as a position correction. The
 * last offset is kept in per-camera extra state.
 */
using UnityEngine;
using Cinemachine;
using System.Runtime.CompilerServices;
using Person;


[AddComponentMenu("")] // Hide in menu
[ExecuteAlways]
[SaveDuringPlay]
[DocumentationSorting(DocumentationSortingAttribute.Level.UserRef)]
public class CinemachineLookDown : CinemachineExtension {

    public float downVelOffset;

    public float yToCheck;

    [Range(0f, 1f)]
    public float lerpSpeed;

    [Range(0f, 20f)]
    public float maxDownOffset;

    Rigidbody2D rb;

    public float getBackSpeed;



    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage, ref CameraState state,
        float deltaTime)
    {
        VcamExtraState extraState = GetExtraState<VcamExtraState>(vcam);

        //launch on Photon instance to get Body rigidbody
        if (Player.LocalPlayerInstance!=null && rb == null)
        {
            rb = Person.Player.LocalPlayerInstance.GetComponent<Rigidbody2D>();
            //Smooth
            extraState.m_previousFramePos = state.RawPosition;
            extraState.prevDeltaY = 0;
        }

        if (stage == CinemachineCore.Stage.Body && rb!=null)
        {
            float offset;
            if(rb.transform.position.y> yToCheck)
            {
                offset = 0;
            }
            else
            {
                offset = -maxDownOffset;
            }
            // Eases by a fixed fraction on each call: with maxDownOffset 4 and lerpSpeed 0.1 the
            // offset goes 0, -0.4, -0.76, and it moves back toward 0 once the player rises above
            // yToCheck.
            var deltaY = Mathf.Lerp(extraState.prevDeltaY, offset, lerpSpeed);
            state.PositionCorrection += new Vector3(0, deltaY, 0);
            extraState.prevDeltaY = deltaY;
        }
    }

    class VcamExtraState
    {
        public Vector3 m_previousFramePos;
        public float prevDeltaY = 0;

    }
}
