// Stand-in for Photon PUN's networked-object side (PhotonView, RPCs, MonoBehaviourPun and its callback
// base, serialization interfaces): RPCs are delivered at once to the [PunRPC] methods of the components
// on the view's GameObject (a target routed through the server arrives on the next frame).
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPCAttribute : Attribute
    {
    }

    public enum RpcTarget
    {
        All,
        AllBuffered,
        AllViaServer
    }

    public class PhotonView : MonoBehaviour
    {
        static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

        int viewID;
        // Set by PhotonNetwork.Instantiate; null for scene objects, which the master client controls.
        Player owner;

        public int ViewID
        {
            get { return viewID; }
            set
            {
                if (viewID != 0 && views.TryGetValue(viewID, out PhotonView old) && old == this)
                    views.Remove(viewID);
                viewID = value;
                if (viewID != 0)
                    views[viewID] = this;
            }
        }

        public Player Owner
        {
            get { return owner ?? PhotonNetwork.MasterClient; }
        }

        public bool IsMine
        {
            get
            {
                if (owner != null)
                    return owner == PhotonNetwork.LocalPlayer;
                return !PhotonNetwork.InRoom || PhotonNetwork.IsMasterClient;
            }
        }

        // Scene views have no ID set in an editor here: each takes the next free one when it wakes.
        void Awake()
        {
            if (viewID == 0)
                ViewID = PhotonNetwork.AllocateViewID();
        }

        void OnDestroy()
        {
            if (viewID != 0 && views.TryGetValue(viewID, out PhotonView registered) && registered == this)
                views.Remove(viewID);
        }

        internal void SetOwner(Player player)
        {
            owner = player;
        }

        public static PhotonView Get(Component component)
        {
            return component.GetComponentInParent<PhotonView>();
        }

        public static PhotonView Get(GameObject gameObj)
        {
            return gameObj.GetComponentInParent<PhotonView>();
        }

        public static PhotonView Find(int viewID)
        {
            if (views.TryGetValue(viewID, out PhotonView view) && view != null)
                return view;
            return null;
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (!PhotonNetwork.InRoom)
            {
                Debug.LogWarning("PhotonView " + viewID + ": RPC " + methodName + " not sent: not in a room");
                return;
            }
            object[] args = parameters ?? new object[0];
            // All and AllBuffered both run at once on this client, and nothing is buffered for
            // later joiners, unlike PUN, which keeps AllBuffered calls in the room cache;
            // AllViaServer waits one frame.
            if (target == RpcTarget.AllViaServer)
                PhotonNetwork.Enqueue(() => ExecuteRpc(methodName, args));
            else
                ExecuteRpc(methodName, args);
        }

        void ExecuteRpc(string methodName, object[] args)
        {
            // The view may be gone before an answer routed through the server comes back.
            if (this == null)
                return;
            bool found = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpcMethod(behaviour.GetType(), methodName, args);
                if (method == null)
                    continue;
                found = true;
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, ConvertArgs(method, args), null);
            }
            if (!found)
                Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName + " taking " + args.Length + " arguments on " + gameObject.name);
        }

        static MethodInfo FindRpcMethod(Type type, string methodName, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == methodName && Attribute.IsDefined(method, typeof(PunRPCAttribute), true) && ArgsFit(method.GetParameters(), args))
                        return method;
                }
            }
            return null;
        }

        static bool ArgsFit(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
                return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args[i] == null || type.IsInstanceOfType(args[i]))
                    continue;
                if (!(type.IsPrimitive && args[i] is IConvertible))
                    return false;
            }
            return true;
        }

        static object[] ConvertArgs(MethodInfo method, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                converted[i] = args[i] == null || type.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], type);
            }
            return converted;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView photonViewCache;

        public PhotonView photonView
        {
            get
            {
                if (photonViewCache == null)
                    photonViewCache = PhotonView.Get(this);
                return photonViewCache;
            }
        }
    }

    // Registers itself as a callback target while enabled; the game overrides the callbacks it needs.
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun, IInRoomCallbacks
    {
        public virtual void OnEnable()
        {
            PhotonNetwork.AddCallbackTarget(this);
        }

        public virtual void OnDisable()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        /// <summary>
        /// PhotonNetwork here never raises this, since no other player joins; PUN calls it when
        /// another player enters the room.
        /// </summary>
        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }
    }

    public interface IPunObservable
    {
        /// <summary>
        /// PhotonNetwork here never calls this, unlike PUN, which calls it at the serialization
        /// rate for each observed component of a view.
        /// </summary>
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    // The values one observed component writes (or reads back) in one serialization pass.
    public class PhotonStream
    {
        readonly List<object> values = new List<object>();
        int readIndex;

        public PhotonStream(bool write)
        {
            IsWriting = write;
        }

        public bool IsWriting { get; }

        public void SendNext(object obj)
        {
            values.Add(obj);
        }

        public object ReceiveNext()
        {
            return values[readIndex++];
        }
    }

    /// <summary>
    /// Carries nothing here; PUN's carries the sender, the view and the server timestamp.
    /// </summary>
    public struct PhotonMessageInfo
    {
    }
}
