/*
 * Kinds of damage source: guns, turrets and traps.
 */
using DamageSystem;
using UnityEngine;

public enum DamagebleType
{
    Gun,
    Turret,
    Traps
}
