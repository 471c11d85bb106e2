/*
 * Pops an emote sprite in, holds it for emoteLiveTime, then shrinks and hides it, while Update
 * keeps it at the followed transform plus offset. Disabling stops the coroutine and zeroes the
 * scale, so each enable replays the pop from nothing.
 */
using System.Collections;
using UnityEngine;

public class EmoteIcon : MonoBehaviour
{
    internal Transform player;
    internal Vector2 offset;
    public float animTime;
    public float emoteLiveTime;
    private void OnEnable()
    {
        StartCoroutine(Scale());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        transform.localScale = Vector3.zero;
    }

    IEnumerator Scale()
    {
        float timer = 0;
        while(timer < 1)
        {
            // Lerp clamps its factor, so an overshoot such as 0.98 + 0.05 = 1.03 still lands
            // exactly on full size.
            timer += Time.deltaTime / animTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
            yield return null;
        }
        yield return new WaitForSeconds(emoteLiveTime);
        timer = 0;
        while(timer < 1)
        {
            timer += Time.deltaTime / animTime;
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer);
            yield return null;
        }
        gameObject.SetActive(false);
        enabled = false;
    }

    private void Update()
    {
        if(player != null)
        {
            transform.position = (Vector2)player.position + offset;
        }
    }
}
