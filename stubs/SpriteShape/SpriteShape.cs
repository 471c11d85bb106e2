// Stand-in for Unity's 2D sprite shapes (UnityEngine.U2D SpriteShapeController, Spline): the spline's
// control points as data; baking the collider copies them into the object's EdgeCollider2D. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    [Serializable]
    public class Spline
    {
        [SerializeField]
        private List<Vector3> points = new List<Vector3>();

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }

        public void InsertPointAt(int index, Vector3 point)
        {
            points.Insert(index, point);
        }

        // Stand-in-only: the control points in order, for baking the collider.
        internal List<Vector3> Points
        {
            get
            {
                return points;
            }
        }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        [SerializeField]
        private Spline m_Spline = new Spline();

        public Spline spline
        {
            get
            {
                return m_Spline;
            }
        }

        /// <summary>Gives the object's EdgeCollider2D (if any) the spline's points.</summary>
        public void BakeCollider()
        {
            EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
            if (edge == null)
            {
                return;
            }
            Vector2[] edgePoints = new Vector2[m_Spline.Points.Count];
            for (int i = 0; i < edgePoints.Length; i++)
            {
                edgePoints[i] = m_Spline.Points[i];
            }
            edge.points = edgePoints;
        }
    }
}
