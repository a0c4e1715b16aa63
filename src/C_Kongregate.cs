/*
 * Connects to the Kongregate web API through JavaScript calls from the Unity web player and
 * forwards the signed-in user to the main game controller. Connect evaluates script that, when
 * kongregateUnitySupport exists in the page, initializes the API with this GameObject and
 * OnKongregateAPILoaded as the callback target. The callback fills the static properties shared by
 * all instances, and only after that can Submit send statistics.
 */
using System;
using UnityEngine;

public class C_Kongregate : MonoBehaviour {
    
    private C_MainGameController mMainGameController;
    
    public static bool Connected { get; private set; }
    public static int UserId { get; private set; }
    public static string Username { get; private set; }
    public static string GameAuthToken { get; private set; }

    private void Start() {
        
    }
    
    public void Connect(C_MainGameController aMainGameController) {
        
        mMainGameController = aMainGameController;
        
        if (!Connected) {
            // The GameObject name and the callback method name are passed as strings, so renaming
            // either stops the callback from arriving.
            Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined') {kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded');}");
        } else {
            Debug.LogWarning("You are attempting to connect to Kongregate's API multiple times. You only need to connect once.");
        }
        
        
    }
    
    public static void Submit(string statisticName, int value) {
        if (Connected) {
            Application.ExternalCall("kongregate.stats.submit", statisticName, value);
        } else {
            Debug.LogWarning("You are attempting to submit a statistic without being connected to Kongregate's API. Connect first, then submit.");
        }
    }
    
    private void OnKongregateAPILoaded(string userInfoString) {
        
        // called after Kongregate API is loaded
        
        Debug.Log("kongregate api loaded");
        
        Connected = true;
        
        // Expects "id|name|token", and the id must be numeric for Convert.ToInt32.
        string[] user_infos = userInfoString.Split('|');
        UserId = Convert.ToInt32(user_infos[0]); 
        Username = user_infos[1]; 
        GameAuthToken = user_infos[2];
        
        Application.ExternalCall("kongregate.mtx.showKredPurchaseDialog(\"offers\")"); 
        
        // mMainGameController comes from Connect, so Connect must have been called on this same
        // instance.
        mMainGameController.SignInKongregateUser(UserId);
    }
    
    public bool GetConnected()
    {
        return Connected;
    }
}
