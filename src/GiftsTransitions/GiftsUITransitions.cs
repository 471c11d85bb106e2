/*
 * Drives the timed gift roulette: a ScriptableObject holding the last spin time and an index into
 * RouletteTimes is loaded from JSON in Awake, then saved after a spin, on losing focus, on
 * teardown and when checking ends. From tutorial step 5 (CustomMenu), times come from the server
 * through TimeManager, and losing the network stops every coroutine and ends checking until login
 * returns. SetCurrentTime shows either an offer pack with a countdown or the roulette button. The
 * button runs RouletteOn, which spins and registers the time; RouletteOff later moves the tutorial
 * from step 4 to 5.
 */
using System;
using System.Collections;
using System.IO;
using CustomMenu;
using DailyReward;
using Server.Time;
using UnityEngine;
using UnityEngine.UI;

namespace GiftsTransitions
{
    internal class GiftsUITransitions : MonoBehaviour
    {
	    private RoulletteTimeAsset data;
	    [SerializeField] internal Ragdoll.Menu.Menu mainMenu;
	    [SerializeField] internal PackTransition packTransition;
	    [SerializeField] internal DailyRewardComponent rewardComponent;
	    [SerializeField] private Ragdoll.Roulette.Roulette roulette;
	    [SerializeField] private Text timer;
	    [SerializeField] private RouletteTimes times;
	    [SerializeField] private GameObject slidePlane;
	    [SerializeField] private Button rouletteButton;
	    [SerializeField] private Image rouletteTimerHolder;
	    [SerializeField] internal GameObject ConnectionAnimation;
	    [SerializeField] internal GameSettingsMenu gameSettingsMenu;

	    private Animator currentAnimator;
	    internal bool isRouletteActive;
	    private bool isShown;

	    private readonly int hashAct = Animator.StringToHash("Activate");
	    private readonly int hashDeact = Animator.StringToHash("Deactivate");

	    private Server.Time.TimeManager timeManager = new Server.Time.TimeManager();
	    private RewardReadiness rewardReadiness = new RewardReadiness();
	    private RewardTimer rewardTimer = new RewardTimer();

	    void Awake()
	    {
		    CreateAsset();
		    currentAnimator = roulette.GetComponent<Animator>();
	    }

	    void Start()
	    {
		    StartCoroutine(StartWithDelay());
		    Pack.onBuyPack += OnBuyPack;
	    }

	    private void OnBuyPack()
	    {
		    // Buying a pack cancels every coroutine on this component, including a pending
		    // StartWithDelay, before the daily reward restarts.
		    StopAllCoroutines();
		    rewardComponent.StartWithDalay();
	    }

	    IEnumerator StartWithDelay()
	    {
		    // From step 5 with a network, this waits until TimeManager reports login; offline or
		    // at earlier steps it waits one frame. At step 3 the custom menu is then turned on.
		    if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
		    {
			    if (Application.internetReachability != NetworkReachability.NotReachable)
			    {
				    yield return new WaitWhile(() => !timeManager.IsLoginIn());
			    }
			    else
			    {
				    yield return null;
			    }
		    }
		    else
		    {
			    yield return null;
		    }

		    if (PlayerGlobalSettings.Instance.CustomMenu == 3)
		    {
			    FindObjectOfType<CustomMenuManager>().Turn(true);
		    }
	    }

	    void OnApplicationFocus(bool focus)
	    {
		    // Saves only when focus is lost, and only once server-timed mode (step 5 or later) is
		    // on.
		    if (focus) { return; }
		    if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
		    {
			    StopAllCoroutines();
			    data = SaveAndLoad.SaveGiftScript(data);
		    }
	    }

	    void CreateAsset()
	    {
		    data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
		    data.name = "LastRoulleteGiftAsset";
		    data.hideFlags = HideFlags.HideAndDontSave;

		    // A missing file is first written from the new instance's defaults, so the load that
		    // follows always has a file to read.
		    if (!File.Exists(Paths.RouletteTimeAssetPath() + data.name + ".json"))
		    {
			    data = SaveAndLoad.SaveGiftScript(data);
		    }

		    data = SaveAndLoad.LoadGiftScript(data);
	    }

	    internal void EndCheckingForRoulette()
	    {
		    HidePack();
		    rouletteButton.gameObject.SetActive(false);
		    rouletteButton.onClick.RemoveAllListeners();
		    data = SaveAndLoad.SaveGiftScript(data);
	    }

	    void OnDestroy()
	    {
		    data = SaveAndLoad.SaveGiftScript(data);
		    Pack.onBuyPack -= OnBuyPack;
	    }

