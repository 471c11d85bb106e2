// Stand-in for Cinemachine's pipeline components, target group, extensions, impulse source and editor
// attributes: plain data; an extension's callback is called by its virtual camera (CinemachineVirtualCamera.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_MinimumOrthoSize;
        public float m_MaximumOrthoSize;
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        private Dictionary<CinemachineVirtualCameraBase, object> extraStates = new Dictionary<CinemachineVirtualCameraBase, object>();

        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        /// <summary>The extension's own state kept for one camera, created on first use.</summary>
        public T GetExtraState<T>(CinemachineVirtualCameraBase vcam) where T : class, new()
        {
            object extra;
            if (!extraStates.TryGetValue(vcam, out extra) || !(extra is T))
            {
                extra = new T();
                extraStates[vcam] = extra;
            }
            return (T)extra;
        }

        // Stand-in-only: lets the virtual camera run this extension's stage callback.
        internal void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        /// <summary>Stand-in-only: how many impulses this source generated (no camera listens).</summary>
        public int GeneratedImpulses { get; private set; }

        public void GenerateImpulse()
        {
            GeneratedImpulses++;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SaveDuringPlayAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DocumentationSortingAttribute : Attribute
    {
        public enum Level
        {
            UserRef
        }

        public DocumentationSortingAttribute(Level category)
        {
        }
    }
}
