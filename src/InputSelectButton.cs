/*
 * Groups the button, image and animator that stand for one input type choice; it has no behavior
 * of its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InputSelectButton
{
    public InputType type;
    public Button button;
    public Image image;
    public Animator anim;
}
