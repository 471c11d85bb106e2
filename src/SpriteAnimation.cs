using UnityEngine;

/// <summary>
/// Покадровая анимация спрайта пули; BulletDestroy выключает её вместе со спрайтом (enabled).
/// Кадров у пуль здесь нет, так что компонент лишь несёт флаг enabled.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
}
