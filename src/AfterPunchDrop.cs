/*
 * Logs tutorial step 17 to the analytics module whenever the GunController on the same object
 * raises its AfterPunchDrop event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AfterPunchDrop : MonoBehaviour
{
	void Start()
	{
		AndroidModel.AdInjectLog("xxz   AfterPunchDrop::Start");
		GetComponent<GunController>().AfterPunchDrop += Drop;
	}

	void Drop()
	{
		AndroidModel.AdInjectLog("xxz   AfterPunchDrop::Drop");
		AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(17);
	}

	public AfterPunchDrop()
	{
		AndroidModel.AdInjectLog("xxz   AfterPunchDrop::.ctor");
	}
}
