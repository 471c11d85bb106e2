using UnityEngine;

namespace Ragdoll.Boosts
{
    /// <summary>
    /// The looks of a Boost: the jet sprite put on the wearer's chest (where and how big), and the
    /// amoeba the pool hands out for an Ameba boost.
    /// </summary>
    [System.Serializable]
    internal class BoostsPropertyes
    {
        [SerializeField] internal RectTransform JetSpritePrefab;
        [SerializeField] internal Vector3 JetSpritePrefabLocalPosition;
        [SerializeField] internal Vector3 JetSpritePrefabScale = Vector3.one;
        [SerializeField] internal SuperAmeba amoeba;
    }
}
