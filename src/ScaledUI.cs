/*
 * Serializable data types record how a RectTransform is placed under three layouts, plus a set of
 * sprites for each layout. UIElement's Set methods copy the RectTransform's current anchors, pivot
 * and offsets into the Element record for one layout. Both UI and the chosen record must be
 * assigned before the call, or it throws. Nothing here reads the stored values back or picks a
 * layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIElement
{
    public string Description;
    public RectTransform UI;

    public WideElement wide;
    public UltraWideElement ultraWide;
    public TabElement tab;

    #region SetMethods

    public void SetUltraWide()
    {
        ultraWide.Min = this.UI.anchorMin;
        ultraWide.Max = this.UI.anchorMax;
        ultraWide.Pivot = this.UI.pivot;


        // Right and Top take offsetMax negated, so both are stored as inward insets: offsetMax.x
        // of -10 stores Right as 10. Left and Bottom copy offsetMin unchanged.
        ultraWide.Left = this.UI.offsetMin.x;
        ultraWide.Bottom = this.UI.offsetMin.y;
        ultraWide.Right = -this.UI.offsetMax.x;
        ultraWide.Top = -this.UI.offsetMax.y;
    }

    public void SetWide()
    {
        wide.Min = this.UI.anchorMin;
        wide.Max = this.UI.anchorMax;
        wide.Pivot = this.UI.pivot;


        wide.Left = this.UI.offsetMin.x;
        wide.Bottom = this.UI.offsetMin.y;
        wide.Right = -this.UI.offsetMax.x;
        wide.Top = -this.UI.offsetMax.y;
    }

    public void SetTablet()
    {
        tab.Min = this.UI.anchorMin;
        tab.Max = this.UI.anchorMax;
        tab.Pivot = this.UI.pivot;


        tab.Left = this.UI.offsetMin.x;
        tab.Bottom = this.UI.offsetMin.y;
        tab.Right = -this.UI.offsetMax.x;
        tab.Top = -this.UI.offsetMax.y;
    }

    #endregion
}

[Serializable]
public class Element
{
    public bool useCurrentSetup;

    public float Left;
    public float Top;
    public float Right;
    public float Bottom;

    public Vector2 Min;
    public Vector2 Max;

    public Vector2 Pivot;
}

/// <summary>
/// These subclasses add no members and only tell the layouts apart by type.
/// </summary>
[Serializable]
public class TabElement : Element
{
}

[Serializable]
public class WideElement : Element
{
}


[Serializable]
public class UltraWideElement : Element
{
}

[Serializable]
public class UI
{
    public bool useScaling;
    public Image image;

    public Sprites sprites;
}

[Serializable]
public class Sprites
{
    public Sprite wide;
    public Sprite ultraWide;
    public Sprite tab;

    public Sprite premiumWide;
    public Sprite premiumUltraWide;
    public Sprite premiumTab;
}
