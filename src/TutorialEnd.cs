/*
 * Watches the Health on this object and, on the first frame it is zero or less, logs tutorial step
 * 18 in "Tutorial_3.1" or step 23 in "Tutorial_3.2", then broadcasts "winPanel" with false.
 */
using Ragdoll.HealthSystem;
using UnityEngine;

public class TutorialEnd : MonoBehaviour
{
    Health health;
    bool end;
    // Start is called before the first frame update
    void Start()
    {
        health = GetComponent<Health>();
    }

    // Update is called once per frame
    void Update()
    {
       if(health.health <= 0 && !end)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial_3.1")
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(18);
            }
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial_3.2")
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(23);
            }
            // Prevents repeating the log and broadcast on later frames.
            end = true;
            Messenger<bool>.Broadcast("winPanel", false);
        }
    }
}
