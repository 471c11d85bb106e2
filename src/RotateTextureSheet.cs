/*
 * Sets the start rotation of each listed particle system to follow a surface normal. It is
 * computed on every enable, so normal must be set before the object is activated.
 */
using UnityEngine;

public class RotateTextureSheet : MonoBehaviour
{
    public enum rotType
    {
        type1,
        type2
    }

    public ParticleSystem[] systemWithSheet;
    [HideInInspector] public Vector2 normal;
    public rotType type;

    public RotateTextureSheet()
    {
        AndroidModel.AdInjectLog("xxz   RotateTextureSheet::.ctor");
    }

    void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   RotateTextureSheet::OnEnable");

        // Angle gives 0 to 180 degrees; type2 negates it and a positive normal.x turns it into 360
        // minus it, e.g. normal (1,0) with type1 gives 270.
        float angle = Vector3.Angle(normal, Vector2.up);
        if (type != rotType.type1)
        {
            angle = -angle;
        }

        if (normal.x > 0)
        {
            angle = 360 - angle;
        }

        for (int i = 0; i < systemWithSheet.Length; ++i)
        {
            if (systemWithSheet[i] != null)
            {
                var main = systemWithSheet[i].main;
                // startRotation is in radians.
                main.startRotation = angle * Mathf.Deg2Rad;

            }
        }
    }
}
