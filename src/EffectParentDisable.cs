/*
 * When the particle system reports that it has stopped, deactivates this object, a chosen target,
 * or by default its parent.
 */
using UnityEngine;

public class EffectParentDisable : MonoBehaviour
{
    public bool disableThis;
    public GameObject disableTarget;

    public void OnParticleSystemStopped()
    {
        if (!disableThis)
        {
            if (disableTarget == null)
            {
                // This default case needs the object to have a parent transform.
                this.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                disableTarget.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
