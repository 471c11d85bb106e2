using UnityEngine;

/// <summary>
/// Пуля, которую ObjectPooler создаёт заранее.
/// </summary>
[System.Serializable]
public class BulletsPoolItem
{
    public CollisionEffectsController pooledBullet;
    public int pooledAmount;
    /// <summary>
    /// Можно ли создать ещё, когда свободных не осталось.
    /// </summary>
    public bool willGrow;
    public bool hasPhotonView;
}
