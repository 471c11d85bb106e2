// Stand-in for the Anima2D skeletal animation library (Bone2D, IkSolver2D, SolverPose, SpriteMeshInstance):
// bones and solver poses as data; the game's IkSolver2DLimb supplies the solving. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Anima2D
{
    public class Bone2D : MonoBehaviour
    {
        public float length;
    }

    [Serializable]
    public class SolverPose
    {
        public Bone2D bone;
        public Quaternion solverRotation = Quaternion.identity;
    }

    [Serializable]
    public abstract class IkSolver2D
    {
        public Bone2D rootBone;
        public List<SolverPose> solverPoses = new List<SolverPose>();
        public Vector3 targetPosition;

        protected abstract void DoSolverUpdate();
    }

    public class SpriteMeshInstance : MonoBehaviour
    {
        public string sortingLayerName;
    }
}
