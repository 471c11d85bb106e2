/*
 * Turns the object every frame to face along its rigidbody's velocity, using either its local
 * right or up axis as the nose, optionally reversed for sprites drawn facing backwards.
 */
using UnityEngine;

public class ProjectileRotation : MonoBehaviour
{
    public enum Axis
    {
        hor,
        vert
    }

    public Axis axis;
    public Rigidbody2D rb;

    public bool flip;

    /// <summary>
    /// Runs in Update, so the facing follows the latest physics step and does nothing while rb is
    /// unassigned.
    /// </summary>
    private void Update()
    {
        if (rb != null)
        {
            if (axis == Axis.hor)
            {
                if (!flip)
                {
                    transform.right = rb.velocity.normalized;
                }
                else
                {
                    transform.right = -rb.velocity.normalized;
                }
            }
            else
            {
                if (!flip)
                {
                    transform.up = rb.velocity.normalized;
                }
                else
                {
                    transform.up = -rb.velocity.normalized;
                }
            }
        }
    }
}
