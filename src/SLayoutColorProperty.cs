/*
 * Animates colors with Color.Lerp, which clamps t to the 0 to 1 range and blends each channel on
 * its own.
 */
using UnityEngine;
public class SLayoutColorProperty : SLayoutProperty<Color>
{
	public override Color Lerp(Color v0, Color v1, float t)
	{
		AndroidModel.AdInjectLog("xxz   SLayoutColorProperty::Lerp");
		return Color.Lerp(v0, v1, t);
	}
	public SLayoutColorProperty()
	{
		AndroidModel.AdInjectLog("xxz   SLayoutColorProperty::.ctor");
	}
}
