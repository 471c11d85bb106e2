/*
 * Each enable shows a randomly chosen, randomly rotated hole sprite at its original colour, then
 * after delay seconds fades it over fadeTime seconds. Disabling stops the fade, and enabling again
 * restarts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletHole : MonoBehaviour
{
    private SpriteRenderer rend;
    public Sprite[] spr;
    
    public float delay, fadeTime;
    private Color startColor;
    
    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
        startColor = rend.color;
    }
    
    void OnEnable()
    {
        rend.sprite = spr[UnityEngine.Random.Range(0, spr.Length)];
        rend.color = startColor;
        
        transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        
        StartCoroutine(HoleLife());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator HoleLife()
    {
        yield return new WaitForSeconds(delay);

        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime / fadeTime;
            // With fadeTime 2, t rises by about 0.5 per second, so a fully opaque hole is
            // transparent after two seconds, and the loop ends once t reaches 1.
            rend.color = new Color(startColor.r, startColor.g, startColor.b, startColor.a - t);

            yield return null;
        }
    }
}
