/*
 * Subscribes to the DoodleJump InTeleport event in Start and logs tutorial step 21, but only in
 * the "Tutorial_3.2" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TeleportAnalityc : MonoBehaviour
{
    void Start()
    {
        GetComponent<DoodleJump>().InTeleport += Teleport;
    }

    void Teleport()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(21);
        }
    }
}
