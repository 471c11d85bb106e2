/*
 * Fires the "start" trigger on every listed animator in array order; an empty array does nothing.
 */
using UnityEngine;

public class BoxAnimReset : MonoBehaviour
{
	public Animator[] animators;
	
	public void ResetAnims()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnimReset::ResetAnims");
		for(int i = 0; i < animators.Length; i++)
		{
			animators[i].SetTrigger("start");
		}
	}

	public BoxAnimReset()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnimReset::.ctor");
	}
}
