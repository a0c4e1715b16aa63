// Stand-in for UnityEngine's legacy networking (the engine is not to be had): Network, NetworkView,
// NetworkPlayer, [RPC]. For now it only keeps its state; nothing is sent.
using System;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute
    {
    }

    /// <summary>One program on the connection: its address and port.</summary>
    public struct NetworkPlayer
    {
        public string ipAddress;
        public int port;

        public NetworkPlayer(string aIpAddress, int aPort)
        {
            ipAddress = aIpAddress;
            port = aPort;
        }

        public override string ToString()
        {
            return ipAddress + ":" + port;
        }
    }

    public static class Network
    {
        public static NetworkPeerType peerType;
        public static NetworkPlayer player = new NetworkPlayer("127.0.0.1", 0);

        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        public static NetworkConnectionError InitializeServer(int aConnections, int aPort, bool aUseNat)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                return NetworkConnectionError.AlreadyConnectedToServer;
            }
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer("127.0.0.1", aPort);
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string aIp, int aPort)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                return NetworkConnectionError.AlreadyConnectedToServer;
            }
            peerType = NetworkPeerType.Connecting;
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            peerType = NetworkPeerType.Disconnected;
        }

        public static void RemoveRPCs(NetworkPlayer aPlayer)
        {
        }

        internal static void Clear()
        {
            peerType = NetworkPeerType.Disconnected;
            player = new NetworkPlayer("127.0.0.1", 0);
        }
    }

    public class NetworkView : Behaviour
    {
        public void RPC(string aName, RPCMode aMode, params object[] aArgs)
        {
        }

        public void RPC(string aName, NetworkPlayer aTarget, params object[] aArgs)
        {
        }
    }
}
