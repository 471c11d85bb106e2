/*
 * Spins the shine graphic around its z axis every frame while the banner stays active, and
 * restarts the coroutine each time this component is enabled.
 */
using System.Collections;
using UnityEngine;

public class ShineRotate : MonoBehaviour
{
    [SerializeField]
    SLayout banner;
    [SerializeField]
    RectTransform shine;
    [SerializeField]
    float shineSpeed;

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(RotateShine());
    }
    IEnumerator RotateShine()
    {
        while (banner.isActiveAndEnabled)
        {
            shine.Rotate(Vector3.forward*shineSpeed*Time.fixedDeltaTime);
            yield return Time.fixedDeltaTime;
        }
    }
}
