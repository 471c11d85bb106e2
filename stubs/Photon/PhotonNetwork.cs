// Stand-in for Photon PUN's PhotonNetwork (the game's server): in-process, no network. Offline (never
// connected) until ConnectUsingSettings; the server's answers come back on the next frame through the
// callback targets. No other player ever joins, so a random join fails and a created room holds this
// player alone; Instantiate instantiates the Resources prefab locally. Also its ServerSettings asset.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        // Answer of a random join when no room is open (the server's "no match found" code).
        const short NoRandomMatchFound = 32760;

        static bool connecting;
        static bool connected;
        static Room room;
        static bool loadingLevel;
        static int lastViewID;
        // Raised by Disconnect: answers queued before it are dropped.
        static int generation;
        static readonly List<object> callbackTargets = new List<object>();
        static readonly List<Answer> pending = new List<Answer>();
        static PhotonHandler handler;

        public static string GameVersion { get; set; }

        public static bool AutomaticallySyncScene { get; set; }

        public static bool UseRpcMonoBehaviourCache { get; set; }

        public static bool IsMessageQueueRunning { get; set; } = true;

        public static float KeepAliveInBackground { get; set; } = 60f;

        public static int SendRate { get; set; } = 30;

        public static int SerializationRate { get; set; } = 10;

        public static Player LocalPlayer { get; } = new Player();

        public static bool IsConnected
        {
            get { return connected; }
        }

        public static bool InRoom
        {
            get { return room != null; }
        }

        // JoinLobby is never called, so the client is never in a lobby.
        public static bool InLobby
        {
            get { return false; }
        }

        public static Room CurrentRoom
        {
            get { return room; }
        }

        public static Player MasterClient
        {
            get { return room == null ? null : room.Players[0]; }
        }

        public static bool IsMasterClient
        {
            get { return room != null && MasterClient == LocalPlayer; }
        }

        public static Player[] PlayerList
        {
            get { return room == null ? new Player[0] : room.Players.ToArray(); }
        }

        // The only room on this server is the one this player holds.
        public static int CountOfPlayersInRooms
        {
            get { return room == null ? 0 : room.Players.Count; }
        }

        public static float LevelLoadingProgress
        {
            get { return loadingLevel ? 0f : 1f; }
        }

        // The server runs in this process: no round trip time.
        public static int GetPing()
        {
            return 0;
        }

        public static bool ConnectUsingSettings()
        {
            if (connecting || connected)
            {
                Debug.LogWarning("PhotonNetwork: ConnectUsingSettings while already connected");
                return false;
            }
            connecting = true;
            Debug.Log("PhotonNetwork: connecting to the in-process server, game version " + GameVersion);
            Enqueue(() =>
            {
                connecting = false;
                connected = true;
                ForTargets<MonoBehaviourPunCallbacks>(t => t.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (!connecting && !connected)
                return;
            connecting = false;
            connected = false;
            room = null;
            LocalPlayer.ActorNumber = -1;
            generation++;
            Debug.Log("PhotonNetwork: disconnected");
            Enqueue(() => ForTargets<MonoBehaviourPunCallbacks>(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic)));
        }

        public static bool JoinRandomRoom()
        {
            if (!connected || room != null)
            {
                Debug.LogError("PhotonNetwork: JoinRandomRoom needs a connection to the master server");
                return false;
            }
            Debug.Log("PhotonNetwork: joining a random room");
            Enqueue(() => ForTargets<MonoBehaviourPunCallbacks>(t => t.OnJoinRandomFailed(NoRandomMatchFound, "No match found")));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            if (!connected || room != null)
            {
                Debug.LogError("PhotonNetwork: CreateRoom needs a connection to the master server");
                return false;
            }
            Enqueue(() =>
            {
                room = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions ?? new RoomOptions());
                LocalPlayer.ActorNumber = 1;
                room.Players.Add(LocalPlayer);
                Debug.Log("PhotonNetwork: created room " + room.Name + " (max players " + room.MaxPlayers + ")");
                ForTargets<MonoBehaviourPunCallbacks>(t => t.OnCreatedRoom());
                ForTargets<MonoBehaviourPunCallbacks>(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool LeaveRoom()
        {
            if (room == null)
            {
                Debug.LogWarning("PhotonNetwork: LeaveRoom while not in a room");
                return false;
            }
            Debug.Log("PhotonNetwork: left room " + room.Name);
            room = null;
            LocalPlayer.ActorNumber = -1;
            Enqueue(() =>
            {
                ForTargets<MonoBehaviourPunCallbacks>(t => t.OnLeftRoom());
                // Leaving a room takes the client back to the master server.
                Enqueue(() => ForTargets<MonoBehaviourPunCallbacks>(t => t.OnConnectedToMaster()));
            });
            return true;
        }

        public static void LoadLevel(string levelName)
        {
            loadingLevel = true;
            SceneManager.sceneLoaded += LevelLoaded;
            SceneManager.LoadScene(levelName);
        }

        static void LevelLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= LevelLoaded;
            loadingLevel = false;
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            return InstantiateLocally(prefabName, position, rotation, LocalPlayer);
        }

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation)
        {
            return InstantiateLocally(prefabName, position, rotation, null);
        }

        public static void Destroy(GameObject targetGo)
        {
            Object.Destroy(targetGo);
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (room == null)
            {
                Debug.LogWarning("PhotonNetwork: RaiseEvent " + eventCode + " not sent: not in a room");
                return false;
            }
            // Nobody else is in the room: only a group that includes this player receives it.
            if (raiseEventOptions != null && raiseEventOptions.Receivers == ReceiverGroup.All)
            {
                EventData data = new EventData { Code = eventCode, CustomData = eventContent };
                Enqueue(() => ForTargets<IOnEventCallback>(t => t.OnEvent(data)));
            }
            return true;
        }

        public static void AddCallbackTarget(object target)
        {
            if (!callbackTargets.Contains(target))
                callbackTargets.Add(target);
        }

        public static void RemoveCallbackTarget(object target)
        {
            callbackTargets.Remove(target);
        }

        internal static int AllocateViewID()
        {
            return ++lastViewID;
        }

        // Queues an answer of the server for the next frame.
        internal static void Enqueue(Action answer)
        {
            if (handler == null)
            {
                GameObject go = new GameObject("PhotonMono");
                Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<PhotonHandler>();
            }
            pending.Add(new Answer { Generation = generation, Frame = Time.frameCount, Run = answer });
        }

        // Back to offline, as at start.
        internal static void EndSession()
        {
            connecting = false;
            connected = false;
            room = null;
            LocalPlayer.ActorNumber = -1;
            generation++;
            pending.Clear();
            callbackTargets.Clear();
            loadingLevel = false;
        }

        // Runs the answers queued before this frame.
        internal static void DispatchPending()
        {
            List<Answer> due = pending.FindAll(a => a.Frame != Time.frameCount);
            if (due.Count == 0)
                return;
            pending.RemoveAll(a => a.Frame != Time.frameCount);
            foreach (Answer answer in due)
            {
                if (answer.Generation != generation)
                    continue;
                // One answer's failing callback doesn't hold back the others.
                try
                {
                    answer.Run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        sealed class Answer
        {
            public int Generation;
            public int Frame;
            public Action Run;
        }

        static void ForTargets<T>(Action<T> call) where T : class
        {
            foreach (object target in callbackTargets.ToArray())
            {
                if (target is Object unityObject && unityObject == null)
                {
                    callbackTargets.Remove(target);
                    continue;
                }
                if (target is T typed && callbackTargets.Contains(target))
                    call(typed);
            }
        }

        static GameObject InstantiateLocally(string prefabName, Vector3 position, Quaternion rotation, Player owner)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork: no prefab named " + prefabName + " in Resources");
                return null;
            }
            GameObject go = Object.Instantiate(prefab, position, rotation);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = AllocateViewID();
                view.SetOwner(owner);
            }
            return go;
        }
    }

    // The server settings asset: only the app settings the game writes.
    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
    }

    // Runs the server's queued answers once per frame (kept across scene loads). It is destroyed only when
    // the engine unloads everything (quit, or a reset between tests): the session ends with it.
    internal sealed class PhotonHandler : MonoBehaviour
    {
        void Update()
        {
            PhotonNetwork.DispatchPending();
        }

        void OnDestroy()
        {
            PhotonNetwork.EndSession();
        }
    }
}
