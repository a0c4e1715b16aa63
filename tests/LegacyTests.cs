/*
 * Runs the legacy game server inside this test process and checks it against client processes that
 * talk to it over loopback TCP; it also runs two small component checks on other features. The
 * constructor sends console output to a buffer, resets the engine, sets this test's loopback
 * address and copies the card files into a temporary asset folder. Dispose undoes each of these
 * steps. The server only advances when Until calls Engine.Frame, so every wait on a client must go
 * through Until, or the server never handles that client's messages. Tests check the lines each
 * client process prints and the account files the server writes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The legacy programs (L1-L6) over real TCP on this machine: the server runs in this process (its
/// scene as the host builds it, pressed through its OnGUI), each client is the built host
/// (`dotnet Host.dll client`) bound to its own loopback address and driven by the host's commands.
/// The client dials 127.0.0.1:25001 (fixed in src), so these tests share one collection, and each
/// test moves "127.0.0.1" to an address of its own (UNITY_STANDIN_LOOPBACK), so that other test runs
/// or a server started by hand on this machine are never reached. Also Kongregate
/// (G26), through the game's start, and the demo coin (M1).
/// Application.dataPath points at a temp Assets folder holding Data/ (the repo's card files); what
/// this process prints (the server's log) is kept in mLog.
/// </summary>
[Collection("Legacy")]
public class LegacyTests : IDisposable
{
    /// <summary>
    /// The port the client dials; StartServer listens on it unless given another port.
    /// </summary>
    const int cPort = 25001;
    /// <summary>
    /// The number of seconds Until waits before it reports failure.
    /// </summary>
    const double cTimeOut = 30;
    /// <summary>
    /// A static counter shared by every instance, because xUnit creates a new instance for each
    /// test.
    /// </summary>
    static int sTests;
    readonly string mHome = "127.77." + (Environment.ProcessId % 250 + 1) + "." + (++sTests % 250 + 1);
    /// <summary>
    /// A random temporary root that holds the asset folder and serves as the clients' working
    /// directory; Dispose deletes it.
    /// </summary>
    readonly string mRoot = Path.Combine(Path.GetTempPath(), "legacy-" + Path.GetRandomFileName());
    /// <summary>
    /// Ends with "/" because file names are joined to it directly and it is passed as is to
    /// InitializeDatabase.
    /// </summary>
    readonly string mUsers;
    /// <summary>
    /// Clients are kept here so that Dispose stops their processes even when an assertion fails
    /// partway through a test.
    /// </summary>
    readonly System.Collections.Generic.List<Client> mClients = new System.Collections.Generic.List<Client>();

    /// <summary>
    /// Captures everything this process prints, including the server's log; G26 and L6 read it.
    /// </summary>
    readonly StringWriter mLog = new StringWriter();
    readonly TextWriter mConsole = Console.Out;

    public LegacyTests()
    {
        // Redirected first, so that output from the reset and scene loading also lands in mLog.
        Console.SetOut(mLog);
        Engine.Reset();
        Environment.SetEnvironmentVariable(Network.cLoopbackVariable, mHome);
        string lAssets = Path.Combine(mRoot, "Assets");
        Directory.CreateDirectory(Path.Combine(lAssets, "Resources"));
        Directory.CreateDirectory(Path.Combine(lAssets, "Data"));
        // The game reads these card files from Application.dataPath/Data, so the repo's copies are
        // placed in the temporary Assets folder.
        foreach (string lFile in new[] { "Cards.xml", "Tokens.xml", "Captains.xml" })
        {
            File.Copy(Path.Combine(RepoResources(), lFile), Path.Combine(lAssets, "Data", lFile));
        }
        Application.dataPath = lAssets;
        // The server writes account files here, as Register and Account assume.
        mUsers = Path.Combine(lAssets, "Database", "Users") + "/";
    }

    public void Dispose()
    {
        // Clients are stopped before the engine resets, while the server that would see them leave
        // still exists.
        foreach (Client lClient in mClients)
        {
            lClient.Dispose();
        }
        Engine.Reset();
        Environment.SetEnvironmentVariable(Network.cLoopbackVariable, null);
        Console.SetOut(mConsole);
        // An IOException from a file that is still held is ignored, so cleanup cannot fail a test
        // that has passed.
        try
        {
            Directory.Delete(mRoot, true);
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// CallerFilePath supplies this source file's compile-time path, so the repo's resources are
    /// found no matter what the working directory is.
    /// </summary>
    static string RepoResources([CallerFilePath] string aThisFile = "")
    {
        return Path.Combine(Path.GetDirectoryName(aThisFile), "..", "Assets", "Resources");
    }

    // ---- The server in this process, the clients as the built host ----

    static C_ServerNetworkLogic StartServer(int aPort = cPort)
    {
        GameObject lRoot = null;
        // lRoot is assigned inside the loader callback, which LoadScene runs before it returns.
        Engine.LoadScene(() => lRoot = MainScene.BuildLegacy(true));
        C_ServerNetworkLogic lServer = lRoot.GetComponent<C_ServerNetworkLogic>();
        // Set before frames run, because OnGUI writes the port into the button label that the next
        // press looks for by that text.
        lServer.mServer01Port = aPort;
        Engine.Run(0.2f);
        Engine.PressGuiButton("Start Server On Port: " + aPort);
        Engine.Run(0.2f);
        // Engine errors are put into the message so that a failure to listen explains itself.
        Assert.True(Network.isServer, "the server could not listen on " + aPort + ": " + string.Join("; ", Engine.Errors));
        return lServer;
    }

    /// <summary>Runs the server's frames until aDone (false after the time-out).</summary>
    static bool Until(Func<bool> aDone, double aSeconds = cTimeOut)
    {
        Stopwatch lWatch = Stopwatch.StartNew();
        // aDone is checked before any frame runs, so a condition that is already true returns at
        // once. The time-out is only checked after the condition has been seen false.
        while (!aDone())
        {
            if (lWatch.Elapsed.TotalSeconds > aSeconds)
            {
                return false;
            }
            Engine.Frame();
            // The short sleep lets the client processes run between server frames.
            Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>A client bound to aBind, connected, its form shown.</summary>
    Client Connect(string aBind)
    {
        Client lClient = new Client(mRoot, aBind, mHome);
        mClients.Add(lClient);
        string lScreen = null;
        // Each poll runs server frames for at least 0.1 s, then asks for the screen. The
        // connection counts as made once the client's network line shows its own bind address.
        Assert.True(Until(() => (lScreen = lClient.Screen(0.1)).Contains("network Client as " + aBind)), "no connection: " + lClient.Output);
        Assert.Contains("gui Button: Create Account!", lScreen);
        return lClient;
    }

    static void Press(Client aClient, string aUser, string aPassword, string aButton)
    {
        // Fields 0 and 1 are the form's first two text fields: the user name and the password.
        aClient.Send("field 0 " + aUser);
        aClient.Send("field 1 " + aPassword);
        aClient.Send("press " + aButton);
    }

    void Register(Client aClient, string aUser, string aPassword)
    {
        Press(aClient, aUser, aPassword, "Create Account!");
        // Registration is confirmed by the server's file appearing on disk, named user +
        // "_AccountData.xml".
        Assert.True(Until(() => File.Exists(mUsers + aUser + "_AccountData.xml")), "no account file: " + aClient.Output);
    }

    static void LogIn(Client aClient, string aUser, string aPassword)
    {
        Press(aClient, aUser, aPassword, "Login (email not required)");
        // A successful login shows up as the Login RPC printed by the client, with the user name
        // as its first argument.
        Assert.True(Until(() => aClient.Output.Contains("Network: RPC Login(\"" + aUser + "\"")), "no Login reply: " + aClient.Output);
    }

    C_ClientAccountStorage Account(string aUser)
    {
        // A new database is built on each call, so it reads what the server has written to disk
        // most recently.
        C_Database lDatabase = new C_Database();
        lDatabase.InitializeDatabase(mUsers);
        return lDatabase.GetClientAccountStorage(lDatabase.GetPlayerStringStoredData(aUser));
    }

    // ---- L1-L6 ----

    [Fact]
    public void L1_ServerListensAfterStartAndStopsAfterStop()
    {
        // Port 0 makes the OS pick a free port, which is freed again so the server can listen on
        // it.
        TcpListener lFree = new TcpListener(IPAddress.Parse(mHome), 0);
        lFree.Start();
        int lPort = ((IPEndPoint)lFree.LocalEndpoint).Port;
        lFree.Stop();
        StartServer(lPort);
        Assert.Contains(Engine.GuiItems, i => i.mKind == "Box" && i.mText == "Card Game Server");
        using (TcpClient lProbe = new TcpClient())
        {
            lProbe.Connect(IPAddress.Parse(mHome), lPort);
            // The probe, a raw TCP socket and not a game client, still appears in
            // Network.connections.
            Assert.True(Until(() => Network.connections.Length == 1));
        }
        Engine.PressGuiButton("Stop Server. Warning!");
        Engine.Run(0.2f);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        // After Stop, nothing listens on the port, so the connection is refused.
        Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Parse(mHome), lPort));
    }

    [Fact]
    public void L2_ClientConnectsThenShowsTheFieldsAndButtonsAndLeaves()
    {
        StartServer();
        Client lClient = Connect("127.0.0.2");
        string lScreen = lClient.Screen();
        Assert.Contains("gui TextArea 2: ", lScreen);
        Assert.Contains("gui Button: Login (email not required)", lScreen);
        // The server sees the client's bind address, which shows that each client really uses its
        // own loopback address.
        Assert.Equal("127.0.0.2", Assert.Single(Network.connections).ipAddress);
        lClient.Send("quit");
        // The client's quit must make the server drop that connection.
        Assert.True(Until(() => Network.connections.Length == 0), "the server still holds the client");
    }

    [Fact]
    public void L3_CreateAccountWritesTheFileAndATakenNameGetsRegisterError()
    {
        StartServer();
        Client lClient = Connect("127.0.0.2");
        Register(lClient, "bob", "secret");
        string lStored = Account("bob").mAccount.mPassword;
        Assert.DoesNotContain("secret", File.ReadAllText(mUsers + "bob_AccountData.xml"));
        Assert.True(Account("bob").mAccount.mIsMember);
        // A second registration under the same name with another password must leave the stored
        // password unchanged, as checked below.
        Press(lClient, "bob", "other", "Create Account!");
        Assert.True(Until(() => lClient.Output.Contains("RegisterError(\"bob\"")), lClient.Output);
        // The reply comes from mHome:25001, the server's address after the loopback mapping.
        Assert.Contains("\"Username Already Taken\") from " + mHome + ":25001", lClient.Output);
        Assert.Equal(lStored, Account("bob").mAccount.mPassword);
        // The same password under another name is stored differently (salted).
        Register(lClient, "carol", "secret");
        Assert.NotEqual(lStored, Account("carol").mAccount.mPassword);
    }

    [Fact]
    public void L4_TheRightPasswordLogsInAndAWrongOneChangesNothing()
    {
        StartServer();
        Client lClient = Connect("127.0.0.2");
        Register(lClient, "bob", "secret");
        Press(lClient, "bob", "wrong", "Login (email not required)");
        // A taken name's RegisterError comes back after any answer to the login sent before it.
        Press(lClient, "bob", "wrong", "Create Account!");
        Assert.True(Until(() => lClient.Output.Contains("RegisterError(")), lClient.Output);
        // No Login reply arrived before the RegisterError, so the wrong password was refused and
        // the login form is still shown.
        Assert.DoesNotContain("RPC Login(", lClient.Output);
        Assert.Contains("gui Button: Create Account!", lClient.Screen());
        LogIn(lClient, "bob", "secret");
        string lScreen = lClient.Screen();
        // After a correct login the client draws no GUI items, only its network line.
        Assert.DoesNotContain("gui ", lScreen);
        Assert.Contains("network Client", lScreen);
    }

    [Fact]
    public void L5_GetNewsAndGetNotificationsAnswerTheCaller()
    {
        C_ServerNetworkLogic lServer = StartServer();
        Client lClient = Connect("127.0.0.2");
        Client lOther = Connect("127.0.0.3");
        NetworkPlayer lCaller = Network.connections[0];
        // The [RPC] methods as an arriving call runs them (no client script sends these).
        lServer.GetNews("bob", lCaller);
        lServer.GetNotifications("bob", lCaller);
        Assert.True(Until(() => lClient.Output.Contains("RPC GetNotifications(")), lClient.Output);
        Assert.Contains("Network: RPC GetNews(\"bob\", \"\", player 1 127.0.0.2:", lClient.Output);
        Assert.Contains("\"news are: \") from " + mHome + ":25001", lClient.Output);
        Assert.Contains("\"notifications are: \")", lClient.Output);
        // The client has no GetNews handler and reports the call as missing, which still shows
        // that the RPC was delivered to it.
        Assert.Contains("the function 'GetNews' does not exist", lClient.Output);
        Assert.Contains("network Client", lClient.Screen());
        // Only the caller is answered; the other client receives nothing.
        Assert.DoesNotContain("GetNews", lOther.Output);
    }

    [Fact]
    public void L6_MakeCombatSendsTheRandomStringToPlayerOne()
    {
        C_ServerNetworkLogic lServer = StartServer();
        Client lFirst = Connect("127.0.0.2");
        Client lSecond = Connect("127.0.0.3");
        Register(lFirst, "alice", "a");
        Register(lSecond, "bob", "b");
        LogIn(lFirst, "alice", "a");
        LogIn(lSecond, "bob", "b");
        C_Database lDatabase = new C_Database();
        lDatabase.InitializeDatabase(mUsers);
        foreach (string lUser in new[] { "alice", "bob" })
        {
            C_ClientAccountStorage lAccount = Account(lUser);
            // Both accounts get a selected deck so that MakeCombat has decks to use. They are
            // written through a separate database object from the one Account creates.
            lAccount.mAccount.mSelectedDeck = 1;
            lAccount.mAccount.mDeck1 = "1*1*2*3*1*2*3*";
            lDatabase.WriteData(lUser, lAccount);
        }
        NetworkPlayer[] lPlayers = Network.connections;
        lServer.MakeCombat("alice", lPlayers[0], lPlayers[1]);
        // The server log is added to the message, because a failure here usually comes from the
        // server side.
        Assert.True(Until(() => lFirst.Output.Contains("the function 'DoCombat' does not exist")), lFirst.Output + mLog);
        Match lRandom = Regex.Match(lFirst.Output, "Network: RPC DoCombat\\(\"([^\"]*)\"\\) from " + Regex.Escape(mHome) + ":25001");
        // The random string is one or more digit groups, each followed by "-", for example
        // "12-7-".
        Assert.Matches("^([0-9]+-)+$", lRandom.Groups[1].Value);
        Assert.DoesNotContain("DoCombat", lSecond.Output);
    }

    // ---- G26, M1 ----

    [Fact]
    public void G26_KongregateConnectsThroughThePageAndSubmitsStatistics()
    {
        // Starting the game prints the page's initAPI call to the console, which mLog captures.
        Host lHost = new Host("game");
        try
        {
            Assert.Contains("initAPI('Kongregate', 'OnKongregateAPILoaded')", mLog.ToString());
            // Simulates the page's callback: "42|alice|token" is expected to yield user id 42 and
            // user name alice.
            lHost.Execute("send Kongregate OnKongregateAPILoaded 42|alice|token");
            Assert.True(C_Kongregate.Connected);
            Assert.Equal(42, C_Kongregate.UserId);
            Assert.Equal("alice", C_Kongregate.Username);
            C_Kongregate.Submit("Wins", 3);
            Assert.Contains("ExternalCall: kongregate.stats.submit(\"Wins\", 3)", mLog.ToString());
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            // Its state is static and outlives the scene; the next start connects afresh.
            typeof(C_Kongregate).GetProperty("Connected").SetValue(null, false);
        }
    }

    [Fact]
    public void M1_CoinAnimatesOnlyWhileVisible()
    {
        tk2dTileMapDemoCoin lCoin = null;
        Engine.LoadScene(() =>
        {
            GameObject lObject = new GameObject("Coin", typeof(tk2dSpriteAnimator));
            lCoin = lObject.AddComponent<tk2dTileMapDemoCoin>();
            lCoin.animator = lObject.GetComponent<tk2dSpriteAnimator>();
        });
        // The coin keeps its animator off until it becomes visible.
        Assert.False(lCoin.animator.enabled);
        lCoin.gameObject.SendMessage("OnBecameVisible");
        Assert.True(lCoin.animator.enabled);
        lCoin.gameObject.SendMessage("OnBecameInvisible");
        Assert.False(lCoin.animator.enabled);
        // Only the animator is toggled; the coin component itself stays enabled.
        Assert.True(lCoin.enabled);
    }

    [Fact]
    public void M1_CoinWithoutAnimatorLogsAndDisablesItself()
    {
        // Added without an animator, the coin logs an error containing "Assign animator" and
        // disables itself.
        tk2dTileMapDemoCoin lCoin = new GameObject("Coin").AddComponent<tk2dTileMapDemoCoin>();
        Assert.False(lCoin.enabled);
        Assert.Contains(Engine.Errors, e => e.Contains("Assign animator"));
    }

    /// <summary>The built host in client mode, bound to aBind; everything it prints is kept.</summary>
    sealed class Client : IDisposable
    {
        readonly Process mProcess;
        readonly StringBuilder mOut = new StringBuilder();

        public Client(string aRoot, string aBind, string aHome)
        {
            // The .NET SDK sets DOTNET_HOST_PATH to the dotnet executable that is running;
            // otherwise "dotnet" is looked up on PATH.
            ProcessStartInfo lStart = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = aRoot,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // Host.dll is expected in the test output folder.
            lStart.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            lStart.ArgumentList.Add("client");
            lStart.Environment[Network.cBindVariable] = aBind;
            lStart.Environment[Network.cLoopbackVariable] = aHome;
            mProcess = Process.Start(lStart);
            // Handlers are attached before reading starts, so no line is lost.
            mProcess.OutputDataReceived += Keep;
            mProcess.ErrorDataReceived += Keep;
            mProcess.BeginOutputReadLine();
            mProcess.BeginErrorReadLine();
        }

        void Keep(object aSender, DataReceivedEventArgs aLine)
        {
            // A null Data value marks the end of the stream and adds nothing.
            if (aLine.Data != null)
            {
                // The handlers run on thread-pool threads while the test thread reads Output, so
                // both sides lock the buffer.
                lock (mOut)
                {
                    mOut.AppendLine(aLine.Data);
                }
            }
        }

        public string Output
        {
            get
            {
                lock (mOut)
                {
                    return mOut.ToString();
                }
            }
        }

        public void Send(string aCommand)
        {
            mProcess.StandardInput.WriteLine(aCommand);
            // Flushed so the client gets the command now and not when the buffer fills.
            mProcess.StandardInput.Flush();
        }

        /// <summary>What `screen` prints, up to its closing network line (the server's frames run meanwhile,
        /// aPause seconds at least).</summary>
        public string Screen(double aPause = 0)
        {
            // Runs server frames for aPause seconds; the false result is expected and ignored.
            // With 0 it returns almost at once.
            Until(() => false, aPause);
            // Only output after this point counts, so an earlier screen's network line is never
            // matched.
            int lStart = Output.Length;
            Send("screen");
            int lEnd = -1;
            Assert.True(Until(() => (lEnd = Output.IndexOf("network ", lStart, StringComparison.Ordinal)) >= 0), "no screen: " + Output);
            // Makes sure the text returned ends with the complete network line. For example, with
            // lStart 100 and that line ending at 170, characters 100 to 170 are returned.
            Until(() => Output.IndexOf('\n', lEnd) >= 0);
            string lOutput = Output;
            return lOutput.Substring(lStart, lOutput.IndexOf('\n', lEnd) + 1 - lStart);
        }

        public void Dispose()
        {
            try
            {
                Send("quit");
                // The client gets 5 s to exit on its own before it is killed. Exceptions, such as
                // writing to a process that has already exited, are ignored.
                if (!mProcess.WaitForExit(5000))
                {
                    mProcess.Kill();
                }
            }
            catch (Exception)
            {
            }
            mProcess.Dispose();
        }
    }
}
