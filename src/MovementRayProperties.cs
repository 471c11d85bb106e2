/*
 * Offsets and length for movement rays cast around a body's centre.
 */
using UnityEngine;

[System.Serializable]
public struct MovementRayProperties
{
    public float originOffsetY;
    public float distanceFromCenter;
    public float rayLength;
}
