// Stand-in for Photon's ExitGames.Client.Photon event types (plain data).
namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;
        public object CustomData;
    }

    public struct SendOptions
    {
        public bool Reliability;
    }
}
