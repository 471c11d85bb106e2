/*
 * A MonoBehaviour holding only an inspector-assigned list of RectTransforms, with no methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ragdoll.EndlessScroll
{
    class Scroll : MonoBehaviour
    {
        #region Variables
        [SerializeField]
        List<RectTransform> all = new List<RectTransform>();
        #endregion
    }
}