	    void Update()
	    {
		    // Runs the offline shutdown once per outage, because isShown blocks repeats until
		    // Callback clears it.
		    if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && !isShown && Application.internetReachability == NetworkReachability.NotReachable)
		    {
			    StopAllCoroutines();
			    EndCheckingForRoulette();
			    rewardComponent.DisableButtonAndEndChecking();
			    isShown = true;
			    ConnectionAnimation?.SetActive(true);
		    }
		    else if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && isShown && Application.internetReachability != NetworkReachability.NotReachable && !rewardComponent.isStartProcessRunning && timeManager.IsLoginIn())
		    {
			    // Once the network is back, login is done and the daily reward isn't already
			    // starting, the daily reward restarts with Callback.
			    rewardComponent.StartWithDalay(Callback);
		    }
	    }

	    private void Callback()
	    {
		    // isShown and the connection animation are cleared only if still logged in; otherwise
		    // Update keeps retrying the restart.
		    if (timeManager.IsLoginIn())
		    {
			    isShown = false;
			    ConnectionAnimation?.SetActive(false);
		    }
	    }

	    internal void SetCurrentTime(DateTime timeToSet)
	    {
		    if (!isReadyRoulette(timeToSet.Ticks))
		    {
			    ShowPack();
			    StartTimer(timeToSet);
		    }
		    else
		    {
			    ActivateRouletteButton();
		    }
	    }

	    void TimeRegistration(DateTime timeToReg)
	    {
		    // nextID steps up to the last index of rouletteTimes and then stays there; with three
		    // times, successive spins use 1, 2, 2, 2. A negative nextID is left unchanged.
		    if (data.nextID >= 0 && data.nextID < times.rouletteTimes.Count - 1)
		    {
			    data.nextID += 1;
		    }

		    data.currentUsedTimeID = data.nextID;
		    data.lastGiftTime = (ulong)timeToReg.Ticks;
		    data = SaveAndLoad.SaveGiftScript(data);

		    StopAllCoroutines();
		    StartTimer(timeToReg);
	    }

	    void StartTimer(DateTime serverTime)
	    {
		    // The pack is shown only when neither the daily reward nor the roulette is ready;
		    // ResetTimerAsset is passed to the daily check as its ready callback.
		    if (!isDailyReady(serverTime.Ticks, ResetTimerAsset) && !isReadyRoulette(serverTime.Ticks))
		    {
			    ShowPack();
		    }

		    rouletteButton.gameObject.SetActive(false);
		    // The countdown length is the interval chosen for this spin; the notification gets it
		    // rounded up, so 7.5 minutes becomes 8.
		    float currentTimeInMinutes = times.rouletteTimes[data.currentUsedTimeID].timeInMinutes;
		    GlobalController.instance.gameSettings.notifications.RouletteReady(Mathf.CeilToInt(currentTimeInMinutes));
		    rewardTimer.StartTimer(this, serverTime.Ticks, data.lastGiftTime, currentTimeInMinutes, RewardTimer.TimeType.InMinutes, timer, ActivateRouletteButton);
	    }

	    internal bool isDailyReady(long timeToCheck, Action OnReadyCallback = null)
	    {
		    return rewardReadiness.isReady(timeToCheck, rewardComponent.data.lastGiftTime, rewardComponent.HoursToNextGift,
			    RewardReadiness.TimeType.InHours, OnReadyCallback);
	    }

	    internal bool isReadyRoulette(long timeToCheck)
	    {
		    // Reads the interval at currentUsedTimeID, so that index must lie within
		    // rouletteTimes.
		    return rewardReadiness.isReady(timeToCheck, data.lastGiftTime, times.rouletteTimes[data.currentUsedTimeID].timeInMinutes,
			    RewardReadiness.TimeType.InMinutes);
	    }

	    internal void ResetTimerAsset()
	    {
		    // Zeroes the saved time and interval index; EndCheckingForRoulette then hides the
		    // button, clears its listeners and saves, so the button shown just before does not
		    // stay visible.
		    if (data == null) { CreateAsset(); }
		    data.currentUsedTimeID = 0;
		    data.lastGiftTime = 0;
		    ActivateRouletteButton();
		    EndCheckingForRoulette();
	    }

	    internal void TimeRegistration()
	    {
		    // Before step 5 the spin is registered at once with local UTC time; from step 5 it
		    // waits for server time, and offline nothing is registered.
		    if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
		    {
			    if (Application.internetReachability != NetworkReachability.NotReachable)
			    {
				    Action<DateTime> action = TimeRegistration;
				    timeManager.ServerTime(action);
			    }
		    }
		    else { TimeRegistration(DateTime.UtcNow); }
	    }

	    void ActivateRouletteButton()
	    {
		    HidePack();
		    rouletteButton.gameObject.SetActive(true);
		    // Adds a listener on every call; EndCheckingForRoulette and ActivateSlidePlane clear
		    // them with RemoveAllListeners.
		    rouletteButton.onClick.AddListener(() => { ActivateSlidePlane(true); });
	    }

	    internal void ActivateSlidePlane(bool isActivate)
	    {
		    if (isActivate)
		    {
			    // Opening is refused offline once server time is required, and nothing else
			    // changes in that case.
			    if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && Application.internetReachability == NetworkReachability.NotReachable)
			    {
				    gameSettingsMenu.OpenNoInternet();
				    return;
			    }
				roulette.table.AwakeTable(this);
				rouletteButton.gameObject.SetActive(false);
				rouletteButton.onClick.RemoveAllListeners();
				StartCoroutine(RouletteOn());
				// Toggling slidePlane off and on around the sound makes it go through activation
				// again on every open and close.
				slidePlane.SetActive(false);
				AudioManager.instance.SlidePlane();
				slidePlane.SetActive(true);
		    }
		    else if (!isActivate)
		    {
			    rouletteButton.gameObject.SetActive(false);
			    rouletteButton.interactable = true;
			    rouletteButton.onClick.RemoveAllListeners();
			 
				slidePlane.SetActive(false);
				AudioManager.instance.SlidePlane();
				slidePlane.SetActive(true);
				currentAnimator.SetTrigger(hashDeact);
				StartCoroutine(RouletteOff());
		    }

		    roulette.isBannerActive = isActivate;
	    }

	    IEnumerator RouletteOn()
	    {
		    // Each stage waits one frame: the UI slides out and the Activate trigger fires first,
		    // the wheel spins next, and the time is registered last, which through StartTimer
		    // hides the button again.
		    yield return null;
		    isRouletteActive = true;
		    rouletteButton.interactable = false;
		    rouletteButton.onClick.RemoveAllListeners();
		    if (!mainMenu.IsStoreActive())
		    {
			    mainMenu.Settings.SlideOut();
		    }
		    else
		    {
			    mainMenu.characterStoreBackButton.SlideOut();
		    }

		    mainMenu.Quests.SlideOut();
		    mainMenu.Achievements.SlideOut();
		    currentAnimator.SetTrigger(hashAct);
		    yield return null;
		    roulette.Spine();
		    yield return null;
		    TimeRegistration();
	    }

	    IEnumerator RouletteOff()
	    {
		    isRouletteActive = false;
		    if (!mainMenu.IsStoreActive())
		    {
			    mainMenu.Settings.SlideIn();
		    }
		    else
		    {
			    mainMenu.characterStoreBackButton.SlideIn();
		    }

		    mainMenu.Quests.SlideIn();
		    mainMenu.Achievements.SlideIn();
		    // The tutorial step advances only after the two-second wait and only from step 4, so
		    // only the first close after the first spin does it; the new step is saved at once.
		    yield return new WaitForSeconds(2f);
		    if(PlayerGlobalSettings.Instance.CustomMenu == 4)
		    {
				PlayerGlobalSettings.Instance.CustomMenu++;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
				gameSettingsMenu.SetButtons();
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(-2);
				FindObjectOfType<Ragdoll.Menu.Menu>().EnergyUIHandler();
				FindObjectOfType<EnergyHandler>().PlayEffect();
				packTransition.ShowStarterBanner(true);
				ShowPack();
				packTransition.ShowStarterBanner();
			}
	    }
		
	    void ShowPack()
	    {
		    // The starter pack takes priority over the master pack; the roulette countdown holder
		    // is visible only when neither applies.
		    if(packTransition.IsStarter())
		    {
				packTransition.ShowStarter();
				rouletteTimerHolder.gameObject.SetActive(false);
				return;
			}
		    if(packTransition.IsMaster())
		    {
				packTransition.ShowMaster();
				rouletteTimerHolder.gameObject.SetActive(false);
				return;
			}
			rouletteTimerHolder.gameObject.SetActive(true);
	    }

	    void HidePack()
	    {
		    if (packTransition.IsStarter())
		    {
				packTransition.HideStarter();
				rouletteTimerHolder.gameObject.SetActive(false);
				return;
			}
		    if (packTransition.IsMaster())
		    {
				packTransition.HideMaster();
				rouletteTimerHolder.gameObject.SetActive(false);
				return;
			}
			rouletteTimerHolder.gameObject.SetActive(false);
		}
    }
}
