using UnityEngine;

namespace Person.Helpers
{
    /// <summary>
    /// Нога для LegsAnimation: тело, к колену которого прикладывается сила, и время её кривой.
    /// </summary>
    [System.Serializable]
    internal class Leg
    {
        [SerializeField] internal float startTime;
        [SerializeField] internal Rigidbody2D rb;
        [SerializeField] internal Transform knee;
        internal float animTime;
    }
}
