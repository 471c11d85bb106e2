/*
 * The menu's settings and panels: the settings banner and the no-internet banner with the blocker
 * behind them, the red marks on the achievements and quests buttons (an earned tier or a reached
 * daily quest that is not claimed yet), the menu buttons that an open panel hides, and the buttons
 * that the guided menu keeps locked until its last step (CustomMenu 5).
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsMenu : MonoBehaviour
{
    public GameObject blocker;
    public GameObject settingsBanner;
    public GameObject noInternetBanner;
    public GameObject achievementsRedButton;
    public GameObject questsRedButton;
    [Tooltip("Menu buttons hidden while a panel covers the menu.")]
    public GameObject[] menuButtons;
    [Tooltip("Buttons usable only when the guided menu is over.")]
    public Button[] lockedInTutorial;

    private void Start()
    {
        SetButtons();
    }

    public void OpenNoInternet()
    {
        blocker.SetActive(true);
        noInternetBanner.SetActive(true);
    }

    public void ClosePanels()
    {
        blocker.SetActive(false);
        settingsBanner.SetActive(false);
        noInternetBanner.SetActive(false);
    }

    internal void CheckRedButton()
    {
        bool notClaimed = GlobalController.instance.achievements.achievements.Exists(a =>
            (a.t1got && !a.t1claimed) || (a.t2got && !a.t2claimed) || (a.t3got && !a.t3claimed));
        achievementsRedButton.SetActive(notClaimed);
    }

    internal void CheckRedQuestButton()
    {
        bool notClaimed = GlobalController.instance.dailyQuest.questList.Exists(q =>
            q.isDaily() && q.Achieved() && !q.IsClaimed());
        questsRedButton.SetActive(notClaimed);
    }

    internal void HideButtons()
    {
        foreach (var button in menuButtons)
        {
            button.SetActive(false);
        }
    }

    internal void ShowButtons()
    {
        foreach (var button in menuButtons)
        {
            button.SetActive(true);
        }
    }

    internal void SetButtons()
    {
        bool isTutorialOver = PlayerGlobalSettings.Instance.CustomMenu >= 5;
        foreach (var button in lockedInTutorial)
        {
            button.interactable = isTutorialOver;
        }
    }
}
