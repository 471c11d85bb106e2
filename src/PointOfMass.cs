/*
 * Once at start, sets the rigidbody's centre of mass from the massPoint transform's position.
 */
using UnityEngine;

public class PointOfMass : MonoBehaviour
{
	public Transform massPoint;
	public Rigidbody2D rb;

	void Start()
    {
        rb.centerOfMass = massPoint.position;
    }
}
