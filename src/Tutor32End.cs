/*
 * Subscribes to the ResultsHandler HomePressed event and logs tutorial step 25 when it fires in
 * the "Tutorial_3.2" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutor32End : MonoBehaviour
{
    private void Start()
    {
        GetComponent<ResultsHandler>().HomePressed += End;
    }

    private void End()
    {
        if(SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(25);
        }
    }
}
