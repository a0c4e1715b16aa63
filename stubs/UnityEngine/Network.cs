// Stand-in for UnityEngine's legacy networking (the engine is not to be had): Network, NetworkView,
// NetworkPlayer, RPCMode, [RPC]. A real TCP connection on this machine (loopback addresses only):
// one line a message, tab-separated escaped fields. Socket threads only queue what arrives; the
// main thread handles it at the start of the next Engine.Frame (RPCs, the network callbacks).
// UNITY_STANDIN_BIND=127.0.0.2 binds a client's socket to that loopback address; UNITY_STANDIN_LOOPBACK
// (default 127.0.0.1) is where a server listens and where a client's 127.0.0.1 or localhost leads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    /// <summary>
    /// Only RPCMode.Server exists here; Unity's RPCMode also has Others, All and their buffered
    /// forms.
    /// </summary>
    public enum RPCMode { Server }

    public enum NetworkConnectionError
    {
        CreateSocketOrThreadFailure = -1, NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute
    {
    }

    /// <summary>One program on the connection: the server is player 0, clients 1, 2... in the order they
    /// joined; ipAddress and port are as the server sees them.</summary>
    public struct NetworkPlayer
    {
        internal int mIndex;
        public string ipAddress;
        public int port;

        internal NetworkPlayer(int aIndex, string aIpAddress, int aPort)
        {
            mIndex = aIndex;
            ipAddress = aIpAddress;
            port = aPort;
        }

        /// <summary>As in Unity, the player's index.</summary>
        public override string ToString()
        {
            return mIndex.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class Network
    {
        public const string cBindVariable = "UNITY_STANDIN_BIND";
        public const string cLoopbackVariable = "UNITY_STANDIN_LOOPBACK";
        private static readonly NetworkPlayer sNobody = new NetworkPlayer(-1, "127.0.0.1", 0);
        // What the socket threads hand to the main thread: run if its session is still the current one.
        private static readonly ConcurrentQueue<(int Session, Action Run, Action Stale)> sArrived = new ConcurrentQueue<(int, Action, Action)>();
        private static readonly List<Link> sLinks = new List<Link>();
        private static TcpListener sListener;
        private static int sSession, sNextIndex, sMaxConnections;
        private static bool sPumping;

        public static NetworkPeerType peerType { get; private set; }
        public static NetworkPlayer player { get; private set; } = sNobody;

        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        /// <summary>On the server its clients; on a client the server.</summary>
        public static NetworkPlayer[] connections
        {
            get { return sLinks.ConvertAll(l => l.mPlayer).ToArray(); }
        }

        /// <summary>Listens on 127.0.0.1:aPort (or UNITY_STANDIN_LOOPBACK's address); OnServerInitialized
        /// follows on the next frame.</summary>
        public static NetworkConnectionError InitializeServer(int aConnections, int aPort, bool aUseNat)
        {
            // aUseNat is ignored, where Unity uses NAT punch-through when it is true.
            if (peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Network.InitializeServer: already " + peerType);
                return NetworkConnectionError.AlreadyConnectedToServer;
            }
            IPAddress lHome = Home();
            TcpListener lListener = new TcpListener(lHome, aPort);
            try
            {
                lListener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Failed to initialize network interface on " + lHome + ":" + aPort + ": " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            int lSession = ++sSession;
            sListener = lListener;
            sMaxConnections = aConnections;
            sNextIndex = 1;
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer(0, lHome.ToString(), aPort);
            Background(() => Accept(lListener, lSession));
            Post(lSession, () => Broadcast("OnServerInitialized", null, false), null);
            Pump();
            return NetworkConnectionError.NoError;
        }

        /// <summary>Starts connecting (loopback addresses only); on failure OnFailedToConnect follows
        /// on a later frame.</summary>
        public static NetworkConnectionError Connect(string aIp, int aPort)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Network.Connect: already " + peerType);
                return NetworkConnectionError.AlreadyConnectedToServer;
            }
            int lSession = ++sSession;
            IPAddress lAddress = aIp == "127.0.0.1" || aIp == "localhost" ? Home() : Loopback(aIp, "Network.Connect");
            string lBindText = Environment.GetEnvironmentVariable(cBindVariable);
            IPAddress lBind = string.IsNullOrEmpty(lBindText) ? null : Loopback(lBindText, cBindVariable);
            if (lAddress == null)
            {
                Post(lSession, () => Failed(NetworkConnectionError.ConnectionFailed), null);
                Pump();
                return NetworkConnectionError.ConnectionFailed;
            }
            peerType = NetworkPeerType.Connecting;
            Background(() => Dial(lAddress, aPort, lBind, lSession));
            Pump();
            return NetworkConnectionError.NoError;
        }

        /// <summary>Closes every connection (and the server's listener) at once.</summary>
        public static void Disconnect()
        {
            // Nothing is broadcast here, while Unity sends OnDisconnectedFromServer to the scripts
            // of the peer that disconnects, server or client.
            sSession++;
            sListener?.Stop();
            sListener = null;
            foreach (Link lLink in sLinks)
            {
                lLink.Close();
            }
            sLinks.Clear();
            peerType = NetworkPeerType.Disconnected;
            player = sNobody;
        }

        /// <summary>Forgets the buffered RPCs that player sent: nothing here buffers any.</summary>
        public static void RemoveRPCs(NetworkPlayer aPlayer)
        {
        }

        internal static void Clear()
        {
            Disconnect();
            while (sArrived.TryDequeue(out var lEvent))
            {
                lEvent.Stale?.Invoke();
            }
            sPumping = false;
        }

        // ---- Sending ----

        internal static void Send(NetworkView aView, string aName, RPCMode? aMode, NetworkPlayer aTarget, object[] aArgs)
        {
            if (peerType != NetworkPeerType.Server && peerType != NetworkPeerType.Client)
            {
                Debug.LogError("Can't send RPC function " + aName + " since no connection was started");
                return;
            }
            List<string> lFields = new List<string> { "rpc", View(aView).ToString(CultureInfo.InvariantCulture), null,
                player.mIndex.ToString(CultureInfo.InvariantCulture), aName };
            foreach (object lArg in aArgs ?? new object[] { null })
            {
                string lField = Encode(lArg);
                if (lField == null)
                {
                    Debug.LogError("RPC " + aName + ": cannot send an argument of type " + lArg.GetType().Name);
                    return;
                }
                lFields.Add(lField);
            }
            lFields[2] = aMode == null ? "P" + aTarget.mIndex.ToString(CultureInfo.InvariantCulture) : "S";
            if (aMode == null && aTarget.mIndex == player.mIndex)
            {
                Dispatch(lFields, null);
            }
            if (isServer)
            {
                Route(lFields, null);
            }
            else if (!(aMode == null && aTarget.mIndex == player.mIndex))
            {
                sLinks[0].Send(Engine.JoinLine(lFields));
            }
        }

        // The server passes an RPC on (from aFrom, or from itself when null) and runs it where it is meant
        // to run here; a sender has already run its own self-targeted calls.
        private static void Route(List<string> aFields, Link aFrom)
        {
            string lTarget = aFields[2];
            if (lTarget.StartsWith("P"))
            {
                int lIndex = int.Parse(lTarget.Substring(1), CultureInfo.InvariantCulture);
                Link lLink = sLinks.Find(l => l.mPlayer.mIndex == lIndex);
                if (lIndex == 0 && aFrom != null)
                {
                    Dispatch(aFields, aFrom);
                }
                else if (lLink != null && lLink != aFrom)
                {
                    lLink.Send(Engine.JoinLine(aFields));
                }
                else if (lIndex != 0)
                {
                    Debug.LogError("RPC " + aFields[4] + ": player " + lIndex + " is not connected");
                }
                return;
            }
            Dispatch(aFields, aFrom);
        }

        // ---- Receiving (main thread) ----

        private static void Received(Link aLink, string aLine)
        {
            List<string> lFields = Engine.SplitLine(aLine);
            if (lFields.Count < 5 || lFields[0] != "rpc")
            {
                Debug.LogError("Network: unreadable message from " + aLink.mPlayer.ipAddress + ": " + aLine);
            }
            else if (isServer)
            {
                Route(lFields, aLink);
            }
            else
            {
                Dispatch(lFields, aLink);
            }
        }

        // Runs the [RPC] method of that name whose parameters take the arguments, on the scripts of the
        // view's object; a missing one is logged and the program goes on, as in Unity.
        private static void Dispatch(List<string> aFields, Link aFrom)
        {
            object[] lArgs = new object[aFields.Count - 5];
            for (int i = 0; i < lArgs.Length; i++)
            {
                lArgs[i] = Decode(aFields[i + 5]);
            }
            string lName = aFields[4];
            if (aFrom != null)
            {
                List<string> lShown = new List<string>();
                foreach (object lArg in lArgs)
                {
                    lShown.Add(lArg is string s ? "\"" + s.Replace("\n", "\\n") + "\""
                        : lArg is NetworkPlayer p ? "player " + p + " " + p.ipAddress + ":" + p.port : Convert.ToString(lArg, CultureInfo.InvariantCulture));
                }
                Console.WriteLine("Network: RPC " + lName + "(" + string.Join(", ", lShown) + ") from " + aFrom.mPlayer.ipAddress + ":" + aFrom.mPlayer.port);
            }
            int lView = int.Parse(aFields[1], CultureInfo.InvariantCulture);
            Object[] lViews = Object.FindObjectsOfTypeAll(typeof(NetworkView));
            if (lView < 0 || lView >= lViews.Length)
            {
                Debug.LogError("RPC " + lName + ": no NetworkView number " + lView + " in this scene");
                return;
            }
            GameObject lObject = ((NetworkView)lViews[lView]).gameObject;
            foreach (Component lComponent in lObject.mComponents.ToArray())
            {
                MethodInfo lMethod = lComponent is MonoBehaviour ? RpcMethod(lComponent.GetType(), lName, lArgs) : null;
                if (lMethod != null)
                {
                    Engine.Call(lComponent, lMethod, lArgs);
                    return;
                }
            }
            Debug.LogError("RPC call failed because the function '" + lName + "' does not exist in any script attached to '" + lObject.name + "'");
        }

        private static MethodInfo RpcMethod(Type aType, string aName, object[] aArgs)
        {
            for (Type t = aType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo lMethod in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] lParams = lMethod.GetParameters();
                    // The parameters must match the sent arguments exactly, so an [RPC] method
                    // that ends in a NetworkMessageInfo parameter, as Unity allows, never matches
                    // here.
                    bool lFits = lMethod.Name == aName && lParams.Length == aArgs.Length && lMethod.IsDefined(typeof(RPCAttribute), true);
                    for (int i = 0; lFits && i < lParams.Length; i++)
                    {
                        lFits = aArgs[i] == null ? !lParams[i].ParameterType.IsValueType : lParams[i].ParameterType.IsInstanceOfType(aArgs[i]);
                    }
                    if (lFits)
                    {
                        return lMethod;
                    }
                }
            }
            return null;
        }

        // A network callback to every active object's scripts (those without it are skipped).
        private static void Broadcast(string aName, object aValue, bool aHasValue)
        {
            foreach (GameObject lObject in new List<GameObject>(Engine.AllObjects))
            {
                if (lObject.activeInHierarchy)
                {
                    Engine.SendMessage(lObject, aName, aValue, aHasValue, false);
                }
            }
        }

        private static void Joined(TcpClient aClient, int aSession)
        {
            if (sLinks.Count >= sMaxConnections)
            {
                Link.Write(aClient.GetStream(), "refused");
                aClient.Close();
                return;
            }
            IPEndPoint lRemote = (IPEndPoint)aClient.Client.RemoteEndPoint;
            Link lLink = new Link(aClient, new StreamReader(aClient.GetStream(), new UTF8Encoding(false)),
                new NetworkPlayer(sNextIndex++, lRemote.Address.ToString(), lRemote.Port));
            sLinks.Add(lLink);
            lLink.Send(Engine.JoinLine(new List<string> { "welcome", lLink.mPlayer.mIndex.ToString(CultureInfo.InvariantCulture),
                lLink.mPlayer.ipAddress, lLink.mPlayer.port.ToString(CultureInfo.InvariantCulture), player.port.ToString(CultureInfo.InvariantCulture) }));
            Listen(lLink, aSession);
            Broadcast("OnPlayerConnected", lLink.mPlayer, true);
        }

        private static void Connected(TcpClient aClient, StreamReader aReader, string aWelcome, int aSession)
        {
            List<string> lFields = Engine.SplitLine(aWelcome ?? "");
            if (lFields.Count < 5 || lFields[0] != "welcome")
            {
                aClient.Close();
                Failed(aWelcome == "refused" ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.ConnectionFailed);
                return;
            }
            IPEndPoint lServer = (IPEndPoint)aClient.Client.RemoteEndPoint;
            player = new NetworkPlayer(int.Parse(lFields[1], CultureInfo.InvariantCulture), lFields[2], int.Parse(lFields[3], CultureInfo.InvariantCulture));
            Link lLink = new Link(aClient, aReader, new NetworkPlayer(0, lServer.Address.ToString(), lServer.Port));
            sLinks.Add(lLink);
            // A client's scripts get no OnConnectedToServer here, unlike Unity, which sends it
            // once the connection is made.
            peerType = NetworkPeerType.Client;
            Listen(lLink, aSession);
        }

        private static void Failed(NetworkConnectionError aError)
        {
            peerType = NetworkPeerType.Disconnected;
            player = sNobody;
            Broadcast("OnFailedToConnect", aError, true);
        }

        private static void Lost(Link aLink)
        {
            if (!sLinks.Remove(aLink))
            {
                return;
            }
            aLink.Close();
            if (isServer)
            {
                Broadcast("OnPlayerDisconnected", aLink.mPlayer, true);
            }
            else
            {
                // The client's scripts get no OnDisconnectedFromServer when the server goes away,
                // unlike Unity.
                peerType = NetworkPeerType.Disconnected;
                player = sNobody;
            }
        }

        // ---- Socket threads: they only queue what happened ----

        private static void Accept(TcpListener aListener, int aSession)
        {
            while (true)
            {
                TcpClient lClient;
                try
                {
                    lClient = aListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lClient.NoDelay = true;
                Post(aSession, () => Joined(lClient, aSession), lClient.Close);
            }
        }

        private static void Dial(IPAddress aAddress, int aPort, IPAddress aBind, int aSession)
        {
            TcpClient lClient = null;
            try
            {
                lClient = aBind == null ? new TcpClient(AddressFamily.InterNetwork) : new TcpClient(new IPEndPoint(aBind, 0));
                lClient.NoDelay = true;
                lClient.Connect(aAddress, aPort);
                lClient.ReceiveTimeout = 10000;
                StreamReader lReader = new StreamReader(lClient.GetStream(), new UTF8Encoding(false));
                string lWelcome = lReader.ReadLine();
                lClient.ReceiveTimeout = 0;
                Post(aSession, () => Connected(lClient, lReader, lWelcome, aSession), lClient.Close);
            }
            catch (Exception e)
            {
                lClient?.Close();
                Debug.Log("Network: cannot connect to " + aAddress + ":" + aPort + ": " + e.Message);
                Post(aSession, () => Failed(NetworkConnectionError.ConnectionFailed), null);
            }
        }

        private static void Listen(Link aLink, int aSession)
        {
            Background(() =>
            {
                try
                {
                    string lLine;
                    while ((lLine = aLink.mReader.ReadLine()) != null)
                    {
                        string lMessage = lLine;
                        Post(aSession, () => Received(aLink, lMessage), null);
                    }
                }
                catch (Exception)
                {
                }
                Post(aSession, () => Lost(aLink), null);
            });
        }

        private static void Background(ThreadStart aWork)
        {
            new Thread(aWork) { IsBackground = true, Name = "Network" }.Start();
        }

        // Queued for the main thread, for the pump that InitializeServer and Connect start: it runs at the
        // start of each frame while there is a connection or anything queued.
        private static void Post(int aSession, Action aRun, Action aStale)
        {
            if (aSession != Volatile.Read(ref sSession))
            {
                aStale?.Invoke();
                return;
            }
            sArrived.Enqueue((aSession, aRun, aStale));
        }

        private static void Pump()
        {
            if (!sPumping)
            {
                sPumping = true;
                Engine.Later(Step);
            }
        }

        private static void Step()
        {
            for (int n = sArrived.Count; n > 0 && sArrived.TryDequeue(out var lEvent); n--)
            {
                if (lEvent.Session != sSession)
                {
                    lEvent.Stale?.Invoke();
                    continue;
                }
                try
                {
                    lEvent.Run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (peerType == NetworkPeerType.Disconnected && sArrived.IsEmpty)
            {
                sPumping = false;
                return;
            }
            Engine.Later(Step);
        }

        // ---- The line format ----

        private static IPAddress Home()
        {
            string lHome = Environment.GetEnvironmentVariable(cLoopbackVariable);
            return (string.IsNullOrEmpty(lHome) ? null : Loopback(lHome, cLoopbackVariable)) ?? IPAddress.Loopback;
        }

        private static IPAddress Loopback(string aAddress, string aWhat)
        {
            IPAddress lAddress = aAddress == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(aAddress, out IPAddress a) ? a : null;
            if (lAddress == null || !IPAddress.IsLoopback(lAddress))
            {
                Debug.LogError(aWhat + ": the stand-in only connects within this machine (a loopback address such as 127.0.0.2), not " + aAddress);
                return null;
            }
            return lAddress;
        }

        private static int View(NetworkView aView)
        {
            return Array.IndexOf(Object.FindObjectsOfTypeAll(typeof(NetworkView)), aView);
        }

        private static string Encode(object aArg)
        {
            switch (aArg)
            {
                case null:
                    return "n";
                case string s:
                    return "s" + s;
                case int i:
                    return "i" + i.ToString(CultureInfo.InvariantCulture);
                case bool b:
                    return b ? "b1" : "b0";
                case NetworkPlayer p:
                    return "p" + p.mIndex.ToString(CultureInfo.InvariantCulture) + ":" + p.port.ToString(CultureInfo.InvariantCulture) + ":" + p.ipAddress;
                default:
                    // Unity's RPCs also carry float, Vector3, Quaternion and NetworkViewID
                    // arguments; here any of those gives null, so Send logs an error and drops the
                    // whole call.
                    return null;
            }
        }

        private static object Decode(string aField)
        {
            string lValue = aField.Substring(1);
            switch (aField[0])
            {
                case 's':
                    return lValue;
                case 'i':
                    return int.Parse(lValue, CultureInfo.InvariantCulture);
                case 'b':
                    return lValue == "1";
                case 'p':
                    string[] lParts = lValue.Split(new[] { ':' }, 3);
                    return new NetworkPlayer(int.Parse(lParts[0], CultureInfo.InvariantCulture), lParts[2], int.Parse(lParts[1], CultureInfo.InvariantCulture));
                default:
                    return null;
            }
        }

        /// <summary>One connection: the socket, its reader and the player at its other end.</summary>
        private sealed class Link
        {
            public readonly TcpClient mClient;
            public readonly StreamReader mReader;
            public readonly NetworkPlayer mPlayer;

            public Link(TcpClient aClient, StreamReader aReader, NetworkPlayer aPlayer)
            {
                mClient = aClient;
                mReader = aReader;
                mPlayer = aPlayer;
            }

            public void Send(string aLine)
            {
                try
                {
                    Write(mClient.GetStream(), aLine);
                }
                catch (Exception)
                {
                    Close();
                }
            }

            public static void Write(Stream aStream, string aLine)
            {
                byte[] lBytes = new UTF8Encoding(false).GetBytes(aLine + "\n");
                aStream.Write(lBytes, 0, lBytes.Length);
            }

            public void Close()
            {
                mClient.Close();
            }
        }
    }

    public class NetworkView : Behaviour
    {
        public void RPC(string aName, RPCMode aMode, params object[] aArgs)
        {
            Network.Send(this, aName, aMode, default(NetworkPlayer), aArgs);
        }

        public void RPC(string aName, NetworkPlayer aTarget, params object[] aArgs)
        {
            Network.Send(this, aName, null, aTarget, aArgs);
        }
    }
}
