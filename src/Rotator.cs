/*
 * Spins the object about z at rotSpeed degrees per second, one step per physics tick; rotSpeed 90
 * at 0.02 s gives 1.8 degrees per step.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rotSpeed;

    public Rotator()
    {
        AndroidModel.AdInjectLog("xxz   " + "Rotator" + "::" + ".ctor");
    }

    private void FixedUpdate()
    {
        AndroidModel.AdInjectLog("xxz   " + "Rotator" + "::" + "FixedUpdate");

        transform.Rotate(0, 0, rotSpeed * Time.fixedDeltaTime);
    }
}
