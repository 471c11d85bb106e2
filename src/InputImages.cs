/*
 * Sprites for the fist, aim and fire controls, and the image that shows fire.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[System.Serializable]
public struct InputImages
{
    public Sprite fist;
    public Sprite aim;
    public Sprite fire;
    public Sprite fistButton;
    public Image fireImage;
}
