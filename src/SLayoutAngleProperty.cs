/*
 * Animates angles with Mathf.LerpAngle, which takes the shorter way around: from 350 to 10 at t
 * 0.5 gives 360, the same as 0.
 */
using UnityEngine;
public class SLayoutAngleProperty : SLayoutProperty<float>
{
	public override float Lerp(float v0, float v1, float t)
	{
		AndroidModel.AdInjectLog("xxz   SLayoutAngleProperty::Lerp");
		return Mathf.LerpAngle(v0, v1, t);
	}
	public SLayoutAngleProperty()
	{
		AndroidModel.AdInjectLog("xxz   SLayoutAngleProperty::.ctor");
	}
}
