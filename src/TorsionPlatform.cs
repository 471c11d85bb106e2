/*
 * Turns a Rigidbody2D at a steady rate through MoveRotation, so each fixed step goes through
 * physics. It turns clockwise for negative and counter-clockwise for positive.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
class TorsionPlatform : MonoBehaviour
{
    enum TorsionDirection
    {
        positive,
        negative
    }
    [SerializeField] private bool isTorsion = false;
    [SerializeField] private TorsionDirection torsionDirectionType = TorsionDirection.negative;
    [Range(0.01f, 10000f)]
    [SerializeField] private float torsionSpeed = 0f;
    private Rigidbody2D rb;
    private void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }
    private void Start()
    {
        StartCoroutine(Torsion());
    }
    private IEnumerator Torsion()
    {
        // isTorsion is read before each step; if it is false at Start the coroutine ends, and
        // setting it later does not restart it.
        while (isTorsion == true)
        {
            rb.MoveRotation(QTorsion());
            yield return new WaitForFixedUpdate();
        }
    }
    private float QTorsion()
    {
        if (torsionDirectionType == TorsionDirection.negative)
            return rb.rotation - torsionSpeed * Time.fixedDeltaTime;
        else
            return rb.rotation + torsionSpeed * Time.fixedDeltaTime;
    }
}
