/*
 * Signs the player in to the game data service with an id kept on this device (made on the first
 * start), then has EnergyHandler catch the energy and the daily quests up with the server time and
 * AchievementList load the achievement and quest definitions with the player's statistics.
 * SetMpButton makes the multiplayer button usable or not.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayFabLogin : MonoBehaviour
{
    public static PlayFabLogin instance;

    public Button mpButton;
    public EnergyHandler energyHandler;

    private const string customIdKey = "PlayFabCustomId";
    private bool isLoggingIn;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Login();
    }

    public void Login()
    {
        if (isLoggingIn)
            return;

        isLoggingIn = true;
        var request = new LoginWithCustomIDRequest
        {
            CustomId = GetCustomId(),
            CreateAccount = true
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginFailure);
    }

    internal void SetMpButton(bool isOn)
    {
        mpButton.interactable = isOn;
    }

    private void OnLoginSuccess(LoginResult result)
    {
        isLoggingIn = false;
        MonoDebug.Log("Signed in as " + result.PlayFabId);
        energyHandler.UpdateEnergyTillNow(true);
        AchievementList achievements = FindObjectOfType<AchievementList>();
        if (achievements != null)
        {
            achievements.GetPlayerCombinedInfo();
        }
    }

    private void OnLoginFailure(PlayFabError error)
    {
        isLoggingIn = false;
        SetMpButton(false);
        MonoDebug.Log("Sign-in failed: " + error.GenerateErrorReport());
    }

    private static string GetCustomId()
    {
        if (!PlayerPrefs.HasKey(customIdKey))
        {
            PlayerPrefs.SetString(customIdKey, Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(customIdKey);
    }
}
