using UnityEngine;

/// <summary>
/// Покадровая анимация спрайта: пока компонент включён, SpriteRenderer по кругу показывает кадры.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public Sprite[] frames;
    public float framesPerSecond = 12f;

    private SpriteRenderer spr;
    private float time;

    private void Awake()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        time = 0f;
    }

    private void Update()
    {
        if (spr == null || frames == null || frames.Length == 0) return;

        time += Time.deltaTime;
        spr.sprite = frames[(int)(time * framesPerSecond) % frames.Length];
    }
}
