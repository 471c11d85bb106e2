/*
 * Resets the time scale and physics step to normal at start, and logs tutorial step 9 only the
 * first time the OnOffButton reports a press.
 */
using UnityEngine;

public class TutorButtonPressed : MonoBehaviour
{
    bool pressed;
    
    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        GetComponent<OnOffButton>().ButtonPressed += Pressed;
    }

    void Pressed()
    {
        if (!pressed)
        {
            pressed = true;
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(9);
        }
    }
}
