/*
 * Background, aura, header and platform visuals for one UI look.
 */
using UnityEngine;
[System.Serializable]
public struct UISetup
{
    public Sprite BG;
    public GameObject aura;
    public Sprite header;
    public Sprite platform;
}
