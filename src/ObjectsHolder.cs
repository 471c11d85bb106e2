/*
 * Three object variants for tablet, wide and ultra-wide screens.
 */
using UnityEngine;
[System.Serializable]
public struct ObjectsHolder
{
    public GameObject tablet;
    public GameObject wide;
    public GameObject ultraWide;
}
