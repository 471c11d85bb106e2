/*
 * Gives the body one impulse when it starts. The force is applied at forcePoint, which falls back
 * to the object's own transform, so an off-centre point also adds spin.
 */
using UnityEngine;

public class ChainImpulse : MonoBehaviour
{
    public Vector2 force;

    public Transform forcePoint;

    Rigidbody2D rb;

    public ChainImpulse()
    {
        AndroidModel.AdInjectLog("xxz   " + "ChainImpulse" + "::" + ".ctor");
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   " + "ChainImpulse" + "::" + "Start");

        if (forcePoint == null) forcePoint = transform;
        rb = GetComponent<Rigidbody2D>();

        rb.AddForceAtPosition(force, forcePoint.position, ForceMode2D.Impulse);
    }

    void OnDrawGizmosSelected()
    {
        AndroidModel.AdInjectLog("xxz   " + "ChainImpulse" + "::" + "OnDrawGizmosSelected");

        if (forcePoint == null) forcePoint = transform;
        // This is an editor preview: the line runs from forcePoint to this object's position
        // offset by force.
        Gizmos.DrawLine(forcePoint.position, transform.position + (Vector3)force);
    }
}
