/*
 * Declares an empty MonoBehaviour with no fields or Unity event methods.
 */
using UnityEngine;

namespace Ragdoll.EndlessScroll
{
    class ItemMover : MonoBehaviour
    {
    }
}
