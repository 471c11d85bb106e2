/*
 * Sets up an achievement icon: SetImage puts the name in the label and the same sprite on every
 * image in the array. ImageData groups an index with a locked sprite and three tier sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pajeetah;

[Serializable]
public class ImageData
{
    public int index;
    public Sprite lockedImage;
    public Sprite tier1Image;
    public Sprite tier2Image;
    public Sprite tier3Image;
}

public class AchievementIcon : MonoBehaviour
{
    public Image[] images;
    public Text text;

    public void SetImage(Sprite sprite, string name)
    {
        AndroidModel.AdInjectLog("xxz   AchievementIcon::SetImage");
        text.text = name;
        foreach (var image in images)
        {
            image.sprite = sprite;
        }
    }
}
