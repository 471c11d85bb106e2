using UnityEngine;

/// <summary>
/// Объект, который ObjectPooler создаёт заранее.
/// </summary>
[System.Serializable]
public class ObjectPoolItem
{
    public GameObject pooledObject;
    public int pooledAmount;
    /// <summary>
    /// Можно ли создать ещё, когда свободных не осталось.
    /// </summary>
    public bool willGrow;
    public bool isEffect;
    public bool hasPhotonView;
}
