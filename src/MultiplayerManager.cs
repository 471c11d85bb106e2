/*
 * Spawns the local player's character when a match scene starts and holds input until the match
 * begins. Online through Photon, each client creates its networked character (the master client at
 * the left anchor, the other at the right) and announces it with the Loaded RPC to everyone. Once
 * both load flags are set, each client runs the countdown, and only the master client sends
 * StartGame. Offline, it spawns a local character when needed, runs the countdown and calls
 * StartGame directly. Photon room and connection callbacks turn a leave or a disconnect into the
 * win, lose or menu flow.
 */
using System;
using System.Collections;
using PreLobby;
using Ragdoll;
using Ragdoll.HealthSystem;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using Ragdoll.Targets;
using Photon.Pun;
using Person;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerManager : MonoBehaviourPunCallbacks, IInRoomCallbacks
{
	/// <summary>
	/// Delegate invoked only in the offline branch of Start, after the local character exists; a
	/// null value skips the call.
	/// </summary>
	internal static PlayerMasterInstantiating instantiating;

	public GameSettingsMenu settingsMenu;

	[Header("Multiplayer Setup")]
	public Transform left;

	public Transform right;

	public GameObject ping;

	public GameObject inputBlocker;

	public GraphicRaycaster raycaster;

	public Text counter;

	public GameObject clock;

	public bool skipCounter;

	public ResultsHandler results;

	/// <summary>
	/// Set by Loaded for actor number 1. Any other actor number sets p2Loaded instead. Neither flag
	/// is reset here.
	/// </summary>
	private bool p1Loaded;

	private bool p2Loaded;

	public MultiplayerManager()
	{
		AndroidModel.AdInjectLog("xxz   MultiplayerManager::.ctor");
	}

	private void Start()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::Start");
        
        if (PlayerGlobalSettings.Instance != null)
		{
			PlayerGlobalSettings.Instance.LoadSelectedCharacter();
		}
		if (PhotonNetwork.IsConnected)
		{
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.waitCharacters);
			// Update reapplies ping visibility from the measured latency each frame, so this only
			// sets the state before then.
			if (GlobalController.instance.gameSettings.showPing)
			{
				ping.gameObject.SetActive(true);
			}
			else
			{
				ping.gameObject.SetActive(false);
			}
			// Input and UI raycasts stay blocked until StartGame turns them back on.
			inputBlocker.SetActive(true);
			raycaster.enabled = false;
			// A character is spawned only if none exists yet; otherwise this client sends no
			// Loaded RPC.
			if (Person.Player.LocalPlayerInstance == null)
			{
				MonoDebug.Log("We are Instantiating LocalPlayer");
				DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed, PlayerGlobalSettings.Instance.GetCurrentType().ToString());
				// The prefab name is the selected character type's string, and the master and
				// non-master clients start on opposite sides.
				if (PhotonNetwork.IsMasterClient)
				{
					GameObject localPlayerInstance = PhotonNetwork.Instantiate(PlayerGlobalSettings.Instance.GetCurrentType().ToString(), left.position, Quaternion.identity, 0);
					Person.Player.LocalPlayerInstance = localPlayerInstance;
					UnityEngine.Object.FindObjectOfType<InputSelector>().pl = localPlayerInstance.GetComponent<Person.Player>();
				}
				else
				{
					GameObject localPlayerInstance = PhotonNetwork.Instantiate(PlayerGlobalSettings.Instance.GetCurrentType().ToString(), right.position, Quaternion.identity, 0);
					Person.Player.LocalPlayerInstance = localPlayerInstance;
					UnityEngine.Object.FindObjectOfType<InputSelector>().pl = localPlayerInstance.GetComponent<Person.Player>();
				}
				OnPlayerInstantiated();
			}
			else
			{
				MonoDebug.Log("Ignoring scene load");
			}
		}
		else
		{
			// Stays false until the offline StartGame sets it.
			StaticSettings.IsGameStarted = false;
			Person.Player[] players = UnityEngine.Object.FindObjectsOfType<Person.Player>();
			// Spawn when no Player exists, or when exactly one exists and it is a bot. For
			// example, a lone bot gets a human opponent, while a bot plus another player spawns
			// nothing and keeps the existing LocalPlayerInstance.
			if (players.Length == 0 || (players[0].current.type == TargetType.Bot && players.Length == 1))
			{
				GameObject localPlayerInstance = UnityEngine.Object.Instantiate(Resources.Load(PlayerGlobalSettings.Instance.GetCurrentType().ToString()), left.position, Quaternion.identity) as GameObject;
				UnityEngine.Object.FindObjectOfType<InputSelector>().pl = localPlayerInstance.GetComponent<Person.Player>();
				Person.Player.LocalPlayerInstance = localPlayerInstance;
				DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed, PlayerGlobalSettings.Instance.GetCurrentType().ToString());
			}
			if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
			{
				Person.Player.LocalPlayerInstance.GetComponent<Health>().health = 10f;
			}
			if (instantiating != null)
			{
				instantiating();
			}
			OnPlayerInstantiated();
			// With skipCounter set, offline input is never blocked, and the raycaster is not
			// disabled in this branch.
			if (!skipCounter)
			{
				inputBlocker.SetActive(true);
			}
			ping.gameObject.SetActive(false);
		}
	}

	private void OnPlayerInstantiated()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnPlayerInstantiated");
        
        if (PhotonNetwork.IsConnected)
		{
			// RpcTarget.All includes the sender, so each client also records its own load flag.
			base.photonView.RPC("Loaded", RpcTarget.All, PhotonNetwork.LocalPlayer.ActorNumber);
		}
		else
		{
			StartCoroutine(StartTimer());
		}
	}

	[PunRPC]
	private void Loaded(int actorID)
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::Loaded");
        MonoDebug.Log(actorID + " loaded");
		// Actor 1 fills the first slot; for example, actors 1 and 2 together set both flags and
		// start the countdown.
		if (actorID == 1)
		{
			p1Loaded = true;
		}
		else
		{
			p2Loaded = true;
		}
		CheckAllPlayers();
	}

	private void CheckAllPlayers()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::CheckAllPlayers");
        if (p1Loaded && p2Loaded)
		{
			StartCoroutine(StartTimer());
		}
	}

	private IEnumerator StartTimer()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::StartTimer");
        
		clock.SetActive(false);
        if (!skipCounter)
		{
			// Shows 3, 2 and 1, one real-time second each, so the count is not slowed or stopped
			// by Time.timeScale.
			for (int i = 3; i > 0; i--)
			{
				AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerSecond);
				counter.text = i.ToString();
				yield return new WaitForSecondsRealtime(1f);
			}
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerEnd);
			if (PlayerGlobalSettings.Instance.Vibro)
			{
				AndroidVibration.Vibrate(new long[4]
				{
					0L,
					100L,
					100L,
					100L
				}, -1);
			}
		}
		// AllViaServer relays the call through the server, so the master client receives StartGame
		// in the same order as the other client.
		if (PhotonNetwork.IsMasterClient)
		{
			photonView.RPC("StartGame", RpcTarget.AllViaServer);
		}
		// Offline there is no RPC path, so the game starts locally.
		if (!PhotonNetwork.IsConnected)
		{
			StartGame();
		}
	}

	[PunRPC]
	private void StartGame()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::StartGame");
        // Undoes the blocking applied in Start.
        inputBlocker.SetActive(false);
		raycaster.enabled = true;
		Messenger.Broadcast("startSpawn");
		if (PhotonNetwork.IsConnected)
		{
			if (RouletteModManager.instance != null)
			{
				RouletteModManager.instance.OnPlayWithPeople();
			}
		}
		else
		{
			StaticSettings.IsGameStarted = true;
		}
	}

	private void Update()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::Update");
        // The warning shows only while connected with a ping above 300 ms. The activeInHierarchy
        // checks avoid calling SetActive every frame.
        if (!PhotonNetwork.IsConnected || PhotonNetwork.GetPing() <= 300)
		{
			if (ping.gameObject.activeInHierarchy)
			{
				ping.SetActive(false);
			}
		}
		else if (!ping.gameObject.activeInHierarchy)
		{
			ping.SetActive(true);
		}
	}

	private IEnumerator IosVibrate()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::IosVibrate");
        TapticEngine.TriggerMedium();
		// Three medium taps 0.1 s apart, using scaled time.
		yield return new WaitForSeconds(0.1f);
		TapticEngine.TriggerMedium();
		yield return new WaitForSeconds(0.1f);
		TapticEngine.TriggerMedium();
	}

	public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnPlayerLeftRoom");
        MonoDebug.Log("OnPhotonPlayerDisconnected() " + otherPlayer.NickName);
		if (PhotonNetwork.IsMasterClient)
		{
			MonoDebug.Log("OnPhotonPlayerDisconnected isMasterClient " + PhotonNetwork.IsMasterClient);
		}
		// The remaining player wins: the death camera follows the local character and the win
		// panel opens.
		Messenger<Transform>.Broadcast("updateDeathCamTarget", Person.Player.LocalPlayerInstance.transform);
		Messenger<bool>.Broadcast("winPanel", true);
	}

	public override void OnLeftRoom()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnLeftRoom");
        // Leaving the room before the results report game over counts as a loss.
        if (!results.gameOver)
		{
			if (Person.Player.LocalPlayerInstance != null)
			{
				Messenger<Transform>.Broadcast("updateDeathCamTarget", Person.Player.LocalPlayerInstance.transform);
			}
			Messenger<bool>.Broadcast("losePanel", true);
		}
	}

	public override void OnDisconnected(DisconnectCause cause)
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnDisconnected");
        // While ads are showing, no menu fade happens. Otherwise time scale and the 0.02 s fixed
        // step are restored before fading to the menu.
        if (!results.showingAds)
		{
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			UnityEngine.Object.FindObjectOfType<ResultsHandler>().FaderToMenu(mainCam: false);
		}
	}

    public override void OnEnable()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnEnable");
        // Registers for the Photon callbacks this class overrides, including room events, only
        // while the component is enabled.
        PhotonNetwork.AddCallbackTarget(this);
	}

	public override void OnDisable()
	{
        AndroidModel.AdInjectLog("xxz   MultiplayerManager::OnDisable");
        PhotonNetwork.RemoveCallbackTarget(this);
	}
}
