// Stand-in for the SLayout UI layout library's animations (SLayoutAnimation, SAnimatedProperty<T>): an
// animation records the layout properties its action writes (the values take effect at once) and, after
// delay + duration of unscaled game time (UI runs while the game is paused), calls its completion.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SLayoutAnimation
{
    private static SLayoutAnimation underDefinition;

    private static readonly List<SLayoutAnimation> running = new List<SLayoutAnimation>();

    private readonly SLayout owner;
    private readonly float duration;
    private readonly float delay;
    private readonly Action completeAction;
    private readonly List<SAnimatedProperty> properties = new List<SAnimatedProperty>();
    private readonly List<Action> endCaptures = new List<Action>();
    private float endTime;

    internal SLayoutAnimation(SLayout owner, float duration, float delay, Action completeAction)
    {
        this.owner = owner;
        this.duration = duration;
        this.delay = delay;
        this.completeAction = completeAction;
    }

    /// <summary>The animation whose action is running now, so that property writes join it; else null.</summary>
    public static SLayoutAnimation AnimationUnderDefinition()
    {
        return underDefinition;
    }

    /// <summary>Joins a property written by the animation's action to this animation, before the write.</summary>
    public void SetupPropertyAnim<T>(SLayoutProperty<T> layoutProperty)
    {
        SAnimatedProperty<T> animated = layoutProperty.animatedProperty;
        if (animated != null && properties.Contains(animated))
        {
            return;
        }
        if (animated != null)
        {
            animated.Remove();
        }
        animated = new SAnimatedProperty<T>(layoutProperty);
        animated.duration = duration;
        animated.delay = delay;
        animated.Start();
        properties.Add(animated);
        endCaptures.Add(() => animated.end = layoutProperty.getter());
    }

    /// <summary>Runs the action (its writes take effect at once) and starts counting toward the completion.</summary>
    internal void Define(Action animAction)
    {
        SLayoutAnimation outer = underDefinition;
        underDefinition = this;
        try
        {
            if (animAction != null)
            {
                animAction();
            }
        }
        finally
        {
            underDefinition = outer;
        }
        foreach (Action capture in endCaptures)
        {
            capture();
        }
        endTime = Time.unscaledTime + delay + duration;
        running.Add(this);
        SLayoutAnimator.Ensure();
    }

    internal static bool IsAnimating(SLayout layout)
    {
        return running.Exists(a => a.owner == layout);
    }

    internal static void Cancel(SLayout layout)
    {
        foreach (SLayoutAnimation animation in running.FindAll(a => a.owner == layout))
        {
            animation.Finish();
        }
    }

    /// <summary>Calls the completion of each animation whose time is up; a destroyed layout's animations end silently.</summary>
    internal static void Tick()
    {
        foreach (SLayoutAnimation animation in running.ToArray())
        {
            if (!running.Contains(animation))
            {
                continue;
            }
            if (animation.owner == null)
            {
                animation.Finish();
            }
            else if (Time.unscaledTime >= animation.endTime)
            {
                animation.Finish();
                if (animation.completeAction != null)
                {
                    animation.completeAction();
                }
            }
        }
    }

    private void Finish()
    {
        running.Remove(this);
        foreach (SAnimatedProperty property in properties)
        {
            property.Remove();
        }
    }
}

/// <summary>One property's part in an animation: its value before and after the animation's action.</summary>
public class SAnimatedProperty<T> : SAnimatedProperty
{
    public SLayoutProperty<T> property;

    public T start;

    public T end;

    public SAnimatedProperty(SLayoutProperty<T> property)
    {
        this.property = property;
    }

    public override void Start()
    {
        start = property.getter();
        property.animatedProperty = this;
    }

    public override void Remove()
    {
        if (property.animatedProperty == this)
        {
            property.animatedProperty = null;
        }
    }

    /// <summary>Puts the property at lerpValue between start and end (the value the action wrote).</summary>
    public override void Animate(float lerpValue)
    {
        property.setter(property.Lerp(start, end, lerpValue));
    }
}

/// <summary>Stand-in-only: the hidden object whose Update advances the SLayout animations across scenes.</summary>
[EnginePart]
public class SLayoutAnimator : MonoBehaviour
{
    private static SLayoutAnimator instance;

    internal static void Ensure()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("SLayoutAnimator");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<SLayoutAnimator>();
        }
    }

    private void Update()
    {
        SLayoutAnimation.Tick();
    }
}
