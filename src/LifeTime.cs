/*
 * Deactivates its GameObject lifeTime seconds after each enable; disabling the object earlier
 * cancels the pending countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LifeTime : MonoBehaviour
{
    [SerializeField]
    private float lifeTime;

    Coroutine routine;
    private void OnEnable()
    {
        routine = StartCoroutine(Work());
    }

    private void OnDisable()
    {
        StopCoroutine(routine);
    }

    IEnumerator Work()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
    //_______________CONSTRUCTOR________________
    public LifeTime()
    {
        // The default is 5 seconds, and a value serialized in the inspector replaces it.
        lifeTime = 5.0f;
    }
}
