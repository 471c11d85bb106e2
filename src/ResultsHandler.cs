/*
 * Runs the end-of-round and end-of-match flow of a fight level: it reacts to win, lose, slide,
 * shockwave and spawn messages, slows time, shows the game-over screen, then records statistics,
 * ad counters, energy and coin rewards and picks the scene to fade to. Round results go into a
 * per-actor win tally in PlayerGlobalSettings.matchData. A side that reaches two round wins ends
 * the match and sets isLastRound; otherwise OnSlideMiddle reloads the level for another round.
 * Online, round wins are shared through the AddWinCount RPC, and the next PvP level is agreed
 * through a cached room event with code 0 that both players raise. Update runs a round timer that
 * starts a sudden-death hazard once the configured round time passes, and handlers are registered
 * only between OnEnable and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Anima2D;
using Cinemachine;
using ExitGames.Client.Photon;
using Managers;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll;
using Ragdoll.Offers;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using Server.Time;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using VoxelBusters.NativePlugins.MediaLibrary;
using VoxelBusters.NativePlugins.Sharing;
using Object = UnityEngine.Object;

public class ResultsHandler : BaseViewPresenter, IOnEventCallback
{
	public Animator endAnim;

	public FaderToLevel fader;

	public Image screenshotThumb;

	public Camera gameCam;

	public Canvas settingsCanvas;

	public GameObject[] suddenDeath;

	public PostProcessLayer ppLayer;

	public PostProcessVolume ppVolume;

	/// <summary>
	/// Seconds over which EnablePP ramps the post-process volume weight from 0 to 1, counted in
	/// scaled time.
	/// </summary>
	public float ppEnableTime;

	/// <summary>
	/// Duration of the slowdown lerp in ChangeTimeScale. Progress advances by scaled deltaTime, so
	/// the slowdown takes longer than this in real seconds once time slows.
	/// </summary>
	public float timeScaleTime;

	/// <summary>
	/// Time scale held for two real seconds at the end of ChangeTimeScale before normal speed
	/// returns.
	/// </summary>
	public float endTimeScale;

	public AchievementList achievements;

	public CoinsHandler coinsHandle;

	public HealthDamageManager hdm;

	public EnergyHandler timeChecker;

	public RankBadge rankBadge;

	public UISetup winUI;

	public UISetup loseUI;

	public Image[] UIBG;

	public Image UIheader;

	public Image UIplatform;

	public Transform auraPos;

	public GameObject gameSettings;

	public GameSettingsMenu settingsScript;

	[Header("Char Setup")]
	public Transform charPosition;

	/// <summary>
	/// Added to charPosition's y when the end-screen character is placed.
	/// </summary>
	public float yOffset;

	/// <summary>
	/// Matched by GameObject name against the string form of the current character type; the first
	/// match is used.
	/// </summary>
	public GameObject[] characters;

	public RuntimeAnimatorController girlAnimCon;

	public RuntimeAnimatorController manAnimCon;

	[Header("UI setup")]
	public GameObject sideButtons;

	public Canvas inputCanvas;

	public Canvas HUDCanvas;

	public Canvas emotesCanvas;

	public GameObject slidePanel;

	public Text pointsNum;

	public Text underCoinsPoints;

	public Camera endGameCamera;

	public CinemachineVirtualCamera deathCam;

	public Canvas gameOverCanvas;

	public GameObject chest;

	public GameObject coins;

	public Text rightPanelСoinsText;

	public Text mpStatusText;

	public Button mainBut;

	public Button nextButton;

	[Header("Chest Banner")]
	public GameObject chestBanChest;

	public SLayout chestBanner;

	public GameObject buttons;

	public Button chestOpenButton;

	public Button claimButton;

	public Button claim2Button;

	public ParticleSystem addCoins;

	public GameObject Packs;

	/// <summary>
	/// Instantiated from Packs in Start, and only when Packs is set.
	/// </summary>
	private PackTransition transition;

	/// <summary>
	/// This round's points, cached by SetResultsNumbers; rewards always add matchPoints from
	/// earlier rounds to it.
	/// </summary>
	private int currentPoints;

	/// <summary>
	/// Actor numbers that raised the restart event. The next PvP level loads once two distinct
	/// actors are present.
	/// </summary>
	private List<int> readyRestart = new List<int>();

	/// <summary>
	/// Set by the first win or lose result. It blocks repeated results, stops the round timer and
	/// freezes the death-cam target.
	/// </summary>
	internal bool gameOver;

	private Animator anim;

	/// <summary>
	/// Set only in YouLoseReal. It selects the audio, screenshot, character trigger, energy cost
	/// and share text.
	/// </summary>
	private bool lose;

	private SLayout[] buttonsS;

	private SLayout[] chestBannerS;

	/// <summary>
	/// Index into pvpLevels.sceneNames. It stays -1 until an event carries an in-range index, and
	/// only the master client sends one.
	/// </summary>
	private int nextLevel = -1;

	private MultiplayerManager mm;

	private bool startTimer;

	private float time;

	/// <summary>
	/// Actors reported by AddWinCount this round. Online, CheckWinCount waits until both players'
	/// reports have arrived.
	/// </summary>
	private List<int> updatedList = new List<int>();

	/// <summary>
	/// Makes sudden death trigger at most once per loaded round.
	/// </summary>
	private bool sudDeath;

	/// <summary>
	/// Set when either side reaches two round wins; OnSlideMiddle then shows the final results
	/// instead of reloading.
	/// </summary>
	private bool isLastRound;

	/// <summary>
	/// Pooled sudden-death hazard instance; it is hidden when the results appear.
	/// </summary>
	private GameObject death;

	/// <summary>
	/// Set when the opponent left. It forces the final results and makes Next return to the Load
	/// scene.
	/// </summary>
	private bool otherLeft;

	[SerializeField]
	private UpgradesMenu upgrades;

	[SerializeField]
	private GameSettingsMenu gameSettingsMenu;

	private CustomOffer offer;

	internal static OnLastRound onLastRoundEvent;

	/// <summary>
	/// Starts as a delegate that only logs, so the field is non-null and ExitGame can invoke it
	/// without a check.
	/// </summary>
	private Action homePressed = delegate
	{
		AndroidModel.AdInjectLog("xxz   '<>c'::'<.ctor>b__137_0'");
	};

	internal bool showingAds;

	[SerializeField]
	private Text timerText;

	[SerializeField]
	private bool useTimer = true;

	/// <summary>
	/// Makes OnShockwaveStop run once, and gates Escape-to-Claim in Update.
	/// </summary>
	private bool shockwaveStopped;

	/// <summary>
	/// Set when the chest banner fade-out completes; Escape can exit to the menu only after that.
	/// </summary>
	private bool afterChest;

	private bool timeScaleChanging;

	public event Action HomePressed
	{
		add
		{
			AndroidModel.AdInjectLog("xxz   ResultsHandler::add_HomePressed");
			// Lock-free add: it reads the current delegate, combines in the new handler and swaps
			// the result in with CompareExchange.
			Action action = homePressed;
			Action action2;
			do
			{
				action2 = action;
				Action value2 = (Action)Delegate.Combine(action2, value);
				// CompareExchange returns the value it found. If that differs from action2,
				// another thread changed the field, the swap did not happen, and the loop retries
				// with the fresh value.
				action = Interlocked.CompareExchange(ref homePressed, value2, action2);
			}
			while ((object)action != action2);
		}
		remove
		{
			AndroidModel.AdInjectLog("xxz   ResultsHandler::remove_HomePressed");
			Action action = homePressed;
			Action action2;
			do
			{
				action2 = action;
				// Same retry loop as add, but Delegate.Remove drops the handler from the chain.
				Action value2 = (Action)Delegate.Remove(action2, value);
				action = Interlocked.CompareExchange(ref homePressed, value2, action2);
			}
			while ((object)action != action2);
		}
	}

	public ResultsHandler()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::.ctor");
	}

	private void Start()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Start");
		// Packs is optional; without it no PackTransition is created here.
		if (Packs != null)
		{
			// Placed at the game-over canvas pose and given that canvas's world camera, so the
			// transition renders through the same camera.
			transition = Object.Instantiate(Packs, gameOverCanvas.transform.position, gameOverCanvas.transform.rotation).GetComponent<PackTransition>();
			transition.GetComponent<Canvas>().worldCamera = gameOverCanvas.worldCamera;
		}
		offer = Object.FindObjectOfType<CustomOffer>();
		settingsCanvas.worldCamera = gameCam;
		DisableObjects();
		buttonsS = buttons.GetComponentsInChildren<SLayout>();
		chestBannerS = chestBanner.GetComponentsInChildren<SLayout>();
		mm = GetComponent<MultiplayerManager>();
		// Offline only. Offline AddWinCount stores lost rounds under key 2, so listeners hear true
		// when the opponent already holds a round entry and false otherwise, including when
		// matchData is null or empty.
		if (!PhotonNetwork.IsConnected)
		{
			if (PlayerGlobalSettings.Instance.matchData != null && PlayerGlobalSettings.Instance.matchData.Count > 0)
			{
				if (PlayerGlobalSettings.Instance.matchData.ContainsKey(2))
				{
					if (onLastRoundEvent != null)
					{
						onLastRoundEvent.Invoke(isLastRound: true);
					}
				}
				else if (onLastRoundEvent != null)
				{
					onLastRoundEvent.Invoke(isLastRound: false);
				}
			}
			else if (onLastRoundEvent != null)
			{
				onLastRoundEvent.Invoke(isLastRound: false);
			}
		}
	}

	/// <summary>
	/// Puts the results UI into its hidden starting state: post-processing off, timer at zero,
	/// banners, end camera, panels, coins and side buttons inactive.
	/// </summary>
	private void DisableObjects()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::DisableObjects");
		if (!PhotonNetwork.IsConnected)
		{
			mpStatusText.enabled = false;
		}
		ppLayer.enabled = false;
		time = 0f;
		buttons.SetActive(value: false);
		chestBanner.gameObject.SetActive(value: false);
		endGameCamera.gameObject.SetActive(value: false);
		slidePanel.gameObject.SetActive(value: false);
		gameOverCanvas.gameObject.SetActive(value: false);
		coins.SetActive(value: false);
		sideButtons.SetActive(value: false);
		if (SceneManager.GetActiveScene().name != "Tutorial_3.2")
		{
			SetButtons(nextBut: true, mainButton: true);
		}
		else
		{
			SetButtons(nextBut: false, mainButton: false);
		}
	}

	/// <summary>
	/// Freezes gameplay and moves the settings canvas and any custom offer canvas onto the end-game
	/// camera before activating the slide panel. The result content itself is built later in
	/// OnSlideMiddle.
	/// </summary>
	private void ShowGameOver()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ShowGameOver");
		ClearScreenAndShowDeath();
		endGameCamera.gameObject.SetActive(value: true);
		settingsCanvas.worldCamera = endGameCamera;
		slidePanel.SetActive(value: true);
		if (CustomOffer.instance != null)
		{
			CustomOffer.instance.current.worldCamera = endGameCamera;
		}
	}

	public void SetCanvases(bool visible)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetCanvases");
		if (inputCanvas != null)
		{
			inputCanvas.gameObject.SetActive(visible);
		}
		if (HUDCanvas != null)
		{
			HUDCanvas.gameObject.SetActive(visible);
		}
		if (emotesCanvas != null)
		{
			emotesCanvas.gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// Hides input, HUD and emote canvases, then disables player controls, gun spawning and
	/// waypoint movement in every instance found in the scene.
	/// </summary>
	private void ClearScreenAndShowDeath()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ClearScreenAndShowDeath");
		SetCanvases(visible: false);
		if (mm != null)
		{
			mm.inputBlocker.SetActive(value: false);
		}
		foreach (InputManager inputManager in Object.FindObjectsOfType<InputManager>())
		{
			inputManager.disableControls = true;
		}
		foreach (GunSpawner gunSpawner in Object.FindObjectsOfType<GunSpawner>())
		{
			gunSpawner.enabled = false;
		}
		foreach (WaypointMover waypointMover in Object.FindObjectsOfType<WaypointMover>())
		{
			waypointMover.enabled = false;
		}
	}

	/// <summary>
	/// Chooses what happens when the slide reaches its middle. Tutorials 1 and 3.1 advance to the
	/// next tutorial. A round that did not end the match, outside a tutorial and with the opponent
	/// present, reloads: online through the MultiReset scene, offline by loading the same scene
	/// again. Every other case shows the final results.
	/// </summary>
	private void OnSlideMiddle()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnSlideMiddle");
		AudioManager.instance?.StopDrums();
		if (SceneManager.GetActiveScene().name == "Tutorial 1")
		{
			endAnim.enabled = false;
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(5);
			FadeToLevel("Tutorial 2");
		}
		else if (SceneManager.GetActiveScene().name == "Tutorial_3.1")
		{
			endAnim.enabled = false;
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(19);
			FadeToLevel("Tutorial_3.2");
		}
		else if (!isLastRound && !hdm.tutorial && !otherLeft)
		{
			if (PhotonNetwork.IsConnected)
			{
				PlayerGlobalSettings.Instance.lastLevel = SceneManager.GetActiveScene().name;
				FadeToLevel("MultiReset", multi: true, multiRestart: true);
				endAnim.enabled = false;
			}
			else
			{
				FadeToLevel(SceneManager.GetActiveScene().name);
				endAnim.enabled = false;
			}
		}
		else
		{
			// Final-results branch, reached on the last round, in a tutorial, or after the
			// opponent left.
			SetAds();
			// Stops any slowdown, post-process ramp or siren coroutine still running from the
			// round.
			StopAllCoroutines();
			ppLayer.enabled = false;
			if (deathCam != null)
			{
				deathCam.m_Follow = null;
			}
			// Energy is refreshed outside tutorials, and a lost match costs one energy point.
			if (!hdm.tutorial)
			{
				timeChecker.UpdateEnergyTillNow(updateDaily: false);
				timeChecker.onUpdate = true;
				if (lose)
				{
					SetLoseEnergy();
				}
			}
			if (hdm.tutorial)
			{
				SkipButton skipButton = Object.FindObjectOfType<SkipButton>();
				if (skipButton != null)
				{
					skipButton.gameObject.SetActive(value: false);
				}
			}
			// Targets, guns and the sudden-death hazard are deactivated so they do not show behind
			// the results screen.
			foreach (Target target in Object.FindObjectsOfType<Target>())
			{
				target.gameObject.SetActive(value: false);
			}
			foreach (GunController gun in Object.FindObjectsOfType<GunController>())
			{
				gun.gameObject.SetActive(value: false);
			}
			if (death != null)
			{
				death.SetActive(value: false);
			}
			// A loss shows the gameplay screen and a win shows the screenshot taken in
			// CheckWinCount. If the image is missing, the thumbnail is hidden.
			if (lose)
			{
				AudioManager.instance.MuteBgAndPlaySound(AudioManager.instance.audioFiles.loseAudio);
				if (GlobalController.instance.screenshot.GetGameplayScreen() != null)
				{
					screenshotThumb.sprite = Sprite.Create(GlobalController.instance.screenshot.GetGameplayScreen(), new Rect(0f, 0f, GlobalController.instance.screenshot.GetGameplayScreen().width, GlobalController.instance.screenshot.GetGameplayScreen().height), new Vector2(0.5f, 0.5f));
				}
				else
				{
					screenshotThumb.gameObject.SetActive(value: false);
				}
			}
			else
			{
				AudioManager.instance.CrossfadeBgAudio(AudioManager.instance.audioFiles.winAudio);
				if (GlobalController.instance.screenshot.GetScreenshot() != null)
				{
					screenshotThumb.sprite = Sprite.Create(GlobalController.instance.screenshot.GetScreenshot(), new Rect(0f, 0f, GlobalController.instance.screenshot.GetScreenshot().width, GlobalController.instance.screenshot.GetScreenshot().height), new Vector2(0.5f, 0.5f));
				}
				else
				{
					screenshotThumb.gameObject.SetActive(value: false);
				}
			}
			gameOverCanvas.gameObject.SetActive(value: true);
			sideButtons.SetActive(value: true);
			// Statistics are recorded before ChestOpen fills in the reward numbers.
			SetStats();
			ChestOpen();
		}
	}

	/// <summary>
	/// Shows the banner, then updates the win-video counters outside tutorial scenes.
	/// WinCountForAds rises on every result while below 5. From 5 on, only PvE wins raise it, and
	/// at 8 a win video plays if no offer is showing this game over. AfterAds then resets it to 5,
	/// so later videos come every third PvE win (5, 6, 7, 8). PvP wins raise WinCountForAdsPvP,
	/// which plays a video at 4 and resets to 0.
	/// </summary>
	private void SetAds()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetAds");
		AdsModel.Instance?.ShowBanner(show: true);
		if (SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
		{
			return;
		}
		if (StaticSettings.IsThisGameThisBot)
		{
			CustomOffer.instance?.LoosesCounting(lose);
		}
		if (PlayerGlobalSettings.Instance?.WinCountForAds < 5)
		{
			PlayerGlobalSettings.Instance.WinCountForAds++;
		}
		else if (!lose)
		{
			if (!PlayerGlobalSettings.Instance.isFromPvp)
			{
				PlayerGlobalSettings.Instance.WinCountForAds++;
				if (PlayerGlobalSettings.Instance?.WinCountForAds >= 8 && CustomOffer.instance != null && !CustomOffer.instance.IsAnyOffersInThisGameOver())
				{
					Action onAdsEnd = delegate
					{
						AndroidModel.AdInjectLog("xxz   ResultsHandler::'<SetAds>b__86_0'");
						AfterAds();
					};
					showingAds = true;
					AdsModel.Instance?.ShowUnityWinVideo(onAdsEnd);
				}
			}
			else
			{
				PlayerGlobalSettings.Instance.WinCountForAdsPvP++;
				if (PlayerGlobalSettings.Instance?.WinCountForAdsPvP >= 4 && CustomOffer.instance != null && !CustomOffer.instance.IsAnyOffersInThisGameOver())
				{
					Action onPvpAdsEnd = delegate
					{
						AndroidModel.AdInjectLog("xxz   ResultsHandler::'<SetAds>b__86_1'");
						AfterAds();
					};
					showingAds = true;
					AdsModel.Instance?.ShowUnityWinVideo(onPvpAdsEnd);
				}
			}
		}
		PlayerGlobalSettings.Instance?.SaveToDefaultPath();
	}

	/// <summary>
	/// Completion callback of the win video: clears showingAds, resets both counters and saves.
	/// </summary>
	private void AfterAds()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::AfterAds");
		showingAds = false;
		PlayerGlobalSettings.Instance.WinCountForAds = 5;
		PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
		PlayerGlobalSettings.Instance?.SaveToDefaultPath();
	}

	/// <summary>
	/// Tutorials only mark tutorial progress and return. Other rounds record daily quests, levels
	/// and settings played, win streak, rank, win, loss and play analytics, roulette and
	/// starter-pack counters, then upload all stats.
	/// </summary>
	private void SetStats()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetStats");
		if (hdm.tutorial)
		{
			if (SceneManager.GetActiveScene().name == "Tutorial 2")
			{
				PlayerGlobalSettings.Instance.TutorialsFinished = 1;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
				return;
			}
			if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
			{
				PlayFabStats.instance.SetTutorialAchievement(2, updateNow: true);
				PlayerGlobalSettings.Instance.TutorialsFinished = 2;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
				PlayFabStats.instance.SetUserAchievementData();
				return;
			}
		}
		else
		{
			DailyQuestData.Instance.AddStatistic(DailyStatName.gamesPlayed, 1);
			DailyQuestData.Instance.AddStatistic(DailyStatName.levelPlayed, SceneManager.GetActiveScene().buildIndex.ToString());
			// Full health at game over counts as a flawless round.
			if (hdm.GetCurrentPlayerHealth() >= 100f)
			{
				DailyQuestData.Instance.AddStatistic(DailyStatName.flawless, 1);
			}
			if (!lose)
			{
				PlayFabStats.instance.IncrementLocalStat(StatName.winStreak, 1);
			}
			// Build indexes are added once each, so levelsPlayed holds distinct levels.
			if (!PlayFabStats.instance.dataAsset.customAchievementData.levelsPlayed.Contains(SceneManager.GetActiveScene().buildIndex))
			{
				PlayFabStats.instance.dataAsset.customAchievementData.levelsPlayed.Add(SceneManager.GetActiveScene().buildIndex);
			}
			LevelSettingInfo levelSettingInfo = Object.FindObjectOfType<LevelSettingInfo>();
			if (levelSettingInfo != null)
			{
				LevelSetting levelSetting = levelSettingInfo.levelSetting;
				if (!PlayFabStats.instance.dataAsset.customAchievementData.settingsPlayed.Contains(levelSetting))
				{
					PlayFabStats.instance.dataAsset.customAchievementData.settingsPlayed.Add(levelSetting);
				}
			}
			else
			{
				MonoDebug.LogError("No Level Setting info. Please add.", true);
			}
			if (!PlayerGlobalSettings.Instance.isFromPvp && PlayFabStats.instance.GetStatistic(StatName.testXP) == 2)
			{
				PlayFabStats.instance.SetTutorialAchievement(3, updateNow: false);
			}
			if (!lose)
			{
				if (PlayerGlobalSettings.Instance.isFromPvp)
				{
					rankBadge.AddRank(win: true);
					DailyQuestData.Instance?.AddStatistic(DailyStatName.getRank, 1);
					DailyQuestData.Instance?.AddStatistic(DailyStatName.winMulti, 1);
					AnalyticsModuleManager.instance?.devToDev.IncrementPvpWins();
				}
				else
				{
					rankBadge.ShowRank();
					AnalyticsModuleManager.instance?.devToDev.IncrementPveWins();
				}
				PlayFabStats.instance.IncrementLocalStat(StatName.wins, 1);
				DailyQuestData.Instance.AddStatistic(DailyStatName.wins, 1);
				if (RouletteModManager.instance != null)
				{
					RouletteModManager.instance.OnLooseCount(isWin: true);
				}
				// Starter-pack wins are counted only after both the rate prompt and the starter
				// offer have been shown.
				if (PlayerGlobalSettings.Instance.RateFirstTimeShowed && PlayerGlobalSettings.Instance.IsStarterShowed)
				{
					PlayerGlobalSettings.Instance.WinCountForStarterPack = PlayerGlobalSettings.Instance.WinCountForStarterPack + 1;
					PlayerGlobalSettings.Instance.SaveToDefaultPath();
				}
				// The master banner check needs network access, because it compares against server
				// time rather than the device clock.
				if (PlayerGlobalSettings.Instance.FirstPlayDateSaved && !PlayerGlobalSettings.Instance.IsMasterShowed && !PlayerGlobalSettings.Instance.IsMasterPurchased && Application.internetReachability != NetworkReachability.NotReachable)
				{
					Action<DateTime> action = delegate(DateTime time)
					{
						AndroidModel.AdInjectLog("xxz   ResultsHandler::'<SetStats>b__88_0'");
						ServerTimeCallback(time);
					};
					new Server.Time.TimeManager().ServerTime(action);
				}
			}
			else
			{
				if (PlayerGlobalSettings.Instance.isFromPvp)
				{
					AnalyticsModuleManager.instance?.devToDev.IncrementPvpLoses();
					rankBadge.AddRank(win: false);
				}
				else
				{
					rankBadge.ShowRank();
					AnalyticsModuleManager.instance?.devToDev.IncrementPveLoses();
				}
				if (RouletteModManager.instance != null)
				{
					RouletteModManager.instance.OnLooseCount(isWin: false);
				}
			}
			if (PlayerGlobalSettings.Instance.isFromPvp)
			{
				PlayFabStats.instance.IncrementLocalStat(StatName.multiPlay, 1);
				DailyQuestData.Instance.AddStatistic(DailyStatName.playMulti, 1);
				AnalyticsModuleManager.instance?.devToDev.IncrementPvpPlays();
			}
			else
			{
				AnalyticsModuleManager.instance?.devToDev.IncrementPvePlays();
			}
			PlayFabStats.instance.UploadAllStats();
			PlayFabStats.instance.SetUserAchievementData();
		}
	}

	/// <summary>
	/// Shows the master banner once, when the server time is later than the first play time plus
	/// three days, then saves the flag so it is not shown again.
	/// </summary>
	private void ServerTimeCallback(DateTime time)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ServerTimeCallback");
		DateTime date = PlayerGlobalSettings.Instance.FirstPlay;
		date = date.AddDays(3.0);
		if (date.Ticks < time.Ticks && !PlayerGlobalSettings.Instance.showMasterBannerFirstTimeOnGO)
		{
			Object.FindObjectOfType<PackTransition>().ShowMasterBanner(show: true);
			PlayerGlobalSettings.Instance.showMasterBannerFirstTimeOnGO = true;
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
		}
	}

	/// <summary>
	/// left is true when the opponent left. Tutorial scenes whose name starts with Tutorial_3 get
	/// the slowdown, which ends in ShowGameOver; other tutorials show it at once. Outside tutorials
	/// only the first result counts. A normal win slows time and reports the round, while a win by
	/// departure shows the results immediately.
	/// </summary>
	private void YouWin(bool left)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::YouWin");
		if (left)
		{
			otherLeft = true;
			SetOtherLeftState(youDisc: false);
		}
		if (hdm.tutorial)
		{
			if (SceneManager.GetActiveScene().name.StartsWith("Tutorial_3"))
			{
				StartCoroutine(ChangeTimeScale());
				SetUI(winUI);
				gameOver = true;
				startTimer = false;
			}
			else
			{
				ShowGameOver();
				SetUI(winUI);
				gameOver = true;
				startTimer = false;
			}
		}
		else
		{
			if (gameOver)
			{
				return;
			}
			PlayFabStats.instance.IncrementLocalStat(StatName.kill, 1, updateNow: true);
			gameOver = true;
			startTimer = false;
			if (!left)
			{
				StartCoroutine(ChangeTimeScale());
				winCount(win: true);
				// Exactly 100 health at the kill plays the flawless sound.
				if (hdm.GetCurrentPlayerHealth() == 100f)
				{
					AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.flawless);
				}
			}
			else
			{
				YouWinReal(left);
				ShowGameOver();
			}
		}
	}

	/// <summary>
	/// Mirrors YouWin for a loss. A normal loss only reports the round; the lose UI is applied
	/// later in CheckWinCount if the match is decided.
	/// </summary>
	private void YouLose(bool left)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::YouLose");
		if (left)
		{
			otherLeft = true;
		}
		if (!gameOver)
		{
			gameOver = true;
			startTimer = false;
			if (!left)
			{
				StartCoroutine(ChangeTimeScale());
				winCount(win: false);
				return;
			}
			YouLoseReal(left);
			ShowGameOver();
		}
	}

	/// <summary>
	/// Online, the local actor number is sent to every client through the server, so all clients
	/// apply both reports in the same order. Offline, the player's round wins go under key 1 and
	/// losses under key 2.
	/// </summary>
	private void winCount(bool win)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::winCount");
		if (PhotonNetwork.IsConnected)
		{
			object[] parameters = new object[2] { PhotonNetwork.LocalPlayer.ActorNumber, win };
			photonView.RPC("AddWinCount", RpcTarget.AllViaServer, parameters);
		}
		else if (win)
		{
			AddWinCount(1, win: true);
		}
		else
		{
			AddWinCount(2, win: false);
		}
	}

	/// <summary>
	/// Marks the match lost and applies the lose visuals; after a disconnect it also re-enables the
	/// result buttons.
	/// </summary>
	private void YouLoseReal(bool left)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::YouLoseReal");
		lose = true;
		SetUI(loseUI);
		if (left)
		{
			SetOtherLeftState(youDisc: true);
		}
	}

	private void YouWinReal(bool left)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::YouWinReal");
		SetUI(winUI);
		if (left)
		{
			SetOtherLeftState(youDisc: false);
		}
	}

	/// <summary>
	/// Makes sure the actor has an entry, then increments it. Online only a win increments, because
	/// both players report each round. Example: actor 1 wins, and the calls (1,true) and (2,false)
	/// give {1:1, 2:0}; CheckWinCount runs after the second call. Offline every call increments, so
	/// key 2 counts lost rounds.
	/// </summary>
	[PunRPC]
	private void AddWinCount(int actorWin, bool win)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::AddWinCount");
		if (!PlayerGlobalSettings.Instance.matchData.ContainsKey(actorWin))
		{
			PlayerGlobalSettings.Instance.matchData.Add(actorWin, 0);
		}
		if ((PhotonNetwork.IsConnected && win) || !PhotonNetwork.IsConnected)
		{
			PlayerGlobalSettings.Instance.matchData[actorWin]++;
		}
		updatedList.Add(actorWin);
		if (PhotonNetwork.IsConnected)
		{
			if (updatedList.Count == 2)
			{
				CheckWinCount();
			}
		}
		else
		{
			CheckWinCount();
		}
	}

	/// <summary>
	/// The first side to two round wins takes the match. Example offline: {1:2, 2:1} sets
	/// playerWonMatch. Online, the local actor number takes the place of key 1.
	/// </summary>
	private void CheckWinCount()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::CheckWinCount");
		bool playerWonMatch = false;
		bool opponentWonMatch = false;
		foreach (KeyValuePair<int, int> matchDatum in PlayerGlobalSettings.Instance.matchData)
		{
			if (PhotonNetwork.IsConnected)
			{
				if (matchDatum.Key == PhotonNetwork.LocalPlayer.ActorNumber && matchDatum.Value >= 2)
				{
					playerWonMatch = true;
				}
				else if (matchDatum.Key != PhotonNetwork.LocalPlayer.ActorNumber && matchDatum.Value >= 2)
				{
					opponentWonMatch = true;
				}
			}
			else if (matchDatum.Key == 1 && matchDatum.Value >= 2)
			{
				playerWonMatch = true;
			}
			else if (matchDatum.Key != 1 && matchDatum.Value >= 2)
			{
				opponentWonMatch = true;
			}
		}
		if (playerWonMatch)
		{
			// The screenshot is taken here, at match end, so the results screen and Share can use
			// it.
			GlobalController.instance.screenshot.TakeScreenshot();
			YouWinReal(left: false);
			isLastRound = true;
		}
		else if (opponentWonMatch)
		{
			GlobalController.instance.screenshot.TakeScreenshot();
			YouLoseReal(left: false);
			isLastRound = true;
		}
		else
		{
			// Undecided match: this round's points are banked in matchPoints so the final reward
			// covers every round.
			PlayerGlobalSettings.Instance.matchPoints += hdm.GetCurrentPoints();
		}
	}

	/// <summary>
	/// Re-enables both result buttons after a disconnect. The status text changes only when the
	/// other player is the one who left.
	/// </summary>
	private void SetOtherLeftState(bool youDisc)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetOtherLeftState");
		SetButtons(nextBut: true, mainButton: true);
		if (!youDisc)
		{
			mpStatusText.text = "Player left";
		}
	}

	/// <summary>
	/// Next stays disabled while this client waits for the other player's restart event.
	/// </summary>
	private void SetWaitingText()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetWaitingText");
		SetButtons(nextBut: false, mainButton: true);
		mpStatusText.text = "Waiting for other player";
	}

	/// <summary>
	/// Applies the win or lose sprites to the backgrounds, platform and header. Each call adds a
	/// new aura instance under auraPos.
	/// </summary>
	private void SetUI(UISetup uiclass)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetUI");
		foreach (Image image in UIBG)
		{
			image.sprite = uiclass.BG;
		}
		UIplatform.sprite = uiclass.platform;
		UIheader.sprite = uiclass.header;
		Object.Instantiate(uiclass.aura, auraPos);
	}

	/// <summary>
	/// Copies the main camera's orthographic size into the death cam before following the new
	/// target. After game over the calls are ignored, so the camera keeps its last target.
	/// </summary>
	private void UpdateDeathCamTarget(Transform target)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::UpdateDeathCamTarget");
		if (deathCam != null && !gameOver)
		{
			deathCam.m_Lens.OrthographicSize = Camera.main.orthographicSize;
			deathCam.m_Follow = target;
		}
	}

	/// <summary>
	/// Removes one energy point, refreshes the energy display and saves. When the count lands on
	/// exactly 4, timeChecker.SetTimeEnergy is also called.
	/// </summary>
	internal void SetLoseEnergy()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetLoseEnergy");
		PlayerGlobalSettings.Instance.Energy--;
		timeChecker.UpdateCurrentEnergy();
		if (PlayerGlobalSettings.Instance.Energy == 4)
		{
			timeChecker.SetTimeEnergy();
		}
		PlayerGlobalSettings.Instance.SaveToDefaultPath();
	}

	/// <summary>
	/// The displayed total is this round's points plus banked match points. Example: 30 now plus 50
	/// from earlier rounds shows 80 in both texts.
	/// </summary>
	private void SetResultsNumbers()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetResultsNumbers");
		currentPoints = hdm.GetCurrentPoints();
		pointsNum.text = (currentPoints + PlayerGlobalSettings.Instance.matchPoints) + " 获得金币!";
		underCoinsPoints.text = "+" + (currentPoints + PlayerGlobalSettings.Instance.matchPoints);
		coinsHandle.SetCoinsText();
	}

	private void SetCharacter()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetCharacter");
		foreach (GameObject character in characters)
		{
			if (character.name == PlayerGlobalSettings.Instance.GetCurrentType().ToString())
			{
				SetCharacterGO(character);
				break;
			}
		}
	}

	/// <summary>
	/// Builds the end-screen character under a new parent placed at charPosition plus yOffset, with
	/// z fixed at 1. It picks the animator by the character's isGirl flag, moves its sprite meshes
	/// to the GameOverCharacter sorting layer, fires the win or lose trigger and scales the
	/// character by 6.
	/// </summary>
	private void SetCharacterGO(GameObject go)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetCharacterGO");
		GameObject parent = new GameObject("EndAnimationParent");
		GameObject character = Object.Instantiate(go, Vector3.zero, Quaternion.identity, parent.transform);
		parent.transform.position = new Vector3(charPosition.position.x, charPosition.position.y + yOffset, 1f);
		anim = character.GetComponent<Animator>();
		if (PlayerGlobalSettings.Instance.GetCurrentObject().isGirl)
		{
			anim.runtimeAnimatorController = girlAnimCon;
		}
		else
		{
			anim.runtimeAnimatorController = manAnimCon;
		}
		foreach (SpriteMeshInstance spriteMesh in character.GetComponentsInChildren<SpriteMeshInstance>())
		{
			spriteMesh.sortingLayerName = "GameOverCharacter";
		}
		if (lose)
		{
			anim.SetTrigger("lose");
		}
		else
		{
			anim.SetTrigger("win");
		}
		anim.enabled = true;
		character.transform.localScale = Vector3.one * 6f;
	}

	/// <summary>
	/// With no energy left, only the energy purchase screen opens. Otherwise the match tally and
	/// banked points are cleared. PvP either returns to Load when the opponent is gone or raises
	/// the restart event. Single player picks a random bot skin and fades to the level chosen by
	/// the project scene manager.
	/// </summary>
	public void Next()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Next");
		if (PlayerGlobalSettings.Instance.Energy <= 0)
		{
			Object.FindObjectOfType<BuyCoinsEnergy>().OpenEnergy();
			return;
		}
		AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.fightButton);
		PlayerGlobalSettings.Instance.matchPoints = 0;
		PlayerGlobalSettings.Instance.matchData.Clear();
		if (PlayerGlobalSettings.Instance.isFromPvp)
		{
			if (!PhotonNetwork.IsConnected)
			{
				otherLeft = true;
			}
			if (otherLeft)
			{
				FadeToLevel("Load");
				return;
			}
			int currentLevelIndex;
			int nextLevelIndex;
			// Only the master picks the next level. It adds the current index to the played
			// history, and when the history covers every level it is reset to just the current
			// one, so the next pick always differs from the current level. Example with 4 levels:
			// history {0,2}, current 1, gives {0,2,1}, and the random loop can only settle on 3.
			if (PhotonNetwork.IsMasterClient)
			{
				currentLevelIndex = Array.IndexOf(GlobalController.instance.gameSettings.pvpLevels.sceneNames, SceneManager.GetActiveScene().name);
				PlayerGlobalSettings.Instance.pvpPlayedLevels.Add(currentLevelIndex);
				if (PlayerGlobalSettings.Instance.pvpPlayedLevels.Count == GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
				{
					PlayerGlobalSettings.Instance.pvpPlayedLevels.Clear();
					PlayerGlobalSettings.Instance.pvpPlayedLevels.Add(currentLevelIndex);
				}
				if (GlobalController.instance.gameSettings.pvpLevels.random)
				{
					nextLevelIndex = UnityEngine.Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
					while (PlayerGlobalSettings.Instance.pvpPlayedLevels.Contains(nextLevelIndex))
					{
						nextLevelIndex = UnityEngine.Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
					}
				}
				else
				{
					// Sequential mode moves to the following index and wraps from the last level
					// to 0, for example from 3 to 0 with 4 levels.
					nextLevelIndex = currentLevelIndex + 1;
				}
				if (nextLevelIndex >= GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
				{
					nextLevelIndex = 0;
				}
			}
			else
			{
				// Non-master clients send -1, which OnEvent ignores as a level choice.
				nextLevelIndex = -1;
			}
			object[] data = new object[2] { PhotonNetwork.LocalPlayer.ActorNumber, nextLevelIndex };
			RaiseEvent(0, data);
			SetWaitingText();
			return;
		}
		BotSkinManager.SetRandomBotObject();
		SetButtons(nextBut: false, mainButton: true);
		string level = new Project.SceneManager.SceneManager().GetLevel();
		FadeToLevel(level);
	}

	/// <summary>
	/// Sends the event to every client, including the sender, reliably. It is added to the room
	/// cache, so Photon also delivers it to players who join the room later.
	/// </summary>
	private void RaiseEvent(byte code, object[] data)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::RaiseEvent");
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions
		{
			Receivers = ReceiverGroup.All,
			CachingOption = EventCaching.AddToRoomCache
		};
		SendOptions sendOptions = new SendOptions
		{
			Reliability = true
		};
		PhotonNetwork.RaiseEvent(code, data, raiseEventOptions, sendOptions);
	}

	/// <summary>
	/// Handles the restart event with code 0. The payload must be two ints, actor number and level
	/// index. Each actor is recorded once, and only an in-range index is kept. Example: the
	/// non-master sends (2,-1), so nextLevel stays -1; the master then sends (1,3), and with two
	/// actors ready both clients load sceneNames[3], in either arrival order.
	/// </summary>
	public void OnEvent(EventData photonEvent)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnEvent");
		if (photonEvent.Code == 0)
		{
			object[] data = photonEvent.CustomData as object[];
			if (data == null || data.Length < 2 || !(data[0] is int) || !(data[1] is int))
			{
				return;
			}
			int actorNumber = (int)data[0];
			int levelIndex = (int)data[1];
			if (!readyRestart.Contains(actorNumber))
			{
				readyRestart.Add(actorNumber);
			}
			if (levelIndex >= 0 && levelIndex < GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
			{
				nextLevel = levelIndex;
			}
			if (readyRestart.Count == 2 && nextLevel >= 0)
			{
				FadeToLevel(GlobalController.instance.gameSettings.pvpLevels.sceneNames[nextLevel], multi: true);
			}
		}
	}

	/// <summary>
	/// No change in Tutorial_3.2; missing buttons are skipped.
	/// </summary>
	internal void SetButtons(bool nextBut, bool mainButton)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetButtons");
		if (SceneManager.GetActiveScene().name != "Tutorial_3.2")
		{
			if (nextButton != null)
			{
				nextButton.interactable = nextBut;
			}
			if (mainBut != null)
			{
				mainBut.interactable = mainButton;
			}
		}
	}

	/// <summary>
	/// Both overloads restore normal time scale and the 0.02 physics step before loading, because
	/// ChangeTimeScale alters both.
	/// </summary>
	private void LoadLevel(int sceneToLoad)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::LoadLevel");
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		SceneManager.LoadScene(sceneToLoad);
	}

	private void LoadLevel(string sceneToLoad)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::LoadLevel");
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		SceneManager.LoadScene(sceneToLoad);
	}

	/// <summary>
	/// Plays the win or lose chest sound, fills in the reward numbers, disables the chest button,
	/// shows the banner at full white and ends any active rental offer.
	/// </summary>
	public void ChestOpen()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ChestOpen");
		if (!lose)
		{
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.gameOverChestOpenWin);
		}
		else
		{
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.gameOverChestOpenLose);
		}
		SetResultsNumbers();
		chestOpenButton.interactable = false;
		foreach (SLayout sLayout in chestBannerS)
		{
			sLayout.color = Color.white;
		}
		chestBanner.gameObject.SetActive(value: true);
		if (CustomOffer.instance != null)
		{
			CustomOffer.OnRentingEnd();
		}
	}

	/// <summary>
	/// Runs once. It stops the chest animator, passes each chest sprite to Animate with 0.2 seconds
	/// and a callback that sets alpha to 0, and clears the chest particles. The claim buttons start
	/// at 0.2 alpha and are animated over 0.4 seconds to white. Each callback captures its own sl,
	/// because the foreach variable is fresh on every iteration.
	/// </summary>
	public void OnShockwaveStop()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnShockwaveStop");
		if (shockwaveStopped)
		{
			return;
		}
		shockwaveStopped = true;
		chestBanChest.GetComponentInChildren<Animator>().enabled = false;
		foreach (SLayout sl in chestBanChest.GetComponentsInChildren<SLayout>())
		{
			sl.Animate(0.2f, delegate
			{
				AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass113_0'::'<OnShockwaveStop>b__0'");
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0f);
			});
		}
		foreach (ParticleSystem particleSystem in chestBanChest.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Clear();
			particleSystem.Stop();
		}
		foreach (SLayout sLayout in buttonsS)
		{
			sLayout.color = new Color(sLayout.color.r, sLayout.color.g, sLayout.color.b, 0.2f);
		}
		buttons.SetActive(value: true);
		foreach (SLayout sl in buttonsS)
		{
			sl.Animate(0.4f, delegate
			{
				AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass113_1'::'<OnShockwaveStop>b__1'");
				sl.color = Color.white;
			});
		}
	}

	/// <summary>
	/// Records the scene through AddScene, then disables both claim buttons so the reward is paid
	/// once. After 0.5 seconds it calls AddSingleCoins, named as a string, so a renamed method
	/// would silently stop being called.
	/// </summary>
	public void Claim()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Claim");
		new Project.SceneManager.SceneManager().AddScene(SceneManager.GetActiveScene().name, !Extensions.FirstFiveLevelsEnd());
		claimButton.interactable = false;
		claim2Button.interactable = false;
		rightPanelСoinsText.text = (currentPoints + PlayerGlobalSettings.Instance.matchPoints).ToString();
		addCoins.Play();
		Invoke("AddSingleCoins", 0.5f);
	}

	/// <summary>
	/// The doubled reward is paid only if the rewarded video calls back; until then both claim
	/// buttons stay usable.
	/// </summary>
	public void Claim2()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Claim2");
		Project.SceneManager.SceneManager sceneManager = new Project.SceneManager.SceneManager();
		sceneManager.AddScene(SceneManager.GetActiveScene().name, !Extensions.FirstFiveLevelsEnd());
		AnalyticsModuleManager.instance?.devToDev.IncrementDPBattle();
		Action onRewarded = delegate
		{
			AndroidModel.AdInjectLog("xxz   ResultsHandler::'<Claim2>b__115_0'");
			_Claim2();
		};
		AdsModel.Instance.ShowVideoForReward(onRewarded);
	}

	private void _Claim2()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::_Claim2");
		DailyQuestData.Instance.AddStatistic(DailyStatName.useClaimX2, 1);
		claimButton.interactable = false;
		claim2Button.interactable = false;
		// Doubles the whole total. Example: 30 round points and 50 banked give 160.
		rightPanelСoinsText.text = (2 * (currentPoints + PlayerGlobalSettings.Instance.matchPoints)).ToString();
		addCoins.Play();
		Invoke("AddDoubleCoins", 0.5f);
	}

	/// <summary>
	/// Tutorial 2 adds the coins without the banner animation and goes straight to the menu; other
	/// scenes close the banner and animate the coins in.
	/// </summary>
	private void AddSingleCoins()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::AddSingleCoins");
		if (SceneManager.GetActiveScene().name != "Tutorial 2")
		{
			CloseChestBanner();
			coinsHandle.AddCoinsAnimation(currentPoints + PlayerGlobalSettings.Instance.matchPoints, setAnalytic: true);
		}
		else
		{
			coinsHandle.AddCoins(currentPoints + PlayerGlobalSettings.Instance.matchPoints, false, true);
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(10);
			FaderToMenu();
		}
	}

	/// <summary>
	/// Does nothing without a fader. With mainCam set, the fader canvas is switched to the game
	/// camera first.
	/// </summary>
	internal void FaderToMenu(bool mainCam = false)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::FaderToMenu");
		if (!(fader == null))
		{
			if (mainCam)
			{
				fader.GetComponent<Canvas>().worldCamera = gameCam;
			}
			fader.FadeToLevel("Menu", false, false);
		}
	}

	internal void FadeToLevel(string levelName, bool multi = false, bool multiRestart = false)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::FadeToLevel");
		if (!(fader == null))
		{
			fader.FadeToLevel(levelName, multi, multiRestart);
		}
	}

	private void AddDoubleCoins()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::AddDoubleCoins");
		CloseChestBanner();
		coinsHandle.AddCoinsAnimation(2 * (currentPoints + PlayerGlobalSettings.Instance.matchPoints), setAnalytic: true);
	}

	/// <summary>
	/// Hides the button particles and fades the buttons and banner to transparent. The banner's
	/// completion callback deactivates it and sets afterChest. It then shows coins, hides the
	/// chest, starts the rank star animation and places the character.
	/// </summary>
	private void CloseChestBanner()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::CloseChestBanner");
		foreach (ParticleSystem particleSystem in buttons.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.gameObject.SetActive(false);
		}
		foreach (SLayout sl in buttonsS)
		{
			sl.Animate(0.3f, delegate
			{
				AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass122_0'::'<CloseChestBanner>b__0'");
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0f);
			});
		}
		foreach (SLayout sl in chestBannerS)
		{
			sl.Animate(0.5f, delegate
			{
				AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass122_1'::'<CloseChestBanner>b__1'");
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0f);
			}, delegate
			{
				AndroidModel.AdInjectLog("xxz   ResultsHandler::'<CloseChestBanner>b__122_2'");
				chestBanner.gameObject.SetActive(false);
				afterChest = true;
			});
		}
		coins.SetActive(value: true);
		chest.SetActive(value: false);
		coinsHandle.SetCoinsText();
		rankBadge.playStarAnim = true;
		SetCharacter();
		// Tutorial scenes other than Tutorial_3.2 stop here. Elsewhere new achievements are
		// checked, and rent or rate offers appear only if no achievement is being shown.
		if (hdm.tutorial && (!hdm.tutorial || !(SceneManager.GetActiveScene().name == "Tutorial_3.2")))
		{
			return;
		}
		achievements.GetNewAchievements();
		if (!achievements.showingAchievemets)
		{
			CustomOffer.instance?.ShowRentAndRate();
		}
	}

	/// <summary>
	/// Notifies HomePressed subscribers. Online, it closes and hides the room so no one can join,
	/// then disconnects; offline it fades to the menu.
	/// </summary>
	public void ExitGame()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ExitGame");
		AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.homeButton);
		homePressed();
		if (PhotonNetwork.IsConnected)
		{
			if (PhotonNetwork.CurrentRoom != null)
			{
				PhotonNetwork.CurrentRoom.IsOpen = false;
				PhotonNetwork.CurrentRoom.IsVisible = false;
			}
			PhotonNetwork.Disconnect();
		}
		else
		{
			FaderToMenu();
		}
	}

	private void Timer()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Timer");
		startTimer = true;
	}

	/// <summary>
	/// The round timer advances only after the startSpawn message and before game over. Escape
	/// exits only after the chest banner has closed, outside Tutorial_3.2, and while no upgrade,
	/// energy, shop, settings, fader or offer panel is open. An Escape that exits returns early, so
	/// it never also claims.
	/// </summary>
	private void Update()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Update");
		if (startTimer && !gameOver)
		{
			time += Time.deltaTime;
		}
		GameTimer();
		if (Input.GetKeyDown(KeyCode.Escape) && afterChest && !upgrades.menuS.gameObject.activeInHierarchy && !upgrades.energyBanner.energyPanel.gameObject.activeInHierarchy && !upgrades.shop.panelS.gameObject.activeInHierarchy && !gameSettingsMenu.blocker.gameObject.activeInHierarchy && !gameSettingsMenu.settingsBanner.gameObject.activeInHierarchy)
		{
			if (SceneManager.GetActiveScene().name != "Tutorial_3.2" && !fader.image.gameObject.activeSelf && !offer.moreChanceProperty.banner.gameObject.activeSelf && !offer.rateGameProperty.banner.gameObject.activeSelf && !offer.characterRentProperty.banner.gameObject.activeSelf)
			{
				ExitGame();
				return;
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape) && shockwaveStopped && claimButton.interactable)
		{
			Claim();
		}
	}

	/// <summary>
	/// Shows the countdown rounded to whole seconds; for example, roundTime 60 and time 12.4
	/// display 48. When time runs out, sudden death is flagged once. Online only the master picks
	/// the hazard and sends it by RPC, so both clients get the same one; offline it is applied
	/// directly.
	/// </summary>
	private void GameTimer()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::GameTimer");
		if (useTimer)
		{
			if (!sudDeath && timerText != null && time <= GlobalController.instance.gameSettings.roundTime)
			{
				timerText.text = Mathf.Round(GlobalController.instance.gameSettings.roundTime - time).ToString();
			}
			if (time >= GlobalController.instance.gameSettings.roundTime && !sudDeath)
			{
				sudDeath = true;
				int deathIndex = UnityEngine.Random.Range(0, suddenDeath.Length);
				if (PhotonNetwork.IsConnected)
				{
					if (PhotonNetwork.IsMasterClient)
					{
						photonView.RPC("SetSuddenDeath", RpcTarget.All, deathIndex);
					}
				}
				else
				{
					SetSuddenDeath(deathIndex);
				}
			}
		}
	}

	/// <summary>
	/// The siren and drums start even for an out-of-range index. A valid index pulls the hazard
	/// from the pool at its prefab position, and index 0 also fades in post-processing.
	/// </summary>
	[PunRPC]
	private void SetSuddenDeath(int rnd)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SetSuddenDeath");
		StartCoroutine(SuddenDeathEffects());
		if (rnd < 0 || rnd >= suddenDeath.Length)
		{
			return;
		}
		death = ObjectPooler.instance.GetPooledObject(suddenDeath[rnd], suddenDeath[rnd].transform.position, Quaternion.identity);
		if (!(death == null))
		{
			death.SetActive(value: true);
			if (rnd == 0)
			{
				StartCoroutine(EnablePP());
			}
		}
	}

	/// <summary>
	/// Ramps the volume weight in steps of deltaTime divided by ppEnableTime. Example: 2 seconds at
	/// 60 fps takes about 120 frames. The last step can overshoot 1 slightly.
	/// </summary>
	private IEnumerator EnablePP()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::EnablePP");
		ppLayer.enabled = true;
		ppVolume.weight = 0f;
		float weight = 0f;
		while (weight < 1f)
		{
			weight += Time.deltaTime / ppEnableTime;
			ppVolume.weight = weight;
			yield return null;
		}
	}

	/// <summary>
	/// Mutes the background and plays the siren, then starts the drums after sirenDrumsDelay in
	/// scaled time.
	/// </summary>
	private IEnumerator SuddenDeathEffects()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::SuddenDeathEffects");
		AudioManager.instance.MuteBgAndPlaySound(AudioManager.instance.audioFiles.endSiren);
		yield return new WaitForSeconds(AudioManager.instance.audioFiles.sirenDrumsDelay);
		AudioManager.instance.PlayEffectWithNewSourceMixer(AudioManager.instance.audioFiles.endDrums);
	}

	/// <summary>
	/// Without storage permission, the tap only asks for it and shares nothing; a later tap saves
	/// the image to the gallery and then shares. A win shares the screenshot, a loss the gameplay
	/// screen.
	/// </summary>
	public void Share()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::Share");
		if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
		}
		else if (!lose)
		{
			NPBinding.MediaLibrary.SaveImageToGallery(GlobalController.instance.screenshot.GetScreenshot(), ShareAfterSave);
		}
		else
		{
			NPBinding.MediaLibrary.SaveImageToGallery(GlobalController.instance.screenshot.GetGameplayScreen(), ShareAfterSave);
		}
	}

	/// <summary>
	/// Builds the share sheet whatever the saved flag says. It adds the win or lose text, the post
	/// link and the matching image when present, and counts the post for daily quests.
	/// </summary>
	private void ShareAfterSave(bool saved)
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ShareAfterSave");
		ShareSheet shareSheet = new ShareSheet();
		if (!lose)
		{
			DailyQuestData.Instance?.AddStatistic(DailyStatName.postWin, 1);
			shareSheet.Text = GlobalController.instance.gameSettings.notifications.GetShareWinText() + " " + GlobalController.instance.gameSettings.facebookPostLink;
			if (GlobalController.instance.screenshot.GetScreenshot() != null)
			{
				shareSheet.AttachImage(GlobalController.instance.screenshot.GetScreenshot());
			}
		}
		else
		{
			DailyQuestData.Instance?.AddStatistic(DailyStatName.postLose, 1);
			shareSheet.Text = GlobalController.instance.gameSettings.notifications.GetShareLoseText() + " " + GlobalController.instance.gameSettings.facebookPostLink;
			if (GlobalController.instance.screenshot.GetGameplayScreen() != null)
			{
				shareSheet.AttachImage(GlobalController.instance.screenshot.GetGameplayScreen());
			}
		}
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(shareSheet, null);
		AnalyticsModuleManager.instance?.devToDev.LogShare();
	}

	/// <summary>
	/// Stops running coroutines, including the slowdown, and restores normal time so the slide
	/// transition plays at full speed.
	/// </summary>
	private void OnSlideStart()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnSlideStart");
		StopAllCoroutines();
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Closes the settings panels and turns on the death cam. Time is then lerped from 1 to
	/// endTimeScale, with the physics step scaled along so physics runs smoothly in slow motion;
	/// for example, endTimeScale 0.2 gives fixedDeltaTime 0.004. Real-time waits of 2 and 1.5
	/// seconds follow, so the pauses do not stretch with the slowed clock, and then ShowGameOver is
	/// called.
	/// </summary>
	private IEnumerator ChangeTimeScale()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::ChangeTimeScale");
		gameSettings.SetActive(value: false);
		settingsScript.ClosePanels();
		if (deathCam != null && !deathCam.enabled)
		{
			deathCam.enabled = true;
		}
		timeScaleChanging = true;
		float progress = 0f;
		while (progress < 1f)
		{
			progress += Time.deltaTime / timeScaleTime;
			Time.timeScale = Mathf.Lerp(1f, endTimeScale, progress);
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			yield return null;
		}
		Time.timeScale = endTimeScale;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		yield return new WaitForSecondsRealtime(2f);
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		yield return new WaitForSecondsRealtime(1.5f);
		ShowGameOver();
	}

	/// <summary>
	/// Each listener and the Photon callback target registered here is removed in OnDisable; both
	/// lists must be kept in step.
	/// </summary>
	public override void OnEnable()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnEnable");
		Messenger<Transform>.AddListener("updateDeathCamTarget", UpdateDeathCamTarget);
		Messenger<bool>.AddListener("winPanel", YouWin);
		Messenger<bool>.AddListener("losePanel", YouLose);
		Messenger.AddListener("gameOverSW", OnShockwaveStop);
		Messenger.AddListener("slideMiddle", OnSlideMiddle);
		Messenger.AddListener("slideStart", OnSlideStart);
		Messenger.AddListener("startSpawn", Timer);
		PhotonNetwork.AddCallbackTarget(this);
	}

	public override void OnDisable()
	{
		AndroidModel.AdInjectLog("xxz   ResultsHandler::OnDisable");
		// The stored screenshot is destroyed as this component is disabled, before the listeners
		// are removed.
		GlobalController.instance.screenshot.DestroyScreenshot();
		Messenger<Transform>.RemoveListener("updateDeathCamTarget", UpdateDeathCamTarget);
		Messenger<bool>.RemoveListener("winPanel", YouWin);
		Messenger<bool>.RemoveListener("losePanel", YouLose);
		Messenger.RemoveListener("gameOverSW", OnShockwaveStop);
		Messenger.RemoveListener("slideMiddle", OnSlideMiddle);
		Messenger.RemoveListener("slideStart", OnSlideStart);
		Messenger.RemoveListener("startSpawn", Timer);
		PhotonNetwork.RemoveCallbackTarget(this);
	}
}
