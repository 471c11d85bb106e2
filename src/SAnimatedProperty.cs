/// <summary>
/// Abstract animated property with a delay and duration, driven through lerp values.
/// </summary>
public abstract class SAnimatedProperty
{
	public float delay;

	public float duration;

	public abstract void Start();

	public abstract void Remove();

	public abstract void Animate(float lerpValue);
}
