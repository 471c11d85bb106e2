/*
 * Carries objects along with the platform by reparenting whatever touches it under the platform's
 * transform, and detaches them to the scene root when contact ends.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public MovingPlatform()
    {
        AndroidModel.AdInjectLog("xxz   " + "MovingPlatform" + "::" + ".ctor");
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   " + "MovingPlatform" + "::" + "OnCollisionEnter2D");

        if(other != null)
        {
            // A Player-tagged root object is parented directly to the platform.
            if (other.transform.CompareTag("Player"))
            {
                if (other.transform.parent != transform)
                    other.transform.parent = transform;
            }
            else
            {
                // When a child of a Player-tagged object touches the platform, the whole Player is
                // moved instead of the child, so the rig stays together.
                if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
                {
                    if (other.transform.parent.parent != transform)
                        other.transform.parent.parent = transform;
                }
                else
                {
                    // For other objects, the parent is moved when one exists and neither it nor
                    // its own parent is already the platform; an object with no parent is moved
                    // itself.
                    if (other.transform.parent != null && other.transform.parent != transform && other.transform.parent.parent != transform)
                        other.transform.parent.parent = transform;
                    else if (other.transform.parent != transform)
                        other.transform.parent = transform;
                }
            }
        }
    }
    void OnCollisionExit2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   " + "MovingPlatform" + "::" + "OnCollisionExit2D");

        if (other != null)
        {
            // Exit mirrors enter: the same level chosen there is set to null, which puts it at the
            // scene root rather than restoring any earlier parent.
            if (other.transform.CompareTag("Player"))
            {
                if (other.transform.parent != null)
                    other.transform.parent = null;
            }
            else
            {
                if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
                {
                    if (other.transform.parent.parent != null)
                        other.transform.parent.parent = null;
                }
                else
                {
                    if (other.transform.parent != null && other.transform.parent != transform && other.transform.parent.parent != null)
                        other.transform.parent.parent = null;
                    else if (other.transform.parent != null)
                        other.transform.parent = null;
                }
            }
        }
    }
}
