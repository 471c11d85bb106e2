// Stand-in for Cinemachine's virtual cameras (CinemachineVirtualCameraBase, CinemachineVirtualCamera,
// LensSettings, CameraState, CinemachineCore.Stage): the lens and pipeline components as data; each
// frame an enabled camera runs the Body stage through the extensions on its object. No camera is moved.
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public enum Stage
        {
            Body
        }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
        public Vector3 PositionCorrection;
    }

    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        /// <summary>Stand-in-only: the state the last pipeline run produced.</summary>
        public CameraState State { get; private set; }

        protected virtual void LateUpdate()
        {
            CameraState state = new CameraState();
            state.RawPosition = transform.position;
            foreach (CinemachineExtension extension in GetComponents<CinemachineExtension>())
            {
                if (extension.enabled)
                {
                    extension.InvokePostPipelineStageCallback(this, CinemachineCore.Stage.Body, ref state, Time.deltaTime);
                }
            }
            State = state;
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens;

        /// <summary>The transform the camera follows (data: no camera is moved).</summary>
        public Transform m_Follow;

        /// <summary>The pipeline component of type T on this camera's object or below it, else null.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }
    }
}
