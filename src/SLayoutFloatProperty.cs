/// <summary>
/// Animates float layout values by straight linear interpolation: between 10 and 30, a t of 0.5
/// gives 20.
/// </summary>
public class SLayoutFloatProperty : SLayoutProperty<float>
{
	public override float Lerp(float v0, float v1, float t)
	{
		AndroidModel.AdInjectLog("xxz   SLayoutFloatProperty::Lerp");
		return v0 + t * (v1 - v0);
	}
	public SLayoutFloatProperty()
	{
		AndroidModel.AdInjectLog("xxz   SLayoutFloatProperty::.ctor");
	}
}
