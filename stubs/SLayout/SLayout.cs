// Stand-in for the SLayout UI layout library's SLayout component: position, size, scale and colour of a
// RectTransform and its Graphic, read and written through the game's SLayoutProperty classes. Animate
// applies the target values at once and calls its completion after delay + duration (SLayoutAnimation.cs).
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class SLayout : MonoBehaviour
{
    private SLayoutFloatProperty xProperty;
    private SLayoutFloatProperty yProperty;
    private SLayoutFloatProperty widthProperty;
    private SLayoutFloatProperty heightProperty;
    private SLayoutFloatProperty scaleProperty;
    private SLayoutColorProperty colorProperty;

    // The colour kept for a layout whose object has no Graphic.
    [SerializeField]
    private Color ownColor = Color.white;

    private RectTransform rectTransform
    {
        get
        {
            RectTransform rect = transform as RectTransform;
            return rect != null ? rect : gameObject.AddComponent<RectTransform>();
        }
    }

    private Graphic graphic
    {
        get
        {
            return GetComponent<Graphic>();
        }
    }

    #region Properties

    public float x
    {
        get
        {
            return XProperty().value;
        }
        set
        {
            XProperty().value = value;
        }
    }

    public float y
    {
        get
        {
            return YProperty().value;
        }
        set
        {
            YProperty().value = value;
        }
    }

    public Vector2 position
    {
        get
        {
            return new Vector2(x, y);
        }
        set
        {
            x = value.x;
            y = value.y;
        }
    }

    public float width
    {
        get
        {
            return WidthProperty().value;
        }
        set
        {
            WidthProperty().value = value;
        }
    }

    public float height
    {
        get
        {
            return HeightProperty().value;
        }
        set
        {
            HeightProperty().value = value;
        }
    }

    public float scale
    {
        get
        {
            return ScaleProperty().value;
        }
        set
        {
            ScaleProperty().value = value;
        }
    }

    public Color color
    {
        get
        {
            return ColorProperty().value;
        }
        set
        {
            ColorProperty().value = value;
        }
    }

    #endregion

    #region Animation

    public bool isAnimating
    {
        get
        {
            return SLayoutAnimation.IsAnimating(this);
        }
    }

    public void Animate(float duration, Action animAction)
    {
        Animate(duration, 0f, null, animAction, null);
    }

    public void Animate(float duration, Action animAction, Action completeAction)
    {
        Animate(duration, 0f, null, animAction, completeAction);
    }

    public void Animate(float duration, float delay, Action animAction, Action completeAction)
    {
        Animate(duration, delay, null, animAction, completeAction);
    }

    /// <summary>The curve would shape the easing; the values are applied at once, so it is not read.</summary>
    public void Animate(float duration, float delay, AnimationCurve customCurve, Action animAction, Action completeAction)
    {
        SLayoutAnimation animation = new SLayoutAnimation(this, duration, delay, completeAction);
        animation.Define(animAction);
    }

    /// <summary>Calls customAnim with the end of the animation (1) at once, and the completion after the duration.</summary>
    public void AnimateCustom(float duration, Action<float> customAnim, Action completeAction)
    {
        SLayoutAnimation animation = new SLayoutAnimation(this, duration, 0f, completeAction);
        animation.Define(() => customAnim(1f));
    }

    /// <summary>Drops this layout's running animations; their completions are not called.</summary>
    public void CancelAnimations()
    {
        SLayoutAnimation.Cancel(this);
    }

    #endregion

    #region Property wiring

    private SLayoutFloatProperty XProperty()
    {
        if (xProperty == null)
        {
            xProperty = new SLayoutFloatProperty();
            xProperty.getter = () => rectTransform.anchoredPosition.x;
            xProperty.setter = v => rectTransform.anchoredPosition = new Vector2(v, rectTransform.anchoredPosition.y);
        }
        return xProperty;
    }

    private SLayoutFloatProperty YProperty()
    {
        if (yProperty == null)
        {
            yProperty = new SLayoutFloatProperty();
            yProperty.getter = () => rectTransform.anchoredPosition.y;
            yProperty.setter = v => rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, v);
        }
        return yProperty;
    }

    /// <summary>
    /// Width and height here are the RectTransform's sizeDelta, which equals the rect's size only
    /// when its anchors meet at one point; with stretched anchors it is the size minus the anchored
    /// span. The SLayout library reads the rect's actual width and height and sets them with the
    /// current anchors.
    /// </summary>
    private SLayoutFloatProperty WidthProperty()
    {
        if (widthProperty == null)
        {
            widthProperty = new SLayoutFloatProperty();
            widthProperty.getter = () => rectTransform.sizeDelta.x;
            widthProperty.setter = v => rectTransform.sizeDelta = new Vector2(v, rectTransform.sizeDelta.y);
        }
        return widthProperty;
    }

    private SLayoutFloatProperty HeightProperty()
    {
        if (heightProperty == null)
        {
            heightProperty = new SLayoutFloatProperty();
            heightProperty.getter = () => rectTransform.sizeDelta.y;
            heightProperty.setter = v => rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, v);
        }
        return heightProperty;
    }

    private SLayoutFloatProperty ScaleProperty()
    {
        if (scaleProperty == null)
        {
            scaleProperty = new SLayoutFloatProperty();
            scaleProperty.getter = () => transform.localScale.x;
            scaleProperty.setter = v => transform.localScale = new Vector3(v, v, transform.localScale.z);
        }
        return scaleProperty;
    }

    private SLayoutColorProperty ColorProperty()
    {
        if (colorProperty == null)
        {
            colorProperty = new SLayoutColorProperty();
            colorProperty.getter = () => graphic != null ? graphic.color : ownColor;
            colorProperty.setter = v =>
            {
                if (graphic != null)
                {
                    graphic.color = v;
                }
                else
                {
                    ownColor = v;
                }
            };
        }
        return colorProperty;
    }

    #endregion
}
