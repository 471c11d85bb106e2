/*
 * Logs devtodev tutorial steps based on the active scene's name. Start logs step 6 in "Tutorial
 * 2". When the GunController on the same object raises GunTaken, it logs step 3 in "Tutorial 1" or
 * step 7 in "Tutorial 2".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorTakeGun : MonoBehaviour
{
    public TutorTakeGun()
    {
		AndroidModel.AdInjectLog("xxz   TutorTakeGun::.ctor");
    }

    private void Start()
    {
		AndroidModel.AdInjectLog("xxz   TutorTakeGun::Start");


		if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
			// The null-conditional skips logging when no analytics manager instance exists.
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(6);
        }

        // Needs a GunController on the same GameObject; without one this line throws and TakeGun
        // is never subscribed.
        GetComponent<GunController>().GunTaken += TakeGun;
    }

    private void TakeGun()
    {
		AndroidModel.AdInjectLog("xxz   TutorTakeGun::TakeGun");


		if (SceneManager.GetActiveScene().name == "Tutorial 1")
        {
		AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(3);
    }

        if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(7);
        }
        
    }
}
