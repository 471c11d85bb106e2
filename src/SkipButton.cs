/*
 * Hides the skip button when the scene starts and shows it once timeToWait seconds of real time
 * have passed. Pressing it loads either the menu or nextLevelName. In the scene named "Tutorial 2"
 * it always goes to the menu. Going to the menu through ToMenu pays a one-time coin reward.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SkipButton : MonoBehaviour
{

    public bool toMenu;
    public GameObject button;
    public float timeToWait;
    public string nextLevelName;

    public SkipButton()
    {
        AndroidModel.AdInjectLog("xxz   SkipButton::.ctor");
    }

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   SkipButton::Start");
        button.SetActive(false);
        StartCoroutine(ShowButton());
    }
    /// <summary>
    /// show button skip tutorial after the timeToWait
    /// </summary>
    IEnumerator ShowButton()
    {
        AndroidModel.AdInjectLog("xxz   SkipButton::ShowButton");
        // Real time is used so the button still appears while Time.timeScale is zero or slowed.
        yield return new WaitForSecondsRealtime(timeToWait);
        button.SetActive(true);
    }
    /// <summary>
    /// attach to button to load the next scene
    /// </summary>
    public void LoadScene()
    {
        AndroidModel.AdInjectLog("xxz   SkipButton::LoadScene");
        AudioManager.instance.Click();
        if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
            ToMenu();
            return;
        }
        if (toMenu)
        {
            ToMenu();
        }
        else
        {
            // Time.timeScale and fixedDeltaTime are global and carry over into the next scene, so
            // both are reset to normal before loading.
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            SceneManager.LoadScene(nextLevelName);
        }
    }

    private void ToMenu()
    {
        AndroidModel.AdInjectLog("xxz   SkipButton::ToMenu");
        //reward players for finishing the tutorial
        if (PlayerGlobalSettings.Instance.TutorialsFinished == 0)
        {
            // The reward runs only while the counter is zero, so raising it to one and saving
            // first stops a later skip from paying again.
            PlayerGlobalSettings.Instance.TutorialsFinished++;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            FindObjectOfType<CoinsHandler>().AddCoins(520, true, true);
        }

        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene("Menu");
    }
}
