/*
 * Once at start, sets the rigidbody's centre of mass (local to the rigidbody) at the massPoint
 * transform's position.
 */
using UnityEngine;

public class PointOfMass : MonoBehaviour
{
	public Transform massPoint;
	public Rigidbody2D rb;

	void Start()
    {
        rb.centerOfMass = rb.transform.InverseTransformPoint(massPoint.position);
    }
}
