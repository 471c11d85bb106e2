/*
 * Serializable settings for one pooled UI prefab: the prefab, its parent and a count defaulting to
 * 5.
 */
using UnityEngine;

[System.Serializable]
public class UIPoolItem
{
    public GameObject pooledObject;
    public Transform parent;
    public int pooledAmount = 5;
}
