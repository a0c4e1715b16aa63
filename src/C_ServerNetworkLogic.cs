/*
 * Runs a small Unity legacy-networking server for the card game, with a GUI to start and stop it.
 * Start resolves the data folders next to the build, creates the account database, card data and
 * combat logic, and initializes them in dependency order. Clients call the RPC methods: Register
 * hashes the password and writes a new account, and Login verifies it and records the player in
 * C_ServerInformation. MakeCombat uses that record to load both players' decks and returns the
 * fight result. Replies go back over this object's NetworkView to the calling player.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

/*
 * 
 * 
 *  Information Management and Network Manegment here
 * 
 * 
 */

public class C_ServerNetworkLogic : MonoBehaviour 
{
    private string mFileLocation;
    private string mFileName;
    private string mCardLocation;
    private string mData;

    private C_Database mDatabase;
    private C_ServerInformation mServerInformation;
    private C_ServerGameLogic mServerGameLogic; 
    private C_ClientAccountStorage mClientData;
    private C_CardsInformation mCardInformation;

    /// <summary>
    /// Public so the Unity inspector can override the default port; the GUI label shows the current
    /// value.
    /// </summary>
    public int mServer01Port = 25001;

    /// <summary>
    /// Used both when hashing and when checking, so changing it makes every stored hash fail to
    /// verify.
    /// </summary>
    private const int cPasswordIterations = 600000;
    
