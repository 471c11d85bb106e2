using System.Collections;

using Managers;

using Newtonsoft.Json;

using Photon.Pun;
using Photon.Realtime;

using Ragdoll.Settings;
using Ragdoll.Upgrades;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.Managers;

public class Launcher : MonoBehaviourPunCallbacks
{
    #region Private Serializable Fields

    /// <summary>
    /// The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created.
    /// </summary>
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players and so new room will be created")]
    private byte MaxPlayersPerRoom = 2;
    #endregion

    #region Private Fields

    public ServerSettings settings;
    PhotonView pView;

    /// <summary>
    /// Keep track of the current process. Since connection is asynchronous and is based on several callbacks from Photon,
    /// we need to keep track of this to properly adjust the behavior when we receive call back by Photon.
    /// Typically this is used for the OnConnectedToMaster() callback.
    /// </summary>
    bool isConnecting;
    float timeToLoadSingle;
    bool afterTimeOutSingle;
    bool backPressed;
    int upgradesReceived;
    #endregion

    public Launcher()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + ".ctor");
    }

    #region MonoBehaviour CallBacks

    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during early initialization phase.
    /// </summary>
    void Awake()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "Awake");

        PhotonNetwork.AutomaticallySyncScene = true;
    }

    /// <summary>
    ///  MonoBehaviour method called on GameObject by Unity during initialization phase.
    /// </summary>
    void Start()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "Start");

        pView = GetComponent<PhotonView>();
        PlayerGlobalSettings.Instance.matchPoints = 0;
        PlayerGlobalSettings.Instance.matchData.Clear();
        PlayerGlobalSettings.Instance.pvpPlayedLevels.Clear();

        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.InRoom)
            {
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
                PhotonNetwork.LeaveRoom();
            }
            else
                Connect();
        }
        else
        {
            if (!PhotonNetwork.IsConnected && PlayerGlobalSettings.Instance.isFromPvp)
                Connect();
            else
                LevelManager.onPlayGame += StartGame;
        }
    }

    private void OnDestroy()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnDestroy");

        if (LevelManager.onPlayGame != null)
            LevelManager.onPlayGame -= StartGame;
    }

    void StartGame(int _index)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "StartGame");

        if (_index == 2)
        {
            StaticSettings.IsThisGameThisBot = false;
            PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
            Connect();
        }
        else if (_index == 5)
        {
            StaticSettings.IsThisGameThisBot = true;
            PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
            Connect();
        }
        else
        {
            PlayerGlobalSettings.Instance.isFromPvp = false;
            UpgradesData.Instance?.SetBotUpgrades();
            StartCoroutine(LoadSingle());
        }
    }

    /// <summary>
    /// Start the connection process. 
    /// - If already connected, we attempt joining a random room
    /// - if not yet connected, Connect this application instance to Photon Cloud Network
    /// </summary>
    public void Connect()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "Connect");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            StaticSettings.IsThisGameThisBot = true;
            StaticSettings.botCount = 1;
            BotSkinManager.SetRandomBotObject();
            StartGame(1);

            PlayerGlobalSettings.Instance.isFromPvp = true;
        }
        else
        {
            // keep track of the will to join a room, because when we come back from the game we will get a callback that we are connected, so we need to know what to do then
            isConnecting = true;
            // we check if we are connected or not, we join if we are , else we initiate the connection to the server.
            if (PhotonNetwork.IsConnected)
            {
                PhotonNetwork.IsMessageQueueRunning = true;
                if (PhotonNetwork.InLobby)
                    PhotonNetwork.JoinRandomRoom();
            }
            else
            {
                // #Critical, we must first and foremost connect to Photon Online Server.
                PhotonNetwork.GameVersion = GlobalController.instance.gameSettings.OverallMultiVersion + Application.version;

                settings.AppSettings.AppVersion = PhotonNetwork.GameVersion;
                PhotonNetwork.UseRpcMonoBehaviourCache = true;
                PhotonNetwork.ConnectUsingSettings();
            }
        }
    }

    public override void OnJoinedLobby()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnJoinedLobby");

        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Called after the connection to the master is established and authenticated
    /// </summary>
    public override void OnConnectedToMaster()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnConnectedToMaster");

        // we don't want to do anything if we are not attempting to join a room. 
        // this case where isConnecting is false is typically when you lost or quit the game, when this level is loaded, OnConnectedToMaster will be called, in that case
        // we don't want to do anything.
        if (isConnecting)
        {
            PhotonNetwork.KeepAliveInBackground = GlobalController.instance.gameSettings.photonTimeOut;

            if (GlobalController.instance.gameSettings.changeRate)
            {
                PhotonNetwork.SendRate = GlobalController.instance.gameSettings.sendRate;
                PhotonNetwork.SerializationRate = GlobalController.instance.gameSettings.sendRateOnSerialize;
            }
            PhotonNetwork.JoinRandomRoom();
        }
        timeToLoadSingle = 0;
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnJoinRandomFailed");

        MonoDebug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one", true);

        // no random room available, so we create one
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayersPerRoom });
    }

    public override void OnLeftRoom()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnLeftRoom");

        upgradesReceived = 0;
        Connect();
    }

    public override void OnJoinedRoom()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnJoinedRoom");

        var avatarManager = FindObjectOfType<AvatarManager>();
        PhotonView.Get(avatarManager).RPC("SetAvatar", RpcTarget.AllBuffered, PhotonNetwork.LocalPlayer.ActorNumber, avatarManager.GetHeroType().ToString());

        if (PhotonNetwork.PlayerList.Length == 2)
            SetMPSettings();

        string json = JsonConvert.SerializeObject(UpgradesData.Instance.localPlayer);
        pView.RPC("SetUpgradeSettings", RpcTarget.AllBuffered, json, PhotonNetwork.LocalPlayer.ActorNumber);
    }

    public override void OnPlayerEnteredRoom(Player otherPlayer)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnPlayerEnteredRoom");

        if (PhotonNetwork.IsMasterClient)
            SetMPSettings();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnPlayerLeftRoom");

        StopAllCoroutines();
        FindObjectOfType<AvatarManager>().DisableAvatars();

        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Called after disconnecting from the Photon server. 
    /// In some cases, other callbacks are called before OnDisconnected is called. Examples: OnConnectionFail() and OnFailedToConnectToPhoton().
    /// </summary>
    /// <remarks>
    /// If you are trying to establish a connection to a Master Server or a Game Server, this enum is turned into a cause. 
    /// It can tell you if the connection attempt failed because the server wasn't available or because the app's 
    /// AppId was wrong. 
    /// 
    /// If a Name Server connection fails, a call to OnFailedToConnectToPhoton or OnConnectionFail() will tell you why.
    /// 
    /// Some of the codes that can be returned are pretty criticial and could indicate that PUN is no
    /// longer usable (e.g. OnInvalidAppID or OnCustomAuthenticationFailed).
    /// 
    /// OnDisconnected() will not be called, when a connect-attempt failed (check OnConnectionFail instead).
    /// </remarks>
    /// <param name="cause">The reason for the disconnect.</param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnDisconnected");

        Debug.LogError("Disconnect cause: " + cause);

        if (backPressed || cause == DisconnectCause.ClientTimeout)
        {
            SceneManager.LoadScene("Menu");
            return;
        }

        if (afterTimeOutSingle)
        {
            StaticSettings.IsThisGameThisBot = true;
            StaticSettings.botCount = 1;
            BotSkinManager.SetRandomBotObject();
            StartGame(1);

            PlayerGlobalSettings.Instance.isFromPvp = true;
        }
    }

    IEnumerator LoadSingle()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "LoadSingle");

        var sceneManager = new Project.SceneManager.SceneManager();
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);
        var levelToLoad = sceneManager.GetLevel();

        StaticSettings.IsThisGameThisBot = true;
        SceneManager.LoadScene(levelToLoad);
    }

    IEnumerator LoadArena()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "LoadArena");

        yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);

        int index = 0;

        if (GlobalController.instance.gameSettings.pvpLevels.random)
            index = UnityEngine.Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);

        PhotonNetwork.LoadLevel(GlobalController.instance.gameSettings.pvpLevels.sceneNames[index]);
    }


    public void BackButton()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "BackButton");

        var lm = FindObjectOfType<LevelManager>();

        if (PhotonNetwork.IsConnected)
        {
            lm?.Cansel(false);

            backPressed = true;
            PhotonNetwork.Disconnect();
        }
        else
        {
            if (lm != null)
                lm.Cansel(true);
            else
                SceneManager.LoadScene("Menu");
        }
    }

    #endregion

    [PunRPC]
    void SetUpgradeSettings(string json, int id)
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "SetUpgradeSettings");

        if (!GlobalController.instance.IsLocal(id))
        {
            UpgradesData.Instance.SetOtherMultiUpgrades(JsonConvert.DeserializeObject<UpgradesList>(json));
        }
        photonView.RPC("SetReceived", RpcTarget.AllBuffered);
    }

    [PunRPC]
    void SetReceived()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "SetReceived");

        PlayerGlobalSettings.Instance.isFromPvp = true;
        StaticSettings.IsThisGameThisBot = false;
        upgradesReceived++;
        if (upgradesReceived == 2 && PhotonNetwork.IsMasterClient)
            StartCoroutine(LoadArena());
    }

    void SetMPSettings()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "SetMPSettings");

        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "Update");

        if (PhotonNetwork.IsConnected && PhotonNetwork.PlayerList.Length < MaxPlayersPerRoom)
            timeToLoadSingle += Time.deltaTime;

        if (timeToLoadSingle >= GlobalController.instance.gameSettings.timeToLoadSingle && !afterTimeOutSingle && PhotonNetwork.IsConnected)
        {
            afterTimeOutSingle = true;
            PhotonNetwork.Disconnect();
        }
    }

    public override void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnEnable");

        PhotonNetwork.AddCallbackTarget(this);
    }
    public override void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   " + "Launcher" + "::" + "OnDisable");

        PhotonNetwork.RemoveCallbackTarget(this);
    }
}
