// Stand-in for Photon Realtime's player, room and option types and callback interfaces (plain data;
// PhotonNetwork fills them in-process).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class Player
    {
        // -1 until this player is in a room.
        public int ActorNumber { get; internal set; } = -1;

        /// <summary>
        /// Always empty and read-only here; in Photon Realtime the nick name can be set and is
        /// shared with the room.
        /// </summary>
        public string NickName { get; } = "";
    }

    public class Room
    {
        internal readonly List<Player> Players = new List<Player>();

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
        }

        internal string Name { get; }

        internal byte MaxPlayers { get; }

        public bool IsOpen { get; set; } = true;

        public bool IsVisible { get; set; } = true;
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
    }

    [Serializable]
    public class AppSettings
    {
        public string AppVersion;
    }

    public enum DisconnectCause
    {
        DisconnectByClientLogic,
        ClientTimeout
    }

    public enum ReceiverGroup
    {
        Others,
        All
    }

    public enum EventCaching
    {
        DoNotCache,
        AddToRoomCache
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public EventCaching CachingOption;
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
