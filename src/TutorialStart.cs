/*
 * Replaces the current scene with the tutorial scene when Tutorial runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialStart : MonoBehaviour
{
    public void Tutorial()
    {
        SceneManager.LoadScene("Tutorial 1");
    }
}