    public void Start()
    {
        //Compute path and put data in path *get ROOT path first (related to code)-> add path to database
        string lRootPath = Application.dataPath;

        // Application.dataPath points inside the build (the .app Contents folder on macOS, the
        // _Data folder on Windows), so these offsets climb to the folder containing the build; in
        // the editor dataPath is used unchanged.
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            //path to related root path for OSX builds
            lRootPath += "/../../";
        }
        else if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            //path to related root path for WIN builds
            lRootPath += "/../";
        }

        //Put final path in variables
        mFileLocation = lRootPath + "/Database/Users/";
        mCardLocation = lRootPath + "/Data/";

        //Initialize Server Variables!
        mClientData = new C_ClientAccountStorage();
        mServerInformation = new C_ServerInformation();
        mServerGameLogic = new C_ServerGameLogic();
        mDatabase = new C_Database();
        mCardInformation = new C_CardsInformation();
        // Card data is loaded before InitializeServerGameLogic, which receives it.
        mCardInformation.Initialize(mCardLocation);

        // Must be initialized before any Login RPC adds players.
        mServerInformation.InitializeServerInformation();
        mDatabase.InitializeDatabase(mFileLocation);
        // Runs after both the database and the card data are ready, since the combat module is
        // built from them.
        mServerGameLogic.InitializeServerGameLogic(mCardInformation, mDatabase);

        mDatabase.GetSerializedPlayerDeck("gasdgasgaa");
    }
    
    public void OnGUI()
    {
        // The group is 600 by 600 and offset by half of that, so it is centered; for example on a
        // 1920 by 1080 screen its top-left corner is at 660, 240.
        GUI.BeginGroup(new Rect(Screen.width / 2f - 300, Screen.height / 2f - 300, 600, 600));
        GUI.Box(new Rect(0, 0, 600, 600), "Card Game Server");
        //StartServer
        if (GUI.Button(new Rect(200, 50, 200, 50), "Start Server On Port: " + mServer01Port))
        {
            StartServer();
        }
        //StopServer
        if (GUI.Button(new Rect(200, 100, 200, 50), "Stop Server. Warning!"))
        {
            StopServer();
        }
        GUI.EndGroup();
    }
    
    /// <summary>
    /// Accepts up to 32 connections on mServer01Port without NAT punch-through.
    /// </summary>
    public void StartServer()
    {
        //Initialize Server in specific port
        Network.InitializeServer(32, mServer01Port, false);
    }
    
    public void StopServer()
    {
        Network.Disconnect();
    }

    [RPC]
    public void Login(string aUsername, string aPassword, NetworkPlayer aPlayer)
    {
        // An empty string means no stored account, and the request is then ignored without a
        // reply.
        string lSerializedUsernameData = mDatabase.GetPlayerStringStoredData(aUsername);

        if (lSerializedUsernameData != string.Empty)
        {
            C_ClientAccountStorage lClient = mDatabase.GetClientAccountStorage(lSerializedUsernameData);
            // Both the password and the member flag must pass; Register sets the flag to true for
            // every new account.
            if (CheckPassword(aPassword, lClient.mAccount.mPassword) && lClient.mAccount.mIsMember)
            {
                // Registers the player before replying so later RPCs such as MakeCombat can
                // resolve this connection to the username.
                mServerInformation.AddPlayer(aUsername, aPlayer);
                string lUsernameForClientsRPC = (string.Empty);

                GetComponent<NetworkView>().RPC("Login", aPlayer, aUsername, lUsernameForClientsRPC, aPlayer);
            }
        }
    }

    [RPC]
    public void Register(string aUsername, string aPassword, string aEmail, int aAge, NetworkPlayer aPlayer)
    {
        // Only the server handles registration; on a client the call does nothing.
        if (Network.isServer)
        {
            if (!mDatabase.CheckExists(aUsername))
            {
                // A fresh storage object per registration keeps fields from an earlier account out
                // of the new record.
                FlushClientData();

                mClientData.mAccount.mUsername = aUsername;
                // Only the salted hash is stored, not the plain password.
                mClientData.mAccount.mPassword = HashPassword(aPassword);
                mClientData.mAccount.mEmail = aEmail;
                mClientData.mAccount.mAge = aAge;

                mClientData.mAccount.mIsMember = true;

                mDatabase.WriteData(aUsername, mClientData);
            }
            else
            {
                string lAdditionalInformation = (string.Empty);

                // The reply goes only to the registering player, with the reason text as the last
                // argument.
                GetComponent<NetworkView>().RPC("RegisterError", aPlayer, aUsername, lAdditionalInformation, aPlayer, "Username Already Taken");
            }

        }
    }

    private void FlushClientData()
    {
        mClientData = new C_ClientAccountStorage();
    }

    //Stored as "salt:hash" (Base64), PBKDF2-SHA256 with a random salt per account
    private string HashPassword(string aPassword)
    {
        // A new 16-byte salt is drawn on every call, so the same password gives a different stored
        // string each time; the derived hash is 32 bytes.
        byte[] lSalt = RandomNumberGenerator.GetBytes(16);
        byte[] lHash = Rfc2898DeriveBytes.Pbkdf2(aPassword, lSalt, cPasswordIterations, HashAlgorithmName.SHA256, 32);
        return Convert.ToBase64String(lSalt) + ":" + Convert.ToBase64String(lHash);
    }

    private bool CheckPassword(string aPassword, string aStoredPassword)
    {
        // Splits the stored string at the colon and re-derives the hash with the stored salt and
        // the stored hash's length. FixedTimeEquals then compares the bytes in time that does not
        // depend on where they differ.
        string[] lParts = aStoredPassword.Split(':');
        byte[] lHash = Convert.FromBase64String(lParts[1]);
        return CryptographicOperations.FixedTimeEquals(lHash, Rfc2898DeriveBytes.Pbkdf2(aPassword, Convert.FromBase64String(lParts[0]), cPasswordIterations, HashAlgorithmName.SHA256, lHash.Length));
    }

    [RPC]
    public void RegisterError(string aUsername, string aPassword, NetworkPlayer aPlayer, string aErrorType)
    {
    }

    [RPC]
    public void GetNews(string aUsername, NetworkPlayer aPlayer)
    {
        string lAdditionalInformation = (string.Empty);

        // Replies with fixed text only; no news data is read here.
        GetComponent<NetworkView>().RPC("GetNews", aPlayer, aUsername, lAdditionalInformation, aPlayer, "news are: ");

    }

    [RPC]
    public void GetNotifications(string aUsername, NetworkPlayer aPlayer)
    {
        string lAdditionalInformation = (string.Empty);

        GetComponent<NetworkView>().RPC("GetNotifications", aPlayer, aUsername, lAdditionalInformation, aPlayer, "notifications are: ");
    }

    [RPC]
    public void MakeCombat(string aUsername, NetworkPlayer aPlayer1, NetworkPlayer aPlayer2)
    {
        string lDeck1;
        string lDeck2;

        string lBuffer;

        // Both connections must have logged in, since the IP lookup throws for unknown players.
        lDeck1 = mDatabase.GetSerializedPlayerDeck(mServerInformation.GetPlayerFromNetworkPlayer(aPlayer1));
        lDeck2 = mDatabase.GetSerializedPlayerDeck(mServerInformation.GetPlayerFromNetworkPlayer(aPlayer2));

        lBuffer = mServerGameLogic.DoCombatServer(lDeck1, lDeck2);

        // Only the first player receives the combat result.
        GetComponent<NetworkView>().RPC("DoCombat", aPlayer1, lBuffer);
    }

    private void OnServerInitialized()
    {

    }

    private void OnPlayerConnected(NetworkPlayer player)
    {
    }

    private void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Clears the buffered RPCs that the disconnected player had sent.
        Network.RemoveRPCs(player);
    }

    private void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Server Error: " + error);
    }
}
