/*
 * Drives the in-game settings panel: it highlights and saves the chosen control scheme, builds
 * toggle buttons for audio settings, opens the info page and handles fleeing a match. Start wires
 * the control-scheme and info/flee button listeners and hides the info overlay. DrawMenu is the
 * public entry that refreshes every setting button and picks which scene-dependent buttons show.
 * Control choice and audio flags go through PlayerGlobalSettings.Instance, so whatever it holds is
 * also what the panel shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour
{
    public SLayout sSettings; //a settings animating script
    public SettingButton[] buttons;
    public Button info;
    public Button flee;
    public SLayout infoBG; //info banner background
    public SLayout infoBanner; //info banner
    public Text infoText; //info text
    public GameObject restoreButton;

   
    [Header("Input")]
    public Sprite normalBG;
    public Sprite selectedBG;
    public InputSelectButton[] inputButtons;
    /// <summary>
    /// Looked up once in Start and may stay null if no InputSelector exists in the scene;
    /// SelectControls checks for that.
    /// </summary>
    InputSelector selector;

    public GameSettings()
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::.ctor");
    }

    /// <summary>
    /// Turns off input-button animations, finds the selector and highlights the saved control type
    /// before any listener can fire.
    /// </summary>
    private void Start()
	{
        AndroidModel.AdInjectLog("xxz   GameSettings::Start");
        EnableInputAnim(false);
        selector = FindObjectOfType<InputSelector>();
        SetButtonsColor((InputType)PlayerGlobalSettings.Instance.ControlsType);

        for (int i = 0; i < inputButtons.Length; i++)
        {
            // Copied into a local on each pass so each lambda captures its own button's type;
            // capturing i would leave every listener with the final loop value.
            InputType type = inputButtons[i].type;

            inputButtons[i].button.onClick.AddListener(() =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass12_0'::'<Start>b__2'");
                SelectControls(type);
            });
        }

        
        info.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<Start>b__12_0'");
            OpenInfo();
        });
        flee.onClick.AddListener(() =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<Start>b__12_1'");
            Flee();
        });

        
        // Starting hidden makes CloseInfo return early until something activates the overlay.
        infoBG.gameObject.SetActive(false);
    }
   
    
    void ShowRestoreButton(bool show)
	{
        AndroidModel.AdInjectLog("xxz   GameSettings::ShowRestoreButton");
        restoreButton.SetActive(false);
    }

    void OpenInfo()
	{
        AndroidModel.AdInjectLog("xxz   GameSettings::OpenInfo");
        Application.OpenURL("http://studio.example/statement.html");
    }

    /// <summary>
    /// Cancels any running animation first so the closing fade starts from the current state; after
    /// 0.15 s the background is clear and then deactivated in the completion callback, while the
    /// banner shrinks to scale 0.
    /// </summary>
    public void CloseInfo()
	{
        AndroidModel.AdInjectLog("xxz   GameSettings::CloseInfo");
        if (!infoBG.gameObject.activeSelf)
            return;

        if (infoBG.isAnimating)
            infoBG.CancelAnimations();
        if (infoBanner.isAnimating)
            infoBanner.CancelAnimations();

        infoBG.Animate(0.15f, () =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<CloseInfo>b__16_0'");
            infoBG.color = Color.clear;
        }, () =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<CloseInfo>b__16_1'");
            infoBG.gameObject.SetActive(false);
        });
        infoBanner.Animate(0.15f, () =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<CloseInfo>b__16_2'");
            infoBanner.scale = 0f;
        }, null);
    }

    /// <summary>
    /// Gives selectedBG to every button whose type equals the given one and normalBG to the rest;
    /// if none match, all show normalBG.
    /// </summary>
    void SetButtonsColor(InputType type)
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::SetButtonsColor");
        for (int i = 0; i < inputButtons.Length; i++)
        {
            if (inputButtons[i].type != type)
            {
                inputButtons[i].image.sprite = normalBG;

            }
            else
            {
                inputButtons[i].image.sprite = selectedBG;
            }

        }

    }

    /// <summary>
    /// The type is stored as an int and saved to disk before the highlight and the selector are
    /// refreshed.
    /// </summary>
    void SelectControls(InputType type)
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::SelectControls");
        AudioManager.instance.MenuAndSettingsButtonAudio();
        PlayerGlobalSettings.Instance.ControlsType = (int)type;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        
        SetButtonsColor(type);

        if (selector != null)
            selector.SetInput();

    }
    /// <summary>
    /// Refreshes the sprite, then registers a listener that sets the opposite of the IsOn value
    /// read at this moment, e.g. IsOn true gives a click that calls SetSetting(but, false).
    /// </summary>
    void SetButton(SettingButton but)
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::SetButton");
        but.SetSprite();
        UnityEngine.Events.UnityAction listener = null;
        if (but.IsOn == true)
        {
            listener = () =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass19_0'::'<SetButton>b__0'");
                SetSetting(but, false);
            };
            
        }
        else
        {
            listener = () =>
            {
                AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass19_0'::'<SetButton>b__1'");
                SetSetting(but, true);
            };
        }

        but.AddListener(listener);
        
        

    }

    /// <summary>
    /// Stores the new state, then calls SetButton again so the next click flips it back, and
    /// finally adjusts audio according to the button's SettingType.
    /// </summary>
    void SetSetting(SettingButton but, bool isOn)
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::SetSetting");
        but.IsOn = isOn;
        SetButton(but);
        if (but.type == SettingType.music)
        {
            if (isOn)
            {
                AudioManager.instance.TurnOffMusic();

            }
            else
            {
                AudioManager.instance.TurnOnMusic();

                // Sound is switched back on only when the saved Sound flag is set.
                if (PlayerGlobalSettings.Instance.Sound)
                    AudioManager.instance.TurnSoundOn();
            }

            
        }
        else if (but.type == SettingType.sound)
        {
            if (!isOn)
            {
                AudioManager.instance.TurnSoundOn();
                

            }

            
        }
        else if (but.type == SettingType.all)
        {
            if (PlayerGlobalSettings.Instance.Sound)
                AudioManager.instance.TurnSoundOn();

        }
        

        

    }

    
    /// <summary>
    /// The real exit runs as a callback handed to the ads model; if AdsModel.Instance is null,
    /// nothing is shown and _Flee never runs.
    /// </summary>
    void Flee()
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::Flee");
        AudioManager.instance.Click();
        System.Action act = () =>
        {
            AndroidModel.AdInjectLog("xxz   GameSettings::'<Flee>b__21_0'");
            _Flee();
        };
        AdsModel.Instance?.ShowUnityFleeVideo(act);
    }
    void _Flee()
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::_Flee");
        // Resets time scale to 1 so the following scenes run at normal speed.
        Time.timeScale = 1f;

        FindObjectOfType<EnergyHandler>().SetFleeEnergy();

        // A PvP drop is logged as true, and when still connected the exit goes through
        // PhotonNetwork.Disconnect instead of the fader.
        if (PlayerGlobalSettings.Instance.isFromPvp)
        {
            AnalyticsModuleManager.instance?.devToDev.LogDrop(true);

            if (PhotonNetwork.IsConnected)
                PhotonNetwork.Disconnect();
            else
            {
                FindObjectOfType<ResultsHandler>().FaderToMenu(true);
            }

        }
        else
        {
            AnalyticsModuleManager.instance?.devToDev.LogDrop(false);
            FindObjectOfType<ResultsHandler>().FaderToMenu(true);
        }

        
    }
    /// <summary>
    /// Public refresh of the whole panel; it re-registers every setting button and re-applies the
    /// control highlight.
    /// </summary>
    public void DrawMenu()
    {
        AndroidModel.AdInjectLog("xxz   GameSettings::DrawMenu");
        for(int i=0;i<buttons.Length;i++)
        {
            SetButton(buttons[i]);
        }

        // Flee shows only outside the "Menu" scene and outside scenes whose names start with
        // "Tutorial".
        if(SceneManager.GetActiveScene().name != "Menu" && !(SceneManager.GetActiveScene().name.StartsWith("Tutorial")))
        {
           flee.gameObject.SetActive(true);
            ShowRestoreButton(false);
        }
       else
        {
            flee.gameObject.SetActive(false);
            ShowRestoreButton(true);

        }

        SetButtonsColor((InputType)PlayerGlobalSettings.Instance.ControlsType);
    }

    /// <summary>
    /// Turns the anim component on each input button on or off; Start calls this with false.
    /// </summary>
    internal void EnableInputAnim(bool enable)
	{
        AndroidModel.AdInjectLog("xxz   GameSettings::EnableInputAnim");
        foreach (InputSelectButton but in inputButtons)
        {
            but.anim.enabled = enable;
        }
    }
}
