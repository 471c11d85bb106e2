using UnityEngine;

/// <summary>
/// Пустой компонент: носитель корутин для объектов без своих скриптов.
/// </summary>
public class NullComponent : MonoBehaviour
{
}
