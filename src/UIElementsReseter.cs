/*
 * Repositions a list of RectTransforms to suit the screen shape. Awake picks each element's
 * tablet, wide or ultrawide Element by aspect ratio and applies that Element's anchors, pivot and
 * offsets. The public Position methods apply one layout regardless of the screen. The GetElement
 * methods call the matching Set method on every UIElement.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIElementsReseter : MonoBehaviour
{
    /// <summary>
    /// Unity deserialisation replaces the constructor's empty list with the inspector data.
    /// </summary>
    [SerializeField] private List<UIElement> elements;

    public UIElementsReseter()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::.ctor");
        elements = new List<UIElement>();
    }

    private void Awake()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::Awake");


		if (elements != null && elements.Count > 0)
        {
            foreach (var ui in elements)
            {
                if (ui != null)
                {
                    SetElementRT(ui.UI, GetSpriteForCurrent(ui));
                }
            }
        }
    }

    private void SetElementRT(RectTransform rt, Element el)
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::SetElementRT");


		// When useCurrentSetup is false, the RectTransform keeps its current layout untouched.
		if (el.useCurrentSetup)
        {
            rt.anchorMin = new Vector2(el.Min.x, el.Min.y);
            rt.anchorMax = new Vector2(el.Max.x, el.Max.y);
            rt.pivot = el.Pivot;
            // offsetMax is the top-right corner, so Right and Top are negated: a positive value
            // insets that edge. For example, Right 10 puts the right edge 10 units inside its
            // anchor.
            rt.offsetMin = new Vector2(el.Left, el.Bottom);
            rt.offsetMax = new Vector2(-el.Right, -el.Top);
        }
    }

    private Element GetSpriteForCurrent(UIElement element)
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::GetSpriteForCurrent");


		// The bands are [4:3, 16:9) for tablet and [16:9, 21:9) for wide. Everything else falls to
		// ultrawide, including aspects below 4:3 such as portrait screens. For example, 2400x1080
		// (2.22) is wide, while 2560x1080 (2.37) and 1080x2400 (0.45) are both ultrawide.
		if (GetAspect() >= 4 / 3f && GetAspect() < 16 / 9f)
        {
            return element.tab;
        }

        if (GetAspect() >= 16 / 9f && GetAspect() < 21 / 9f)
        {
            return element.wide;
        }

        return element.ultraWide;
    }

    private float GetAspect()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::GetAspect");


		return (float)Screen.width / (float)Screen.height;
    }

    public void GetElementWide()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::GetElementWide");


		foreach (var ui in elements)
        {
            ui.SetWide();
        }
    }

    public void GetElementUltrawide()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::GetElementUltrawide");


		foreach (var ui in elements)
        {
            ui.SetUltraWide();
        }
    }

    public void GetElementTablet()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::GetElementTablet");


		foreach (var ui in elements)
        {
            ui.SetTablet();
        }
    }

    /// <summary>
    /// Ignores the real aspect ratio and applies the wide layout to every non-null element.
    /// </summary>
    public void PositionWide()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::PositionWide");


		if (elements != null && elements.Count > 0)
        {
            foreach (var ui in elements)
            {
                if (ui != null)
                {
                    SetElementRT(ui.UI, ui.wide);
                }
            }
        }
    }

    public void PositionUltraWide()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::PositionUltraWide");


		if (elements != null && elements.Count > 0)
        {
            foreach (var ui in elements)
            {
                if (ui != null)
                {
                    SetElementRT(ui.UI, ui.ultraWide);
                }
            }
        }
    }

    public void PositionTablet()
    {
		AndroidModel.AdInjectLog("xxz   UIElementsReseter::PositionTablet");


		if (elements != null && elements.Count > 0)
        {
            foreach (var ui in elements)
            {
                if (ui != null)
                {
                    SetElementRT(ui.UI, ui.tab);
                }
            }
        }
    }
}
