/*
 * Fades each material's alpha along the curve once Time.time passes that material's delay. The
 * delay and timeMod arrays are read by index, so they must be at least as long as mat.
 */
using UnityEngine;

public class StarsMaterialAnimator : MonoBehaviour
{

    public Material[] mat;
    public float[] timeMod;
    public float[] delay;
    public AnimationCurve curve;

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < mat.Length; i++)
        {
            if (Time.time > delay[i])
            {
                mat[i].color = new Color(1, 1, 1, curve.Evaluate((Time.time - delay[i]) * timeMod[i]));
            }
        }
    }

    /// <summary>
    /// Restores every material to opaque white so none is left faded.
    /// </summary>
    private void OnDisable()
    {
        foreach (var item in mat)
        {
            item.color = Color.white;
        }
    }
}
