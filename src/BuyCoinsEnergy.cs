/*
 * Runs the player's energy: EnergyHandler regrows one point per interval up to 5, counting from
 * the TimeEnergy stamp in PlayerGlobalSettings, and BuyCoinsEnergy sells extra energy through
 * buttons described by BuyEnergyButtonSetup. Both read and write the shared
 * PlayerGlobalSettings.Instance values Energy and TimeEnergy, and save them after changes. Awards
 * are decided against PlayFab server time from GetTime, converted to local time. The on-screen
 * countdown runs on the device clock and asks the server only once it reaches zero. TimeEnergy is
 * parked at DateTime.MaxValue while energy is full, and spending from 5 to 4 restarts it through
 * SetTimeEnergy.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One energy shop button: priceInt is charged in coins or souls according to type, a video button
/// ignores it, and energyAmountInt is what a purchase adds.
/// </summary>
[System.Serializable]
public class BuyEnergyButtonSetup
{
    public Text energyAmount;
    public Text price;
    public int priceInt;
    public int energyAmountInt;
    public BuyEnergyButtonType type;
    public Button buyButton;
}

public class EnergyHandler : MonoBehaviour
{
    public GameObject noInternet;
    /// <summary>
    /// Every label in this array shows the same current energy value.
    /// </summary>
    public Text[] currentEnergy;
    public Text timeToEnergy;
    /// <summary>
    /// Minutes per regrown point; Start replaces this 5 with gameSettings.energyCheckTime.
    /// </summary>
    private float minutesToAddEnergy = 5f;
    /// <summary>
    /// True while UpdateEnergy or UpdateEnergyTillTime runs; meanwhile SetTimeToEnergy shows 00:00.
    /// </summary>
    private bool updating;
    public ParticleSystem energyAddEffect;
    /// <summary>
    /// When set, Start catches up missed regrowth from server time before showing the energy.
    /// </summary>
    public bool checkOnStart;
    public bool onUpdate;
    /// <summary>
    /// Set once the countdown hits zero and a server time request is out, so Update does not send
    /// one per frame; cleared on request error or when the countdown is positive again.
    /// </summary>
    private bool updatingEnergy;
    /// <summary>
    /// Shop panel found in the scene at Start; it may be null, so it is called with ?.
    /// </summary>
    private BuyCoinsEnergy energyMenu;

    public EnergyHandler()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::.ctor");
    }

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::Start");
        energyMenu = FindObjectOfType<BuyCoinsEnergy>();
        // The interval must be read before the optional catch-up below, which measures elapsed
        // time with it.
        minutesToAddEnergy = GlobalController.instance.gameSettings.energyCheckTime;
        if (checkOnStart)
        {
            UpdateEnergyTillNow(false);
        }
        UpdateCurrentEnergy();
    }

    /// <summary>
    /// Awards at most one point: energy must be below 5 and the minutes since TimeEnergy at least
    /// the interval less 0.3, so a server time up to 18 seconds short still counts.
    /// </summary>
    private void UpdateEnergy(DateTime now, bool playSound)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::UpdateEnergy");
        // Returns without changing or saving anything when the client is not logged in to PlayFab.
        if(!PlayFabClientAPI.IsClientLoggedIn()) return;
        updating = true;
        var diff = now - PlayerGlobalSettings.Instance.TimeEnergy;
        if (PlayerGlobalSettings.Instance.Energy < 5 && diff.TotalMinutes >= (minutesToAddEnergy - 0.3f))
        {
            PlayerGlobalSettings.Instance.Energy += 1;
            UpdateCurrentEnergy();
            if (PlayerGlobalSettings.Instance.Energy > 5) PlayerGlobalSettings.Instance.Energy = 5;
            if (playSound) AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addEnergy);
            // The stamp moves forward one interval rather than to now, so spare time carries over:
            // interval 5, stamp 12:00, now 12:07 gives one point and stamp 12:05, with two minutes
            // already toward the next.
            PlayerGlobalSettings.Instance.TimeEnergy =
                PlayerGlobalSettings.Instance.TimeEnergy.AddMinutes(minutesToAddEnergy);
        }
        else if (PlayerGlobalSettings.Instance.Energy >= 5)
        {
            // While full, the stamp is parked at MaxValue so the elapsed difference is negative
            // and nothing regrows; the shop buttons are refreshed to match.
            PlayerGlobalSettings.Instance.TimeEnergy = DateTime.MaxValue;
            energyMenu?.SetAllButtons();
        }

        // Saved whichever branch ran, including when neither did.
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        updating = false;
    }

    /// <summary>
    /// Catches up every interval missed since TimeEnergy by calling UpdateEnergy repeatedly. With
    /// interval 5, energy 2, stamp 12:00 and now 12:17, three passes give energy 5 and stamp 12:15,
    /// and the 2 minutes left end the loop.
    /// </summary>
    public void UpdateEnergyTillTime(DateTime now)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::UpdateEnergyTillTime");
        if(!PlayFabClientAPI.IsClientLoggedIn()) return;
        updating = true;
        var diff = now - PlayerGlobalSettings.Instance.TimeEnergy;
        // Ends when less than a full interval remains, or when UpdateEnergy finds energy full and
        // parks the stamp at MaxValue, which makes the difference negative.
        while (diff.TotalMinutes >= minutesToAddEnergy)
        {
            UpdateEnergy(now, false);
            diff = now - PlayerGlobalSettings.Instance.TimeEnergy;
        }

        // A catch-up that ends full parks the stamp here, since the last UpdateEnergy call only
        // advanced it.
        if (PlayerGlobalSettings.Instance.Energy >= 5)
        {
            PlayerGlobalSettings.Instance.TimeEnergy = DateTime.MaxValue;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }

        updating = false;
    }

    internal void UpdateCurrentEnergy()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::UpdateCurrentEnergy");
        if (currentEnergy.Length == 0) return;
        foreach (var text in currentEnergy)
        {
            text.text = PlayerGlobalSettings.Instance.Energy.ToString();
        }
    }

    /// <summary>
    /// Drives the countdown label from the device clock: remaining is the interval minus
    /// (DateTime.Now minus TimeEnergy). With interval 5 and 3 minutes 20 seconds elapsed, the label
    /// reads 01:40.
    /// </summary>
    private void SetTimeToEnergy()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::SetTimeToEnergy");
        if(!PlayFabClientAPI.IsClientLoggedIn()) return;
        if (PlayerGlobalSettings.Instance != null)
        {
            // Full energy, or an update in progress, shows 00:00; the text is written only when it
            // differs.
            if (PlayerGlobalSettings.Instance.Energy >= 5 || updating)
            {
                if (timeToEnergy != null)
                {
                    if (timeToEnergy.text != "00:00") timeToEnergy.text = "00:00";
                    return;
                }

                return;
            }

            var time = (TimeSpan.FromMinutes(minutesToAddEnergy) - (DateTime.Now - PlayerGlobalSettings.Instance.TimeEnergy));
            // At zero the award is requested from the server, which decides with its own time.
            if (time.TotalSeconds <= 0)
            {
                if (!updatingEnergy)
                {
                    UpdateEnergyWithPlayfab();
                    updatingEnergy = true;
                }
            }
            else if (updatingEnergy)
            {
                updatingEnergy = false;
            }

            if (timeToEnergy != null)
            {
                string text;
                if (time.TotalSeconds > 0)
                {
                    text = String.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
                }
                else
                {
                    text = "00:00";
                }

                timeToEnergy.text = text;
            }
        }
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::Update");
        // The countdown runs only on handlers with onUpdate set.
        if(onUpdate)
            SetTimeToEnergy();
    }

    /// <summary>
    /// Adds the whole amount with no cap, so roulette and daily rewards can lift energy above both
    /// 5 and 8; TimeEnergy is left unchanged.
    /// </summary>
    public void AddEnergyRouletteAndDaily(int amount)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::AddEnergyRouletteAndDaily");
        PlayerGlobalSettings.Instance.Energy += amount;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        PlayEffect();
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addEnergy);
        UpdateCurrentEnergy();
    }

    /// <summary>
    /// Adds only while energy is below 8 and clamps to 8, so energy 6 plus 5 ends at 8. At 8 or
    /// more nothing happens, not even the sound.
    /// </summary>
    public void AddEnergyFixed(int amount)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::AddEnergyFixed");
        if (PlayerGlobalSettings.Instance.Energy < 8)
        {
            PlayerGlobalSettings.Instance.Energy += amount;
            if (PlayerGlobalSettings.Instance.Energy > 8) PlayerGlobalSettings.Instance.Energy = 8;
            PlayEffect();
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addEnergy);
            UpdateCurrentEnergy();
        }
    }

    /// <summary>
    /// Stopping first makes each new award restart the particle effect from its beginning.
    /// </summary>
    internal void PlayEffect()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::PlayEffect");
        if (energyAddEffect != null)
        {
            if (energyAddEffect.isPlaying) energyAddEffect.Stop();
            energyAddEffect.Play();
        }
    }

    /// <summary>
    /// Clears Premium once the given time reaches PremiumTime.
    /// </summary>
    private void CheckPremium(DateTime time)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::CheckPremium");
        if (time >= PlayerGlobalSettings.Instance.PremiumTime)
        {
            PlayerGlobalSettings.Instance.Premium = false;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }
    }

    /// <summary>
    /// Asks PlayFab for its time and awards at most one point against it; the countdown calls this
    /// once it reaches zero.
    /// </summary>
    private void UpdateEnergyWithPlayfab()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::UpdateEnergyWithPlayfab");
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.GetTime(new GetTimeRequest(),
                result =>
                {
                    AndroidModel.AdInjectLog("xxz   EnergyHandler::'<UpdateEnergyWithPlayfab>b__20_0'");
                    // Converted to local time because TimeEnergy is also compared with
                    // DateTime.Now in the countdown.
                    var now = result.Time.ToLocalTime();
                    UpdateEnergy(now, true);
                    noInternet.SetActive(false);                    
                },
                error =>
                {
                    AndroidModel.AdInjectLog("xxz   EnergyHandler::'<UpdateEnergyWithPlayfab>b__20_1'");
                    // Clearing the flag lets the countdown on a later frame send the request
                    // again.
                    updatingEnergy = false;
                    noInternet.SetActive(true);
                });
        }
        else
        {
            noInternet.SetActive(true);
        }
    }

    /// <summary>
    /// Catch-up entry point: fetches server time, regrows every missed point, checks premium expiry
    /// and, when updateDaily is true, records that time as DailyQuestData.ThisLoadTime.
    /// </summary>
    internal void UpdateEnergyTillNow(bool updateDaily)
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::UpdateEnergyTillNow");
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.GetTime(new GetTimeRequest(),
                result =>
                {
                    AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass21_0'::'<UpdateEnergyTillNow>b__0'");
                    var now = result.Time.ToLocalTime();
                    UpdateEnergyTillTime(now);
                    noInternet.SetActive(false);
                    CheckPremium(now);
                    if (updateDaily)
                        DailyQuestData.Instance.ThisLoadTime = now;
                },
                error =>
                {
                    AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass21_0'::'<UpdateEnergyTillNow>b__1'");
                    noInternet.SetActive(true);
                });
        }
        else
        {
            noInternet.SetActive(true);
        }
    }

    /// <summary>
    /// Spends one energy point unless the player has premium.
    /// </summary>
    internal void SetFleeEnergy()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::SetFleeEnergy");
        if(PlayerGlobalSettings.Instance.Premium) return;
        PlayerGlobalSettings.Instance.Energy--;
        // Only a drop to exactly 4, meaning energy was full at 5, restarts the regrowth clock; a
        // lower value keeps the clock already running.
        if (PlayerGlobalSettings.Instance.Energy == 4)
            SetTimeEnergy();
        // This save happens before SetTimeEnergy's request returns, and its callback saves the new
        // stamp again.
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    /// <summary>
    /// Starts the regrowth clock at server time, or at the device clock when the request fails or
    /// the client is not logged in.
    /// </summary>
    internal void SetTimeEnergy()
    {
        AndroidModel.AdInjectLog("xxz   EnergyHandler::SetTimeEnergy");
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.GetTime(new GetTimeRequest(),
                result =>
                {
                    AndroidModel.AdInjectLog("xxz   EnergyHandler::'<SetTimeEnergy>b__23_0'");
                    PlayerGlobalSettings.Instance.TimeEnergy = result.Time.ToLocalTime();
                    PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    noInternet.SetActive(false);
                },
                error =>
                {
                    AndroidModel.AdInjectLog("xxz   EnergyHandler::'<SetTimeEnergy>b__23_1'");
                    PlayerGlobalSettings.Instance.TimeEnergy = DateTime.Now;
                    PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    noInternet.SetActive(true);
                });
        }
        else
        {
            // This branch does not save; SetFleeEnergy saves right after calling it.
            PlayerGlobalSettings.Instance.TimeEnergy = DateTime.Now;
            noInternet.SetActive(true);
        }
    }
}

/// <summary>
/// The energy shop panel: each button sells its amount of energy for coins, souls or a video. The
/// energy goes through EnergyHandler.AddEnergyFixed, which fills up to maxEnergy; with that reached
/// the buttons are off. Too few coins or souls open the mini bank, and nothing is spent.
/// </summary>
public class BuyCoinsEnergy : MonoBehaviour
{
    public GameObject energyPanel;
    public BuyEnergyButtonSetup[] buttons;
    /// <summary>
    /// Cap for the shop: buttons and Buy stop at this value, while AddEnergyFixed still clamps at
    /// its own 8.
    /// </summary>
    [SerializeField] private int maxEnergy = 8;

    private void Start()
    {
        SetAllButtons();
    }

    public void OpenEnergy()
    {
        AudioManager.instance?.Click();
        energyPanel.SetActive(true);
        SetAllButtons();
    }

    /// <summary>
    /// Called at Start, on opening the panel, after each purchase and from EnergyHandler when
    /// energy fills.
    /// </summary>
    internal void SetAllButtons()
    {
        foreach (var setup in buttons)
        {
            BuyEnergyButtonSetup current = setup;
            current.energyAmount.text = "+" + current.energyAmountInt;
            current.price.text = current.priceInt.ToString();
            // Old listeners are removed first because this runs many times, and each run would
            // otherwise add another Buy call per click.
            current.buyButton.onClick.RemoveAllListeners();
            // Each listener captures its own setup through the local copy.
            current.buyButton.onClick.AddListener(() => Buy(current));
            current.buyButton.interactable = PlayerGlobalSettings.Instance.Energy < maxEnergy;
        }
    }

    private void Buy(BuyEnergyButtonSetup setup)
    {
        // Checked again here since a button may have been enabled before energy changed.
        if (PlayerGlobalSettings.Instance.Energy >= maxEnergy)
            return;

        switch (setup.type)
        {
            case BuyEnergyButtonType.coins:
                if (PlayerGlobalSettings.Instance.Points < setup.priceInt)
                {
                    AudioManager.instance.NoCoins();
                    MiniBank.instance?.OpenBanner();
                    return;
                }
                // Coins are spent by passing a negative amount to CoinsHandler, only after the
                // check above has passed.
                FindObjectOfType<CoinsHandler>().AddCoins(-setup.priceInt);
                AddEnergy(setup.energyAmountInt);
                break;
            case BuyEnergyButtonType.souls:
                if (PlayerGlobalSettings.Instance.Souls < setup.priceInt)
                {
                    AudioManager.instance.NoSouls();
                    MiniBank.instance?.OpenBanner();
                    return;
                }
                FindObjectOfType<SoulsHandler>().AddSouls(-setup.priceInt);
                AddEnergy(setup.energyAmountInt);
                break;
            case BuyEnergyButtonType.video:
                // Energy from a video is added only when the reward callback runs.
                AdsModel.Instance.ShowVideoForReward(() => AddEnergy(setup.energyAmountInt));
                break;
        }
    }

    private void AddEnergy(int amount)
    {
        // Rebuilding the buttons afterwards disables them once the new total reaches maxEnergy.
        FindObjectOfType<EnergyHandler>().AddEnergyFixed(amount);
        SetAllButtons();
    }
}
