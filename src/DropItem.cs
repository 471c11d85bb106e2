/*
 * Serializable pairing of a gun object with an integer drop chance, set in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class DropItem
{
    public GameObject gun;
    public int dropChance;
}
