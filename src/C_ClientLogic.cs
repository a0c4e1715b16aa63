using UnityEngine;
using System.Xml.Serialization;

public class C_ClientLogic : MonoBehaviour {
    
    string Username = string.Empty;
    string Password = string.Empty;
    string Email = string.Empty;
    private float mActualTimeToTimeOut;
    private float mTimeOut = 10.0f;
    private bool mLoggedIn;
    public C_CombatModule mCombatModule;

    private void Start()
    {
		string lDataPath = Application.dataPath;
		if(Application.platform == RuntimePlatform.OSXPlayer)
		{
			lDataPath += "/../../"; 
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			lDataPath = lDataPath + "/../";
		}

		string lFolderDatabaseForUsers = lDataPath + "/Database/Users/"; 
		C_Database lDatabase = new C_Database();
		lDatabase.InitializeDatabase(lFolderDatabaseForUsers);
    }

    private void OnGUI()
    {
       
		if(!mLoggedIn)
		{		
			if(Network.peerType == NetworkPeerType.Disconnected)
			{
				GUI.BeginGroup(new Rect(Screen.width / 2.0f - 300 , Screen.height / 2.0f - 300, 600,600));
				GUI.Box(new Rect(0,0,600,600), "Card Game");
				Connect();
				GUI.EndGroup();
			}
		
			else
			{
				GUI.BeginGroup(new Rect(Screen.width / 2.0f - 300 , Screen.height / 2.0f - 300, 600,600));
				Username = GUI.TextArea(new Rect(200,100,200,25), Username);
				Password = GUI.TextArea(new Rect(200,125,200,25), Password);
				Email = GUI.TextArea(new Rect(200,150,200,25), Email);
				if(GUI.Button(new Rect(200,200,200,25),"Create Account!"))
				{
					this.GetComponent<NetworkView>().RPC("Register", RPCMode.Server, Username, Password, Email, 16, Network.player);
				}
				if(GUI.Button(new Rect(200,225,200,25),"Login (email not required)"))
				{
					this.GetComponent<NetworkView>().RPC("Login", RPCMode.Server, Username, Password, Network.player);
				}
				
				GUI.EndGroup();
				
			}
		}
    }
    
    void Connect()
    {
		if(mActualTimeToTimeOut <= 0.0f)
		{
			Network.Connect("127.0.0.1", 25001);
			mActualTimeToTimeOut = mTimeOut;
		}
		else
		{
			mActualTimeToTimeOut -= Time.deltaTime;
			if(mActualTimeToTimeOut <= 0.0f)
			{							
				#if UNITY_EDITOR
					UnityEditor.EditorUtility.DisplayDialog("No connection", "Unable to connect to server", "ok");
				#endif
			}
		}     
    }
    
    [RPC]
    public void Register(string aUsername, string aPassword, string aEmail, int aAge, NetworkPlayer aPlayer)
    {
    }
    
    [RPC]
    public void Login(string aUsername, string aPassword, NetworkPlayer aPlayer)
    {
        if(Network.isClient)
        {
            mLoggedIn = true;
        }
    }
    
    [RPC]
    public void RegisterError(string aUsername, string aPassword, NetworkPlayer aPlayer, string aErrorType)
    {
        
        if(Network.isClient)
        {
          
        }
    }
    
    [RPC]
    public void CombatResult(string aMyDeck, string aOtherDeck, bool aIStart, string aRandomNumberQueue, string aMyName, string aOtherPlayerName, bool aIWin)
    {
        
        if(Network.isClient)
        {
        }
    }

    

}
