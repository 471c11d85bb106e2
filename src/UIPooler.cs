/*
 * Instantiates UI prefabs under their set parents. In the editor, ticking GenerateSet makes
 * OnValidate create pooledAmount copies of each listed prefab. At runtime, CreateNewObject adds
 * one more copy of a listed prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UIPooler : MonoBehaviour
{
    StringBuilder sb = new StringBuilder();
    public List<UIPoolItem> itemsToPool;

    private void OnValidate()
    {
        if (GenerateSet)
        {
            CreateObjects();
        }

        // Reset right away so the flag acts as a one-shot button instead of spawning copies again
        // on each inspector change.
        GenerateSet = false;
    }

    private void Start()
    {

    }

    public bool GenerateSet;
    private void CreateObjects()
    {
        foreach (var item in itemsToPool)
        {
            for (int j = 0; j < item.pooledAmount; j++)
            {
                if (item.pooledObject != null)
                    Instantiate(item.pooledObject, item.parent);
            }
        }
    }

    public GameObject CreateNewObject(GameObject go)
    {
        for (int i = 0; i < itemsToPool.Count; i++)
        {
            // Matched by reference to the prefab asset, so only prefabs listed in itemsToPool can
            // be created.
            if (itemsToPool[i].pooledObject != null && itemsToPool[i].pooledObject == go)
            {
                return Instantiate(itemsToPool[i].pooledObject, itemsToPool[i].parent);
            }
        }

        // An unlisted prefab is logged and yields null.
        Debug.LogError("No " + go.name + " object in pool. Returning null");
        return null;
    }
}
