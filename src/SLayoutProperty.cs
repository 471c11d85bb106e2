/*
 * Wraps one layout value behind getter and setter delegates, and each subclass supplies its own
 * Lerp. Writing value while an animation is being defined first hands this property to that
 * animation, then applies the new value through the setter.
 */
using System;
public abstract class SLayoutProperty<T>
{
    public Func<T> getter;

    public Action<T> setter;

    public SAnimatedProperty<T> animatedProperty;

    public T value
    {
        get
        {
            // Both getter and setter must be assigned before value is read or written.
            return getter();
        }
        set
        {
            SLayoutAnimation sLayoutAnimation = SLayoutAnimation.AnimationUnderDefinition();
            if (sLayoutAnimation != null)
            {
                sLayoutAnimation.SetupPropertyAnim(this);
            }
            setter(value);
        }
    }

    public abstract T Lerp(T v0, T v1, float t);
}
