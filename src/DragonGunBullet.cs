/*
 * Steers a bullet toward the collision controller's target once it is within distance, adding a
 * constant force toward it every physics step while never letting speed rise above what it had
 * when homing began.
 */
using UnityEngine;

public class DragonGunBullet : MonoBehaviour
{
    public float force, distance;

    private CollisionEffectsController colCon;
    private Rigidbody2D rb;

    private float startMagn;

    void Awake()
    {
        colCon = GetComponent<CollisionEffectsController>();
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (colCon.targetTransform != null)
        {
            if (Vector2.Distance(transform.position, colCon.targetTransform.position) < distance)
            {
                // Records the entry speed once; a bullet that starts homing at rest records zero
                // and is measured again on the next step.
                if (startMagn == 0)
                {
                    startMagn = rb.velocity.magnitude;
                }

                Vector2 dir = colCon.targetTransform.position - transform.position;

                rb.AddForce(dir.normalized * force);

                if (rb.velocity.magnitude > startMagn)
                {
                    rb.velocity = rb.velocity.normalized * startMagn;
                }
            }
        }
    }
}
