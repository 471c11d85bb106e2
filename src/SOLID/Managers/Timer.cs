/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace SOLID.Managers
{
    class Timer : MonoBehaviour
    {
    }
}
