/*
 * Aim line look set in the inspector: margin, material, width and colour gradient.
 */
using UnityEngine;
using RagdollAiCharacter;
using ArtificialIntelligence.Delegates;
using Ragdoll.Targets;

[System.Serializable]
public struct AimSettings
{
    public float margin;
    public Material material;
    public float width;
    public Gradient color;
}
