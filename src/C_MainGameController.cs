/*
 * Runs a card game scene from one static instance. Start builds the shared card, quest and
 * tutorial data, passes it to every screen controller, and enters Login. Each frame, Update calls
 * the active screen's update method, which returns the next EGameState; a change always ends the
 * old screen before starting the new one, and that step also picks the music and may play a video
 * ad. Player data comes from Gamedonia profile and script callbacks and is copied into mUserInfo,
 * the six booster counters and the upper bar. Rewards are applied locally and shown as popups once
 * the lobby updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Every public reference below is used in Start and later without null checks, so each must be
/// assigned in the scene before it loads.
/// </summary>
public class C_MainGameController : MonoBehaviour
{
#region Public Variables

    /// <summary>
    /// Its Camera component's orthographic size and aspect are read once in Start.
    /// </summary>
    public tk2dCamera	         mMainCamera;

    public C_ScreenFader         mScreenFader;

#endregion Public Variables	

#region Private Variables

    /// <summary>
    /// Half-height of the orthographic view, taken from the camera's orthographicSize in Start.
    /// </summary>
    private float				 mCameraWidth;
    /// <summary>
    /// Half-height times aspect: size 5 at aspect 1.6 gives 8.
    /// </summary>
    private float				 mCameraHeight;

    public C_GameBoardController        mGameBoardController;         //References

    public C_BattlegroundController		mBattlegroundController;

    public C_DeckCreationController     mDeckCreationController;      //References

    public C_CardsSelectorManager       mCardSelectorManager;

    public C_CampaignController	        mCampaignController;	

    public C_LoginController		    mLoginController;	
    public C_LobbyController		    mLobbyController;
    public C_ShopController             mShopController;
    public C_OpenBoostersController     mOpenBoostersController;
    public C_DeckChoosingController     mDeckChoosing;
    public C_BattlegroundMenuController mMenuBattlegroundController;
    public C_CardManager                mCardManager;
    public C_GraphicCollectionManager   mGraphicCollectionManager;
    public C_AudioController            mAudioManager;
    public C_Kongregate					mKongregate;
    public C_TutorialManager            mTutorialManager;
    public C_UpperBarManager            mBarManager;

    /// <summary>
    /// Set in Awake. Instance returns it even while it is still null.
    /// </summary>
    private static C_MainGameController mInstance;

    /// <summary>
    /// The state whose update method Update calls each frame. It is assigned directly once in Start
    /// and otherwise only by StartGameState.
    /// </summary>
    private EGameState			 mActualGameState;
    /// <summary>
    /// StartGameState copies the outgoing state here before it switches. During Start this becomes
    /// Login, because mActualGameState is set to Login just before the first StartGameState call.
    /// </summary>
    private EGameState           mLastPlayingMode;

    private C_CardsInformation	 mCardsInformation;
    private C_QuestInformation   mQuestInformation;
    private C_TutorialInformation mTutorialInformation;

    private C_Database			 mDatabase;

    /// <summary>
    /// Booster counts by slot: 0 Novice, 1 Advanced, 2 Expert, 3 Alenia, 4 Mirya, 5 Kaar. Both
    /// AddBooster overloads, GetOwnedBoosters, SetOwnedBoosters and GotUserInformation use this
    /// order.
    /// </summary>
    private int                  mLocalBooster0;        //Store the information of the player 
    private int                  mLocalBooster1;    
    private int                  mLocalBooster2;    
    private int                  mLocalBooster3;    
    private int                  mLocalBooster4;    
    private int                  mLocalBooster5;    

    /// <summary>
    /// Number of deck slots. GetPlayerDecks reads profile keys deck1 to deck10, and DeleteDeck
    /// rebuilds the same range.
    /// </summary>
    private int mDeckCount = 10;
    /// <summary>
    /// Zero-based index of the chosen deck, or -1 until SelectDeck is called. SaveDeck adds one to
    /// build its one-based keys.
    /// </summary>
    private int mDeckSelected = -1;

    /// <summary>
    /// Target states kept for other controllers; this class only stores and returns them.
    /// </summary>
    private EGameState mGameStateToGo;
    private EGameState mGameStateToGoBack;


    /// <summary>
    /// The rewards popup. Escape closes it, and WindowActivated reports its state.
    /// </summary>
    public C_PopupWindowRewardsQuest mPopupWindow;
    public C_PopupWindowShopConfirmation mPopupWindowShop;
	public C_PopupWindowLevelUp mPopupWindowLevelUp;
	public C_PopupWindowLoginEveryday mPopupWindowLoginEveryday;
	public C_PopupWindowBuyEssences mPopupWindowBuyEssences;
	public C_PopupWindowCredits mPopupWindowCredits;

    /// <summary>
    /// Loaded from the profile's hasEndedTutorial flag. While false, entering the Lobby starts the
    /// tutorial.
    /// </summary>
    private bool mHasDoneTutorial;
    /// <summary>
    /// While true, Update advances the tutorial each frame and Escape-to-lobby ends it.
    /// </summary>
    private bool mTutorialRunning;

    /// <summary>
    /// Starts true. GotUserInformation and OnLoginEveryday set the real value through
    /// SetTodayClaimedPvpReward, which also shows or hides the daily PvP objects.
    /// </summary>
    private bool mTodayClaimedPvpReward = true;   

    // For quick-clicking
    private List<tk2dUIItem> mAllColliders;

    /// <summary>
    /// Local mirror of the player's gold, essences, level, XP, MMR and energy. It is created in
    /// Start before any profile callback can write to it.
    /// </summary>
    public S_UserInformation mUserInfo;

    /// <summary>
    /// Raw profile dictionary. Deck, card-quantity and deck-deletion reads index into it directly,
    /// so a profile must have arrived first.
    /// </summary>
    private GDUserProfile mUserProfileFromGamedonia;

    /// <summary>
    /// Set through PauseCombat. While true, Escape resumes the battle animator instead of leaving
    /// the screen.
    /// </summary>
    private bool mCombatPaused;

    /// <summary>
    /// Set when a popup is configured with aActivateNow false. The Lobby branch of Update shows the
    /// popup and clears the flag.
    /// </summary>
    private bool mHasPendingPopupWindow;
	private bool mHasPendingPopupWindowLevelUp;

    public C_AbilitiesShowBox mAbilitiesShowBox;

    //Hover stuffs
    private bool mIsHovering;

    /// <summary>
    /// Counts finished non-tutorial battles since the last ad. EndGameState compares it with
    /// mBattlesNeededToAds.
    /// </summary>
    private int mBattlesWithoutAd;
    private int mBattlesNeededToAds = 2;

#endregion Private Variables

#region HardCoded

    static Dictionary<string, int> av;

#endregion HardCoded

#region GettersSetters

    /// <summary>
    /// Global access point. When Awake has not run yet, it logs an error and still returns null.
    /// </summary>
    public static C_MainGameController Instance
    {
        get
        {
            if(mInstance == null)
            {
                Debug.LogError("MainGameScript instance does not exist");
            }
            return mInstance;
        }
    }

#endregion

#region  Initialitation, Update and Destroy

    /// <summary>
    /// Awake runs before any Start in the scene, so other scripts can use Instance from their own
    /// Start.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// mCardsInformation is only created in Start, so calls made before Start fail.
    /// </summary>
    public C_Card GetCard(int aCardToGet)
    {
        return mCardsInformation.GetCard(aCardToGet);
    }

    #region Gamedonia Callbacks

    private void OnCombatModule(bool success, object aResponseObject)
    {

    }

#endregion Gamedonia

    #region Hover Callers

    /// <summary>
    /// Only stores the flag. The Escape handling in Update is what clears it and resumes the
    /// animator.
    /// </summary>
    public void PauseCombat(bool aValue)
    {
        mCombatPaused = aValue;
    }

    #endregion Hover Callers

    #region Graphic Callers

    /// <summary>
    /// The sprite-collection getters below all forward to mGraphicCollectionManager and add no
    /// logic.
    /// </summary>
    public tk2dSpriteCollectionData GetCaptainSpriteCollection()
    {
        return mGraphicCollectionManager.GetCaptainSpriteCollection();
    }

    public tk2dSpriteCollectionData GetCampaignCollection()
    {
        return mGraphicCollectionManager.GetCampaignCollection();
    }

    public tk2dSpriteCollectionData GetShopCollection()
    {
        return mGraphicCollectionManager.GetShopCollection();
    }

    public tk2dSpriteCollectionData GetCardsCollectionMirya()
    {
        return mGraphicCollectionManager.GetCardsCollectionMirya();
    }

    public tk2dSpriteCollectionData GetCardsCollectionAlenia()
    {
        return mGraphicCollectionManager.GetCardsCollectionAlenia();
    }

    public tk2dSpriteCollectionData GetCardsCollectionKaar()
    {
        return mGraphicCollectionManager.GetCardsCollectionKaar();
    }

    public tk2dSpriteCollectionData GetCardCollectionFromName(string aName)
    {
        return mGraphicCollectionManager.GetCollectionFromName(aName);
    }

    public string GetCardNameFromId(int aCardId)
    {
        return mGraphicCollectionManager.GetCardNameFromId(aCardId);
    }

    public void AssignSprite(int aCardId, tk2dSprite aSpriteToAssign)
    {
        mGraphicCollectionManager.AssignSprite(aCardId, aSpriteToAssign);
    }

    /// <summary>
    /// Passes all values through to the popup. When aActivateNow is false, the popup waits until
    /// the next Lobby frame of Update shows it. Every reward path in this class passes false.
    /// </summary>
    public void SetPopupWindow(string aTextToPut, ERewardType aReward1Type, int aReward1Quantity, ERewardType aReward2Type, int aReward2Quantity, ERewardType aReward3Type, int aReward3Quantity, bool aOnlyOkButton, bool aActivateNow, string spriteName1_OnlyForCards, string spriteName2_OnlyForCards, string spriteName3_OnlyForCards)
    {
        mPopupWindow.SetWindowStats(aTextToPut, aReward1Type, aReward1Quantity, aReward2Type, aReward2Quantity, aReward3Type, aReward3Quantity, aOnlyOkButton, aActivateNow, spriteName1_OnlyForCards, spriteName2_OnlyForCards, spriteName3_OnlyForCards);

        if (aActivateNow == false)
        {
            mHasPendingPopupWindow = true;
        }
    }

	/// <summary>
	/// Same deferral as SetPopupWindow, with its own pending flag, so both popups can be queued
	/// together.
	/// </summary>
	public void SetPopupWindowLevelUp(string aTextToPut, ERewardType aReward1Type, int aReward1Quantity, ERewardType aReward2Type, int aReward2Quantity, ERewardType aReward3Type, int aReward3Quantity, bool aOnlyOkButton, bool aActivateNow, string spriteName1_OnlyForCards, string spriteName2_OnlyForCards, string spriteName3_OnlyForCards)
	{
		mPopupWindowLevelUp.SetWindowStats(aTextToPut, aReward1Type, aReward1Quantity, aReward2Type, aReward2Quantity, aReward3Type, aReward3Quantity, aOnlyOkButton, aActivateNow, spriteName1_OnlyForCards, spriteName2_OnlyForCards, spriteName3_OnlyForCards);
		
		if (aActivateNow == false)
		{
			mHasPendingPopupWindowLevelUp = true;
		}
	}

	public void ShowCreditsPopup()
	{
		mPopupWindowCredits.WindowActivated(true);
	}

	public void HideCreditsPopup()
	{
		mPopupWindowCredits.WindowActivated(false);
	}

    /// <summary>
    /// The popup is initialized again on every open before its stats are set, so it always refers
    /// back to this controller.
    /// </summary>
    public void ShowShopPopupWindow(EBoosterType aBoosterToBuy, int aGoldCost, int aEssenceCost)
    {
		mPopupWindowShop.Initialize(this);
        mPopupWindowShop.SetWindowStats(string.Empty, false, true, aBoosterToBuy, aGoldCost, aEssenceCost);
    }

    public void ShopPopupBuy(EBoosterType aBoosterToBuy, int aQty, ERewardType aRewardType)
    {
        mShopController.BuyBoosters(aBoosterToBuy, aQty, aRewardType);
    }

    public void ShowBuyEssencePopupWindow()
    {
        mPopupWindowBuyEssences.SetWindowStats(string.Empty, false, true);
    }

    /// <summary>
    /// Maps each chest to a store product: golden to tier5, silver to tier4, bronze to tier3, oak
    /// to tier2, little iron to tier1. Any other value buys nothing. The result arrives later in
    /// OnProductPurchased.
    /// </summary>
    public void BuyEssences(EBuyType aBuyType)
    {
		Debug.Log("buying : " + aBuyType.ToString());
        switch(aBuyType)
        {
			case EBuyType.GoldenChest:
				Debug.Log("buying : golden");
				GamedoniaStore.BuyProduct("essences_tier5");
				break;

			case EBuyType.SilverChest:
				GamedoniaStore.BuyProduct("essences_tier4");
				break;

			case EBuyType.BronzeChest:
				GamedoniaStore.BuyProduct("essences_tier3");
				break;

			case EBuyType.OakChest:
				GamedoniaStore.BuyProduct("essences_tier2");
				break;

			case EBuyType.LittleIronChest:
				GamedoniaStore.BuyProduct("essences_tier1");
				break;

        }
    }

    // Use this for initialization
    void Start ()
    {
        // Base folder for the Database and Resources folders. It is built from the data path,
        // which differs by platform.
        string lPath = Application.dataPath;

        // The macOS player moves up two folders from the data path and the Windows player one.
        // Other platforms, the editor included, use the data path unchanged.
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            
            lPath += "/../../";
        }
        else if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            lPath += "/../";
        }

        string lDatabasePath = lPath + "/Database/Users/";
        string lResourcesPath = lPath + "/Resources/";

        // The database object lives only in this local and reaches the controllers through the
        // Initialize calls below.
        C_Database lDatabase = new C_Database();
        lDatabase.InitializeDatabase(lDatabasePath);
        
        // The data components are added to this object and loaded first, because every
        // controller's Initialize below receives them.
        mCardsInformation = this.gameObject.AddComponent<C_CardsInformation>();
        mCardsInformation.Initialize(lResourcesPath);

        mQuestInformation = this.gameObject.AddComponent<C_QuestInformation>();
        mQuestInformation.Initialize(lResourcesPath);

        mTutorialInformation = this.gameObject.AddComponent<C_TutorialInformation>();
        mTutorialInformation.Initialize(lResourcesPath);

        mLastPlayingMode = EGameState.None;

        // orthographicSize is half the view's height, so the width derived from it is also a
        // half-width.
        mCameraHeight = mMainCamera.GetComponent<Camera>().orthographicSize;
        mCameraWidth = mCameraHeight * mMainCamera.GetComponent<Camera>().aspect;

        // Each screen controller gets this instance, the three data sets and the database. They
        // must be initialized before StartGameState runs any of their StartState methods.
        mGameBoardController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mBattlegroundController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mDeckCreationController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mLobbyController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mCampaignController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mShopController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mOpenBoostersController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mDeckChoosing.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mLoginController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mTutorialManager.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mMenuBattlegroundController.Initialize(this,mCardsInformation, mTutorialInformation, mQuestInformation, lDatabase);
        mCardManager.Initialize(this,mOpenBoostersController,mBattlegroundController,mDeckCreationController);   
        mCardSelectorManager.Initialize(this,mCardsInformation,mShopController, mDeckCreationController);   
        mAudioManager.InitializeManager(this);
        mKongregate.Connect(this);

        mAbilitiesShowBox.Initialize(this,mCardsInformation);

        // The bar starts with blank text and zero values. GotUserInformation initializes it again
        // with real player data.
        mBarManager.InitializeBar(this,string.Empty,string.Empty,string.Empty,string.Empty,0,0,0,0,0);

        mUserInfo = new S_UserInformation();

        mBarManager.ShowBar(false);

        // The state is set before StartGameState so that no EndGameState runs for a previous state
        // and mLastPlayingMode becomes Login.
        mActualGameState = EGameState.Login;

        StartGameState(EGameState.Login);

        // The state can only be Lobby here if something called during StartGameState(Login) has
        // already changed it.
        if(mActualGameState == EGameState.Lobby)
        {
            GetPlayerData();
        }

        // Every popup is wired to this controller and hidden before the first Update, so no popup
        // shows on the login screen.
        mPopupWindow.Initialize(this);
		mPopupWindow.WindowActivated(false);

		mPopupWindowLevelUp.Initialize(this);
		mPopupWindowLevelUp.WindowActivated(false);

		mPopupWindowLoginEveryday.Initialize(this);
		mPopupWindowLoginEveryday.WindowActivated(false);

        mPopupWindowShop.Initialize(this);
        mPopupWindowShop.WindowActivated(false);

        mPopupWindowBuyEssences.Initialize(this);
        mPopupWindowBuyEssences.WindowActivated(false);

        // For quick-clicking
        mAllColliders = new List<tk2dUIItem>();
        // FindObjectsOfTypeAll also returns inactive objects, so buttons on hidden screens are
        // collected too.
        object[] lColliders = FindObjectsOfTypeAll(typeof(tk2dUIItem));
        foreach (object o in lColliders)
        {
            mAllColliders.Add(o as tk2dUIItem);
        }

        // Each card graphic in the scene, active or not, is given a reference back to this
        // controller.
        object[] lGraphicsColliders = FindObjectsOfTypeAll(typeof(C_CardGraphic));
        foreach (C_CardGraphic gc in lGraphicsColliders)
        {
            gc.InitializeGraphic(this);
        }

        // Starts with every collected button collider enabled. AllCollidersTo(false) can later
        // block input, and EndTutorial switches everything back on.
        AllCollidersTo(true);

        HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID",HeyzapAds.FLAG_NO_OPTIONS);
        // Fetches an ad in advance so that EndGameState has one ready after a battle.
        HZVideoAd.fetch("default");
    }

    /// <summary>
    /// Sets up the lobby news, then the warnings, then the battleground ladder, in that order.
    /// </summary>
    public void NewsSettedUp()
    { 
        mLobbyController.SetUpNews(); 

        WarningsSettedUp();
        PlayerLadderSettedUp();
    }

    public void WarningsSettedUp()
    { 
        mLobbyController.SetUpWarnings();
    }

    public void PlayerLadderSettedUp()
    { 
        mMenuBattlegroundController.SetUpLadderPlayers(); 
    }

    /// <summary>
    /// Places the box at the cursor's world position, offset by 7.5 right and 1.5 up, keeping its
    /// own z. Setting mIsHovering makes Update repeat this so the box follows the mouse.
    /// </summary>
    public void ActivateAbilitiesBox(int aIdCard, ECardType aCardType)
    {
        mIsHovering = true; 

        Vector3 lTempPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        mAbilitiesShowBox.transform.position = new Vector3(lTempPos.x + 7.5f , lTempPos.y + 1.5f, mAbilitiesShowBox.transform.position.z);

        mAbilitiesShowBox.Activate(aIdCard,aCardType);
    }
    /// <summary>
    /// Clearing the flag stops Update from moving the box before it is hidden.
    /// </summary>
    public void DeactivateAbilitiesBox()
    {
        mIsHovering = false;
        mAbilitiesShowBox.Deactivate();
    }

    /// <summary>
    /// Expects a Collider on the object of every collected tk2dUIItem.
    /// </summary>
    public void AllCollidersTo(bool aValue)
    {
        for(int i = 0; i < mAllColliders.Count; i++)
        {
            mAllColliders[i].gameObject.GetComponent<Collider>().enabled = aValue;
        }
    }

    /// <summary>
    /// Returns the first collected button object whose name matches exactly, or null when none
    /// does.
    /// </summary>
    public GameObject GetColliderObject(string aObjectName)
    {
        for(int i = 0; i < mAllColliders.Count; i++)
        {
            if(mAllColliders[i].gameObject.name == aObjectName)
            {
                return mAllColliders[i].gameObject;
            }
        }

        return null;
    }

	// Update is called once per frame
	void Update ()
    {
        // The tutorial updates before the state machine, so it sees the state as it was before
        // this frame's transition.
        if (mTutorialRunning)
        {
            mTutorialManager.UpdateTutorial();
        }

        // Repeats the offset used in ActivateAbilitiesBox.
        if(mIsHovering)
        {
            Vector3 lTempPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            mAbilitiesShowBox.transform.position = new Vector3(lTempPos.x + 7.5f , lTempPos.y + 1.5f, mAbilitiesShowBox.transform.position.z);
        }

        // Starts as the current state, so states without a case here, Fading included, keep their
        // state until something calls ChangeActualGameState.
        EGameState lActualGameState = mActualGameState;

        switch(mActualGameState)
        {
            case EGameState.Login:
                {
                    lActualGameState = UpdateLoginStatus();
                    break;
                }

            case EGameState.Battlegrounds:
                {
                    lActualGameState = UpdateBattlegrounds();
                    break;
                }

            case EGameState.Lobby:
                {
                    // Queued popups are shown only on a Lobby frame, so rewards earned elsewhere
                    // wait until the player is back in the lobby.
                    if(mHasPendingPopupWindow)
                    {
                        mPopupWindow.WindowActivated(true);
                        mHasPendingPopupWindow = false;
                    }
				
					if(mHasPendingPopupWindowLevelUp)
					{
						mPopupWindowLevelUp.WindowActivated(true);
						mHasPendingPopupWindowLevelUp = false;
					}

                    lActualGameState = UpdateLobby();

                    break;
                }
            case EGameState.BuildingDeck:
                {
                    lActualGameState = UpdateDeckController();
                    break;
                }
            // UpdateGameBoardController returns the current state, so Combat never changes state
            // through this loop.
            case EGameState.Combat:
                {
                    lActualGameState = UpdateGameBoardController();
                    
                    break;
                }

            case EGameState.Shop:
                {
                    lActualGameState = UpdateShop();
                    break;
                }

            case EGameState.Campaign:
                {
                    lActualGameState = UpdateCampaign();
                    break;
                }

            case EGameState.OpeningBoosters:
                {
                    lActualGameState = UpdateOpeningBoosters();
                    break;
                }

            case EGameState.DeckChoosing:
                {
                    lActualGameState = UpdateDeckChoosing();
                    break;
                }

            case EGameState.BattlegroundMenu:
                {
                    lActualGameState = UpdateBattlegroundsMenu();
                    break;
                }
        }

        // A different result ends the old screen and starts the new one within the same frame.
        if(lActualGameState != mActualGameState)
        {
            ChangeActualGameState(lActualGameState);
        }
        else
        {
            // Escape is handled only on frames with no transition, and never on Login. It tries
            // three things in order: resume a paused combat, close the rewards popup, or return to
            // the Lobby and end a running tutorial.
            if(Input.GetKeyDown(KeyCode.Escape) && mActualGameState != EGameState.Login)
            {
                if(mCombatPaused)
                {
                    mCombatPaused = false;
                    mBattlegroundController.mGameAnimator.Unpause();
                }
                else if(WindowActivated())
                {
                    mPopupWindow.WindowActivated(false);
                }
                else
                {
                    // In the Lobby this ends the lobby and starts it again.
                    ChangeActualGameState(EGameState.Lobby);

                    if (mTutorialRunning)
                    {
                        mTutorialManager.EndTutorial();
                    }
                }
            }
        }
        
        // Runs every frame, even on transition frames, so energy regeneration keeps going during
        // every state.
        UpdateBar();
    }

    /// <summary>
    /// Turns every collected button collider back on and marks the tutorial done, so entering the
    /// lobby later does not start it again.
    /// </summary>
    public void EndTutorial()
    {
        AllCollidersTo(true);
        mTutorialRunning = false;
        mHasDoneTutorial = true;
    }

    /// <summary>
    /// Reflects only the rewards popup, not the level-up, shop or other popups.
    /// </summary>
    public bool WindowActivated()
    {
        return mPopupWindow.mWindowActivated;
    }

    public bool IsTutorialRunning()
    {
        return mTutorialRunning;
    }

#endregion  Initialization, Update and Destroy

#region State Loop Related

    /// <summary>
    /// The update methods below forward to the matching controller, which returns the state it
    /// wants next.
    /// </summary>
    public EGameState UpdateDeckChoosing()
    {
        return mDeckChoosing.UpdateDeckChoosing();
    }

    public EGameState UpdateLoginStatus()
    {
        return mLoginController.UpdateLoginController();
    }

    public EGameState UpdateBattlegrounds()
    {
        
        return mBattlegroundController.UpdateBattlegroundController();
    }

    public EGameState UpdateLobby()
    {
        return mLobbyController.UpdateLobbyController();
    }

    public EGameState UpdateDeckController()
    {
        return mDeckCreationController.UpdateDeckCreationController();
    }

    /// <summary>
    /// Returns the current state unchanged, so Combat stays in Combat until another call changes
    /// the state.
    /// </summary>
    public EGameState UpdateGameBoardController()
    {
        return mActualGameState;
    }

    public EGameState UpdateShop()
    {
        return mShopController.UpdateShopController();
    }

    public EGameState UpdateCampaign()
    {
        return mCampaignController.UpdateCampaignController();
    }

    public EGameState UpdateOpeningBoosters()
    {
        return mOpenBoostersController.UpdateOpeningBoosters();
    }

    public EGameState UpdateBattlegroundsMenu()
    {
        return mMenuBattlegroundController.UpdateBattlegroundMenuController();
    }

    /// <summary>
    /// Goes through the normal end-then-start transition, so the current screen's EndState runs
    /// first.
    /// </summary>
    public void ReturnToMainMenu()
    {
        ChangeActualGameState(EGameState.Lobby);
    }

#endregion State Loop Related

#region  StateMachines Related

    /// <summary>
    /// Always ends the current state and then starts the new one, even when both are the same. That
    /// restarts the screen's StartState.
    /// </summary>
    public void ChangeActualGameState(EGameState aNewGameState)
    {
        EndGameState();

        StartGameState(aNewGameState);
    }

    /// <summary>
    /// Lets the outgoing controller clean up. Leaving Login also shows the upper bar.
    /// </summary>
    void EndGameState()
    {
        switch(mActualGameState)
        {
            case EGameState.Login:
                {
                    mLoginController.EndState();
                    ShowBar(true);
                    break;
                }
            case EGameState.Battlegrounds:
                {
                    mBattlegroundController.EndState();

                    //Ads!
                    if(mTutorialRunning == false)
                    {
                        if(mBattlesWithoutAd >= mBattlesNeededToAds)
                        {
                            mBattlesWithoutAd = 0;
                            HZVideoAd.show("default");
                            HZVideoAd.fetch("default");
                        }
                        else
                        {
                            mBattlesWithoutAd += 1;
                        }
                    }

                    
                    // Returns time to normal speed, whatever scale the battle left, before the
                    // next screen starts.
                    Time.timeScale = 1;
                    break;
                }

            case EGameState.Lobby:
                {                
                    mLobbyController.EndState();
                    break;
                }
            case EGameState.BuildingDeck:
                {                
                    mDeckCreationController.EndState();
                    break;
                }
            case EGameState.Combat:
                {                
                    break;
                }
            case EGameState.Shop:
                {
                    mShopController.EndState();
                    break;
                }

            case EGameState.Campaign:
                {
                    mCampaignController.EndState();
                    break;
                }

            case EGameState.OpeningBoosters:
                {
                    mOpenBoostersController.EndState();
                    break;
                }

            case EGameState.DeckChoosing:
                {
                    mDeckChoosing.EndState();
                    break;
                }

            case EGameState.BattlegroundMenu:
                {
                    mMenuBattlegroundController.EndState();
                    break;
                }
        }
    }

    /// <summary>
    /// Records the outgoing state, switches to the new one, picks the music and calls the new
    /// controller's StartState. A song is started only when it is not already playing, so moving
    /// between menu screens does not restart the ambient track.
    /// </summary>
    void StartGameState(EGameState aNewGameState)
    {
        mLastPlayingMode = mActualGameState;

        mActualGameState = aNewGameState;

		switch(mActualGameState)
		{
			case EGameState.Battlegrounds:
                {
                    // Combat music plays only if it is not already playing.
                    if (!mAudioManager.IsPlayingSong(ESong.Combat))
                    {
                        mAudioManager.PlaySong(ESong.Combat);
                    }

				    mBattlegroundController.StartState();
				    break;
			    }
			case EGameState.BuildingDeck:
			    {
				    mDeckCreationController.StartState();
				
				    break;
			    }
			case EGameState.Lobby:
			    {
                    // The upper bar is shown on every Lobby entry, whatever screen came before.
                    ShowBar(true);
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
                
                    // The tutorial starts on the first Lobby entry while the profile says it is
                    // unfinished, and only if it is not already running. It starts before the
                    // lobby's own StartState.
                    if(mHasDoneTutorial == false && mTutorialRunning == false)
                    {
                        mTutorialManager.StartTutorial();
                        mTutorialRunning = true;
                    }

				    mLobbyController.StartState();
				
				    break;
			    }
			// Fading has no matching update or end case. The fader only starts, and the state
			// stays until another call changes it.
			case EGameState.Fading:
			    {
				    mScreenFader.StartFading();
				
				    break;
			    }
            case EGameState.Shop:
			    {
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }

				    mShopController.StartState();
				
				    break;
			    }
            case EGameState.Login:
			    {
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
				    mLoginController.StartState();
				
				    break;
			    }
            case EGameState.Campaign:
			    {
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
				    mCampaignController.StartState();
				
				    break;
			    }

            case EGameState.OpeningBoosters:
                {
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
				    mOpenBoostersController.StartState();
                    break;
                }

            // Deck choosing starts no song and keeps whatever music is playing.
            case EGameState.DeckChoosing:
                {
                    mDeckChoosing.StartState();
                    break;
                }

            case EGameState.BattlegroundMenu:
                {
                    if (!mAudioManager.IsPlayingSong(ESong.Ambiental))
                    {
                        mAudioManager.PlaySong(ESong.Ambiental);
                    }
                    mMenuBattlegroundController.StartState();
                    break;
                }
		}
    }

    public EGameState GetCurrentGameState()
    {
        return mActualGameState;
    }

#endregion State Machines Related

#region Boosters Related

    /// <summary>
    /// Adds to the slot chosen by index 0 to 5. Other indices change nothing. A negative increment
    /// lowers the count.
    /// </summary>
    public void AddBooster(int aBoosterId, int aIncremental)
    {
        switch(aBoosterId)
        {
            case 0:
                mLocalBooster0 += aIncremental;
                break;

            case 1:
                mLocalBooster1 += aIncremental;
                break;

            case 2:
                mLocalBooster2 += aIncremental;
                break;
            case 3:
                mLocalBooster3 += aIncremental;
                break;
            case 4:
                mLocalBooster4 += aIncremental;
                break;
            case 5:
                mLocalBooster5 += aIncremental;
                break;
        }
    }

    /// <summary>
    /// Maps a reward type to a slot: Novice 0, Advanced 1, Expert 2, Alenia 3, Mirya 4, Kaar 5. Any
    /// other reward type changes nothing.
    /// </summary>
    public void AddBooster(ERewardType aBoosterId, int aIncremental)
    {
        switch(aBoosterId)
        {
            case ERewardType.BoosterAdvanced:
                mLocalBooster1 += aIncremental;
                break;

            case ERewardType.BoosterAlenia:
                mLocalBooster3 += aIncremental;
                break;

            case ERewardType.BoosterExpert:
                mLocalBooster2 += aIncremental;
                break;

            case ERewardType.BoosterKaar:
                mLocalBooster5 += aIncremental;
                break;

            case ERewardType.BoosterMirya:
                mLocalBooster4 += aIncremental;
                break;

            case ERewardType.BoosterNovice:
                mLocalBooster0 += aIncremental;
                break;
        }
    }

    /// <summary>
    /// An index outside 0 to 5 returns the Novice count in slot 0.
    /// </summary>
    public int GetOwnedBoosters(int aBoosterId)
    {
        switch(aBoosterId)
        {
            case 0:
                return mLocalBooster0;

            case 1:
                return mLocalBooster1;

            case 2:
                return mLocalBooster2;
            case 3:
                return mLocalBooster3;
            case 4:
                return mLocalBooster4;
            case 5:
                return mLocalBooster5;
        }

        return mLocalBooster0;
    }

    /// <summary>
    /// Replaces a slot's count. GotUserInformation calls it with the values from the profile.
    /// Indices outside 0 to 5 are ignored.
    /// </summary>
    public void SetOwnedBoosters(int aBoosterId, int aQuantity)
    {
        switch(aBoosterId)
        {
            case 0:
                mLocalBooster0 = aQuantity;
                break;

            case 1:
                mLocalBooster1 = aQuantity;
                break;

            case 2:
                mLocalBooster2 = aQuantity;
                break;
            case 3:
                mLocalBooster3 =  aQuantity;
                break;
            case 4:
                mLocalBooster4 = aQuantity;
                break;
            case 5:
                mLocalBooster5 = aQuantity;
                break;
        }
    }

#endregion Boosters Related

    /// <summary>
    /// Needs the profile to be loaded, because GetPlayerDecks reads it. It then registers in-app
    /// services for the product list and for purchases, which call back into OnProductsRequested
    /// and OnProductPurchased.
    /// </summary>
    public void GetPlayerData()
    {
        GetPlayerDecks();
        GetPlayerCollection();

		Debug.Log("setup all gamedonia");

		GDInAppService lInAppPurchasesService = new GDInAppService();
		lInAppPurchasesService.RegisterEvent += OnProductsRequested;
		GamedoniaStoreInAppPurchases.AddRequestService(lInAppPurchasesService);
		
		// The same five product ids that BuyEssences sells and that OnProductPurchased turns into
		// essences.
		string[] lProductList = new string[]{"essences_tier1","essences_tier2","essences_tier3","essences_tier4","essences_tier5"};
		
		GamedoniaStore.RequestProducts(lProductList, lProductList.Length);

		GDInAppService lBuyService = new GDInAppService();
		lBuyService.RegisterEvent += new InAppEventHandler(OnProductPurchased);
		GamedoniaStoreInAppPurchases.AddPurchaseService(lBuyService);

    }

    /// <summary>
    /// Saves one deck under keys built from the selected index plus one. With mDeckSelected 2, it
    /// sends DeckNumber3 = 2 and DeckData3 = the deck string. On success, OnDecksUpdated fetches
    /// the profile again and rebuilds the deck slots.
    /// </summary>
    public void SaveDeck(string aDeckToSave)
    {
        Dictionary<string, object> lInputParameters = new Dictionary<string, object>();
        lInputParameters.Add("DeckNumber" + (mDeckSelected + 1).ToString(), mDeckSelected);
        lInputParameters.Add("DeckData" + (mDeckSelected + 1).ToString(), aDeckToSave);

        GamedoniaScripts.Run("savedeck", lInputParameters, OnDecksUpdated);
    }

    /// <summary>
    /// Sends the deck list with one deck removed. Slots before the removed one keep their own data.
    /// Each later slot gets the next deck's data, so the decks after it move down one place:
    /// deleting index 2 sends deck4's data as DeckData3, and so on up to DeckData9, which gets
    /// deck10. The profile must be loaded.
    /// </summary>
    public void DeleteDeck(int aDeckToDelete)
    {
        Dictionary<string, object> lInputParameters = new Dictionary<string, object>();

		Debug.Log("deck: " + aDeckToDelete);

		for(int i = 0; i < aDeckToDelete; i++)
		{
			lInputParameters.Add("DeckNumber" + (i + 1).ToString(), i);
			lInputParameters.Add("DeckData" + (i + 1).ToString(), ((Dictionary<string, object>)mUserProfileFromGamedonia.profile)["deck" + (i + 1).ToString()].ToString());
			Debug.Log("added deck number: " + (i + 1).ToString());
		}
       
        for(int i = aDeckToDelete + 1; i <= mDeckCount - 1 ; i++)
        {
			Debug.Log("i: " + i);
            lInputParameters.Add("DeckNumber" + i.ToString(), i);
            lInputParameters.Add("DeckData" + i.ToString(), ((Dictionary<string, object>)mUserProfileFromGamedonia.profile)["deck" + (i + 1).ToString()].ToString());
        }

		GamedoniaScripts.Run("updatedecks", lInputParameters, OnDecksDeleted);
    }

    /// <summary>
    /// On success, fetches the profile again. GotMe then refreshes the deck slots. A failure leaves
    /// the local deck list as it was.
    /// </summary>
    public void OnDecksUpdated(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            GamedoniaUsers.GetMe(GotMe);
        }
    }

    /// <summary>
    /// Refreshes only on success, but the deck choosing cards are switched off in either case.
    /// </summary>
    public void OnDecksDeleted(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            GamedoniaUsers.GetMe(GotMe);
        }

        mDeckChoosing.AllCardsTo(false);
    }

	/// <summary>
	/// Stores the refreshed profile and rebuilds the deck slots from it.
	/// </summary>
	private void GotMe(bool success, GDUserProfile aUser)
	{
        mUserProfileFromGamedonia = aUser;
        GetPlayerDecks();
    }

    /// <summary>
    /// Outside testing mode, fills slots in order from deck1 onward until the first empty deck
    /// string. That slot's index goes to SetLastDeck, and every later slot is cleared even if the
    /// profile holds data there. For example, deck1 and deck2 filled and deck3 empty gives slots 0
    /// and 1, SetLastDeck(2), and empty slots 3 to 9.
    /// </summary>
    public void GetPlayerDecks()
    {
        if(mLoginController.GetIsTesting() == false)
        {
            bool lLastDeckSetted = false;
            for(int i = 0; i < mDeckCount; i++)
            {
                if(lLastDeckSetted == false)
                {
                    if (((Dictionary<string, object>)mUserProfileFromGamedonia.profile)["deck" + (i + 1).ToString()].ToString() != string.Empty)
                    {
                        mDeckChoosing.SetPlayerDeck(i, ((Dictionary<string, object>)mUserProfileFromGamedonia.profile)["deck" + (i + 1).ToString()].ToString());
                    }
                    else
                    {
                        lLastDeckSetted = true;
                        mDeckChoosing.SetLastDeck(i);
                    }
                }
                else
                {
                    mDeckChoosing.SetPlayerDeck(i, string.Empty);
                }
            }

            mDeckChoosing.AllDecksTo(true);
        }

        // In testing mode, the profile is not read, and slot 0 gets a fixed deck string.
        if(mLoginController.GetIsTesting())
        {
            mDeckChoosing.SetPlayerDeck(0, "3*3*3*");
        }
    }

    public void GetPlayerCollection()
    {
        
    }

    public void ActivateSelector(ESelectorPossibilities aSelectorPosibilities)
    {
        mCardSelectorManager.ActivateSelector(aSelectorPosibilities);
    }

    public void DeactivateSelector()
    {
        mCardSelectorManager.DeactivateSelector();
    }
    

#region ArraysControl
    private void ShopActions()
    {
        
    }

    private void PausedActions()
    {
        
    }

    private void MenuActions()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void FadeActions()
    {

    }

    public EGameState GetGameStateToGo()
    {
        return mGameStateToGo;
    }

    public void SetGameStateToGo(EGameState aGameStateToGo)
    {
        mGameStateToGo = aGameStateToGo;
    }

    public EGameState GetGameStateToGoBack()
    {
        return mGameStateToGoBack;
    }

    public void SetGameStateToGoBack(EGameState aGameStateToGoBack)
    {
       mGameStateToGoBack = aGameStateToGoBack;
    }


#endregion ArraysControl

#region DataTransference

    /// <summary>
    /// Only stores the index. SaveDeck and GetPlayerCurrentSelectedDeck read it later.
    /// </summary>
    public void SelectDeck(int aDeckSelected)
    {
        mDeckSelected = aDeckSelected;
    }

    public string GetPlayerCurrentSelectedDeck()
    {
        return mDeckChoosing.GetPlayerDeck(mDeckSelected);
    }

    public string GetCurrentQuestFactionID()
    {
        return mCampaignController.GetCurrentQuestFactionID();
    }

    public string GetCurrentQuestFaction()
    {
        return mCampaignController.GetCurrentQuestFaction();
    }

    public int GetCurrentQuestNumber()
    {
        return mCampaignController.GetCurrentQuestNumber();
    }

    public string GetCurrentQuestOpponentName()
    {
        return mCampaignController.GetCurrentQuestOpponentName();
    }

    /// <summary>
    /// Both strings come from a server response. The faction must match an ECardFaction name and
    /// the number must be an integer, or the parse throws.
    /// </summary>
    public void SetCampaignQuestToDo(string aFaction, string aNumber)
    {
        mCampaignController.SetQuestFactionNumber((ECardFaction)Enum.Parse(typeof(ECardFaction), aFaction),int.Parse(aNumber));
    }

    public void AddNew(string aTitle, string aText)
    {
        mLobbyController.AddNew(aTitle,aText);
    }

#endregion

#region GetInformation

    /// <summary>
    /// Every button press is reported to the tutorial manager by object name.
    /// </summary>
    public void ButtonClicked(tk2dUIItem aButtonClicked)
    {
        mTutorialManager.ButtonPressed(aButtonClicked.name);
    }

    public void ShowBar(bool aValue)
    {
        mBarManager.ShowBar(aValue);
    }

    /// <summary>
    /// The argument is not used; this always hides the bar.
    /// </summary>
    public void HideBar(string aValue)
    {
        mBarManager.ShowBar(false);

    }

    /// <summary>
    /// Copies the profile into local state: currency, name, level, XP, the six booster counts, MMR,
    /// quest progress, tutorial and daily PvP flags, wins today and inbox warnings. It then asks
    /// the server for energy and the daily login bonus, and finally fills the bar. Each listed
    /// field must be present and parse as the expected type, or the indexer or parse throws.
    /// </summary>
    public void GotUserInformation(GDUserProfile aUser)
    {
        mUserProfileFromGamedonia = aUser;
        SetGolds(int.Parse(((Dictionary<string, object>)aUser.profile)["gold"].ToString()));
        SetEssences(int.Parse(((Dictionary<string, object>)aUser.profile)["essences"].ToString()));
        SetName(((Dictionary<string, object>)aUser.profile)["nickname"].ToString());
        SetLevel(int.Parse(((Dictionary<string, object>)aUser.profile)["playerLevel"].ToString()));
        mUserInfo.sLevelPoints = (int.Parse(((Dictionary<string, object>)aUser.profile)["xp"].ToString()));
        SetOwnedBoosters(0, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersNovice"].ToString()));
        SetOwnedBoosters(1, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersAdvanced"].ToString()));
        SetOwnedBoosters(2, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersExpert"].ToString()));
        SetOwnedBoosters(3, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersAlenia"].ToString()));
        SetOwnedBoosters(4, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersMirya"].ToString()));
        SetOwnedBoosters(5, int.Parse(((Dictionary<string, object>)aUser.profile)["boostersKaar"].ToString()));

        SetMMR(int.Parse(((Dictionary<string, object>)aUser.profile)["mmr"].ToString()));

        mCardSelectorManager.GetPlayerCollection();

        // Quest progress is applied only when the stored value is present and not null. The
        // campaign gets the stored number plus one, so a stored 3 sets quest 4.
        if(((Dictionary<string, object>)aUser.profile)["questProgressionAlenia"] != null)
        {
            mCampaignController.SetQuestFactionNumber(ECardFaction.Alenia, int.Parse(((Dictionary<string, object>)aUser.profile)["questProgressionAlenia"].ToString()) + 1);
        }
        if(((Dictionary<string, object>)aUser.profile)["questProgressionMirya"] != null)
        {
            mCampaignController.SetQuestFactionNumber(ECardFaction.Mirya, int.Parse(((Dictionary<string, object>)aUser.profile)["questProgressionMirya"].ToString()) + 1);
        }
        if (((Dictionary<string, object>)aUser.profile)["questProgressionKaar"] != null)
        {
            mCampaignController.SetQuestFactionNumber(ECardFaction.Kaar, int.Parse(((Dictionary<string, object>)aUser.profile)["questProgressionKaar"].ToString()) + 1);
        }

        // Read before any Lobby start, so StartGameState knows whether to launch the tutorial.
        mHasDoneTutorial = bool.Parse(((Dictionary<string, object>)aUser.profile)["hasEndedTutorial"].ToString());
        SetTodayClaimedPvpReward(bool.Parse(((Dictionary<string, object>)aUser.profile)["todayClaimedReward"].ToString()));
        mMenuBattlegroundController.SetTodayVictories(int.Parse(((Dictionary<string, object>)aUser.profile)["todayWins"].ToString()));
        DoGiftBoxThings(aUser);

        Dictionary<string, object> lInputParameters = new Dictionary<string, object>();

        // Both scripts get the same empty parameter dictionary. Their results arrive in
        // OnGetEnergy and OnLoginEveryday.
        GamedoniaScripts.Run("getenergy", lInputParameters, OnGetEnergy);

        GamedoniaScripts.Run("logineveryday", lInputParameters, OnLoginEveryday);


        // The level text is "Level " plus the number, and the gold and essence counts are passed
        // as strings.
        mBarManager.InitializeBar(this,mUserInfo.sGolds.ToString(),mUserInfo.sEssences.ToString(),mUserInfo.sName,"Level " + mUserInfo.sLevel.ToString(),0.5f,0.5f,5,10,300);
    }

    public void OnUserPointsChanged(int aPointsEarned)
    {
        
    }

    /// <summary>
    /// Only the local mirror changes. Nothing here refreshes the bar.
    /// </summary>
    public void SetMMR(int aMMRtoSet)
    {
        mUserInfo.sMMR = aMMRtoSet;
    }

    public int GetMMR()
    {
        return mUserInfo.sMMR;
    }

    /// <summary>
    /// Reads at most 10 inbox entries, with keys Inbox1 to InboxN, where N is the inbox count. Each
    /// optional field falls back to a default: an empty string, sprite "gift", or level 0. Every
    /// entry becomes a GeneralReward lobby warning that carries its inbox key. Warnings are set up
    /// once after the loop. A missing numbered key throws.
    /// </summary>
    public void DoGiftBoxThings(GDUserProfile aUser)
    {
        Dictionary<string, object> lInbox = ((Dictionary<string, object>)aUser.profile)["Inbox"] as Dictionary<string, object>;
        for(int i = 0;i < lInbox.Count && i < 10;i++)
        {
            Dictionary<string, object> lInboxItem = lInbox["Inbox" + (i + 1).ToString()] as Dictionary<string, object>;

            string lTempTitle = string.Empty;
            string lTempText = string.Empty;
            string lTempSprite = "gift";
            EWarningType lTempType = EWarningType.GeneralReward;

            int lTempPlayerLevel = 0;
            string lTempPlayerBehind = string.Empty;
            string lTempButtonText = string.Empty;
            string lTempExtraText = string.Empty;

            string lTempInboxName = "Inbox" + (i + 1).ToString();

            if (lInboxItem.ContainsKey("title"))
            {
                lTempTitle = lInboxItem["title"].ToString();
            }

            if (lInboxItem.ContainsKey("text"))
            {
                lTempText = lInboxItem["text"].ToString();
            }
            if (lInboxItem.ContainsKey("sprite"))
            {
                lTempSprite = lInboxItem["sprite"].ToString();
            }
            if (lInboxItem.ContainsKey("level"))
            {
                lTempPlayerLevel = int.Parse(lInboxItem["level"].ToString());
            }

            if (lInboxItem.ContainsKey("playerBehind"))
            {
                lTempPlayerBehind = lInboxItem["playerBehind"].ToString();
            }


            if (lInboxItem.ContainsKey("buttonText"))
            {
                lTempButtonText = lInboxItem["buttonText"].ToString();
            }

            if (lInboxItem.ContainsKey("extraText"))
            {
                lTempExtraText = lInboxItem["extraText"].ToString();
            }

            mLobbyController.AddWarning(lTempTitle, lTempText, lTempSprite, lTempType, lTempPlayerLevel, lTempPlayerBehind, lTempButtonText, lTempExtraText, lTempInboxName);
        }
        mLobbyController.SetUpWarnings();
    }

    /// <summary>
    /// Regenerates energy on the real-time clock. While below max, the time since the last frame is
    /// taken off a 60-second timer, and reaching zero adds 60 seconds and one energy, at most one
    /// per frame. For example, 0.5 left and a 0.7 s frame gives -0.2, then 59.8 and one more
    /// energy. At max, the timer stays at 60.
    /// </summary>
    public void UpdateBar()
    {
        if(mUserInfo.sEnergyAct < mUserInfo.sEnergyMax)
        {
            mUserInfo.sTimerToHaveEnergy -= (Time.realtimeSinceStartup - mUserInfo.sLastTimeEnergy);

            mUserInfo.sLastTimeEnergy = Time.realtimeSinceStartup;

            if (mUserInfo.sTimerToHaveEnergy <= 0)
            {
                mUserInfo.sTimerToHaveEnergy += 60;
                mUserInfo.sEnergyAct += 1;
            }
        }
        else
        {
            mUserInfo.sTimerToHaveEnergy = 60;
            mUserInfo.sLastTimeEnergy = Time.realtimeSinceStartup;
        }

        // The bar is updated only once a max is known. A max of 0 would make the fill ratio a
        // division by zero.
        if(mUserInfo.sEnergyMax != 0)
        {
            mBarManager.UpdateBarManager((float)mUserInfo.sEnergyAct / mUserInfo.sEnergyMax , GetLevelBarPercentage(), mUserInfo.sEnergyAct, mUserInfo.sEnergyMax, (int)mUserInfo.sTimerToHaveEnergy  );
        }
    }

    /// <summary>
    /// Sets current and max energy from the server and restarts the 60-second timer from now, so
    /// local regeneration counts from this response.
    /// </summary>
    public void OnGetEnergy(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            Dictionary<string, object> lReturn = aResponseObject as Dictionary<string, object>;
            mUserInfo.sTimerToHaveEnergy = 60;
            mUserInfo.sLastTimeEnergy = Time.realtimeSinceStartup;

            mUserInfo.sEnergyAct = int.Parse(lReturn["energyLeft"].ToString());
            mUserInfo.sEnergyMax = int.Parse(lReturn["energyMax"].ToString());

            if(mUserInfo.sEnergyMax != 0)
            {
                mBarManager.UpdateBarManager((float)mUserInfo.sEnergyAct / mUserInfo.sEnergyMax , GetLevelBarPercentage() , mUserInfo.sEnergyAct, mUserInfo.sEnergyMax, (int)mUserInfo.sTimerToHaveEnergy  );
            }

        }
    }

    /// <summary>
    /// Fill fraction of the level bar. XP is a running total, and the thresholds come from
    /// GetRequiredXpForLevel. At level 2, with thresholds of 200 and 350, 275 XP gives (275 - 200)
    /// / 150 = 0.5. Level 1 instead divides total XP by the next threshold, 200.
    /// </summary>
    public float GetLevelBarPercentage()
    {
        float lActXp = mUserInfo.sLevelPoints;
        float lRequiredXpLevelBefore = GetRequiredXpForLevel(mUserInfo.sLevel);
        float lRequiredXpLevelAfter = GetRequiredXpForLevel(mUserInfo.sLevel + 1);

        // A zero span between thresholds returns 0 instead of dividing. Level -1 gives that case,
        // because both of its thresholds are 50.
        if(lRequiredXpLevelAfter - lRequiredXpLevelBefore == 0)
        {
            return 0;
        }
        
        if(GetLevel() == 1)
        {
            return lActXp / lRequiredXpLevelAfter;
        }
        else
        {
            return (lActXp - lRequiredXpLevelBefore) / (lRequiredXpLevelAfter - lRequiredXpLevelBefore);
        }
    }

    /// <summary>
    /// Changes only the local count and the bar. The count is not clamped, so it can go below zero.
    /// </summary>
    public void SubstractEnergy(int aEnergyToSubstract)
    {
        mUserInfo.sEnergyAct -= aEnergyToSubstract;

        if(mUserInfo.sEnergyMax != 0)
        {
            mBarManager.UpdateBarManager((float)mUserInfo.sEnergyAct / mUserInfo.sEnergyMax , GetLevelBarPercentage(), mUserInfo.sEnergyAct, mUserInfo.sEnergyMax, (int)mUserInfo.sTimerToHaveEnergy  );
        }
    }

    public int GetEnergy()
    {
        return mUserInfo.sEnergyAct;
    }

    /// <summary>
    /// A days value of 0 means no bonus today. Otherwise the login popup is set up, that day's
    /// reward is granted, and the daily PvP claim and today's win count are reset.
    /// </summary>
    public void OnLoginEveryday(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            Dictionary<string, object> lReturn = aResponseObject as Dictionary<string, object>;
            int lRewardDaysLoggedIn = int.Parse(lReturn["days"].ToString());

            if(lRewardDaysLoggedIn != 0)
            {
                mPopupWindowLoginEveryday.SetWindowStats(string.Empty, true, true, lRewardDaysLoggedIn);
                GiveLoginRewards(lRewardDaysLoggedIn);
                SetTodayClaimedPvpReward(false);
                mMenuBattlegroundController.SetTodayVictories(0);
            }
        }
    }

    /// <summary>
    /// Reward for each day from 1 to 10: gold, XP, boosters or essences. Any other day count grants
    /// nothing, although the login popup is still set up.
    /// </summary>
    public void GiveLoginRewards(int aRewardDaysLoggedIn)
    {
        switch(aRewardDaysLoggedIn)
        {
            case 1:
                
                SetGolds(GetGolds() + 100);
                
                break;

            case 2:
               
                AddXp(100);
                
                break;

            case 3:

                AddBooster(ERewardType.BoosterNovice, 1);
               
                break;

            case 4:

                SetGolds(GetGolds() + 150);
                
                break;

            case 5:
               
                SetEssences(GetEssences() + 10);

                break;

            case 6:
               
                AddBooster(ERewardType.BoosterNovice, 2);

                break;

            case 7:

                AddXp(200);
                
                break;

            case 8:

                SetGolds(GetGolds() + 200);

                break;

            case 9:
               
                SetEssences(GetEssences() + 20);
                
                break;

            case 10:

                AddBooster(ERewardType.BoosterAdvanced, 1);

                break;
        }
    }

    /// <summary>
    /// Gold, essences and level refresh the bar text when set, and SetName does not.
    /// </summary>
    public void SetGolds(int aGoldsToSet)
    {
        mUserInfo.sGolds = aGoldsToSet;
        mBarManager.UpdateInformation();
    }

    public int GetGolds()
    {
        return mUserInfo.sGolds;
    }

    public void SetEssences(int aEssencesToSet)
    {
        mUserInfo.sEssences = aEssencesToSet;
        mBarManager.UpdateInformation();
    }

    public int GetEssences()
    {
        return mUserInfo.sEssences;
    }

    public string GetPlayerName()
    {
        return mUserInfo.sName;
    }

    public void SetName(string aName)
    {
        mUserInfo.sName = aName;
    }

    public void SetLevel(int aLevel)
    {
        mUserInfo.sLevel = aLevel;
        mBarManager.UpdateInformation();
    }

    public int GetLevel()
    {
        return mUserInfo.sLevel;
    }

    /// <summary>
    /// Reads the card count stored under "card" plus the id in the loaded profile. A missing key or
    /// a non-numeric value throws.
    /// </summary>
    public int GetCardQuantityFromLoadedUser(int aCardId)
    {
        return int.Parse(((Dictionary<string, object>)mUserProfileFromGamedonia.profile)["card" + aCardId.ToString()].ToString());
    }

    public int DoCombat(string aMyDeck, string aOpponentDeck, string aRandomPile, bool aImRealPlayer1, string aPlayerName, string aOpponentName)
    {
        return mBattlegroundController.DoCombat(aMyDeck, aOpponentDeck, aRandomPile, aImRealPlayer1, aPlayerName, aOpponentName);
    }

    /// <summary>
    /// Compares against the profile's _id field, not the nickname.
    /// </summary>
    public bool CompareUsername(string aUsernameToCompare)
    {
        return aUsernameToCompare == mUserProfileFromGamedonia._id;
    }

    public void AddCardToCollection(int aCardId,int aCardQuantity)
    {
        mCardSelectorManager.AddCardQuantity(aCardId, aCardQuantity);
    }

    public void RemoveCardFromCollection(int aCardId, int aCardQuantity)
    {
        mCardSelectorManager.SubstractCardQuantity(aCardId, aCardQuantity);
    }

    /// <summary>
    /// Cumulative XP needed to reach a level: 50 at levels 0 and -1, then each level adds 50 times
    /// itself. Level 1 needs 100, level 2 needs 200, and level 3 needs 350.
    /// </summary>
    public int GetRequiredXpForLevel(int aLevel)
    {
		if(aLevel == 0 || aLevel == -1)
		{
			return 50;
		}
        return (aLevel * 50 ) + GetRequiredXpForLevel(aLevel - 1);
    }

    /// <summary>
    /// Adds XP locally and refreshes the level bar. Only when the total passes the next level's
    /// threshold is the server asked to confirm a level-up. For example, at level 2, going from 340
    /// to 360 XP passes 350 and runs checklevelup, which answers in OnLevelUp.
    /// </summary>
    public void AddXp(int aXpToAdd)
    {
        Dictionary<string, object> lInputParameters = new Dictionary<string, object>();

        mUserInfo.sLevelPoints += aXpToAdd;

        mBarManager.UpdateBarManagerLevel(GetLevelBarPercentage());

        if(mUserInfo.sLevelPoints > GetRequiredXpForLevel(mUserInfo.sLevel + 1 ))
        {
            GamedoniaScripts.Run("checklevelup", lInputParameters, OnLevelUp);
        }
    }

    /// <summary>
    /// When the server confirms a level-up, its rewards are granted and queued as a popup first.
    /// The level and remaining XP are then taken from the response, so the server values replace
    /// any XP added while granting those rewards.
    /// </summary>
    public void OnLevelUp(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            Dictionary<string, object> lReturn = aResponseObject as Dictionary<string, object>;
            if(bool.Parse(lReturn["hasLeveledUp"].ToString()))
            {
                GetRewards(aSuccess, aResponseObject, false, "Leveled Up!");

                int lXpLeft = int.Parse(lReturn["currentXP"].ToString());
                int lLevel = int.Parse(lReturn["level"].ToString());

                SetLevel(lLevel);
                mUserInfo.sLevelPoints = lXpLeft;

                mBarManager.UpdateBarManagerLevel(GetLevelBarPercentage());
            }
        }
    }

    /// <summary>
    /// Only a won battle changes anything: gold and XP are added and a deferred popup is queued. A
    /// loss or a failed call does nothing.
    /// </summary>
    public void GetRewardsBattle(bool aSuccess, object aResponseObject)
    {
        if(aSuccess)
        {
            Dictionary<string, object> lReturn = aResponseObject as Dictionary<string, object>;

            if(bool.Parse(lReturn["won"].ToString()))
            {
                int lGoldsWon = int.Parse(lReturn["gold"].ToString());
                int lXpWon = int.Parse(lReturn["xp"].ToString());

                SetGolds(GetGolds()+ lGoldsWon);
                AddXp(lXpWon);
                SetPopupWindow("Battle won!", ERewardType.Gold, lGoldsWon, ERewardType.Experience, lXpWon, ERewardType.None, 0, true, false, string.Empty, string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// Fills up to three reward slots in a fixed order: gold, XP, essences, booster1 to booster3,
    /// then card1 to card3. Each non-empty field raises the count, and the field takes the slot
    /// matching the new count, where it is also granted. A fourth or later non-empty field matches
    /// no slot and is neither granted nor shown. Every key must exist in the response.
    /// </summary>
    public void GetRewards(bool aSuccess, object aResponseObject, bool aIsQuest, string aTextToWrite)
    {
        if(aSuccess)
        {
            Dictionary<string, object> lReturn = aResponseObject as Dictionary<string, object>;

            // Quest responses also carry the next quest's faction and number, which are passed to
            // the campaign.
            if(aIsQuest)
            {
                SetCampaignQuestToDo(lReturn["questFaction"].ToString(),lReturn["questNumber"].ToString());
            }

            int lNumberOfRewards = 0;

            ERewardType lReward1Type = ERewardType.None;
            ERewardType lReward2Type = ERewardType.None;
            ERewardType lReward3Type = ERewardType.None;

            int lReward1Qty = 0;
            int lReward2Qty = 0;
            int lReward3Qty = 0;

            string lCard1SpriteName = string.Empty;
            string lCard2SpriteName = string.Empty;
            string lCard3SpriteName = string.Empty;

            // For example, gold "50", xp empty and essences "10" put gold 50 in slot 1 and essence
            // 10 in slot 2.
            if (lReturn["gold"].ToString() != string.Empty)
            {
                lNumberOfRewards += 1;
                if(lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Gold;
                    lReward1Qty = int.Parse(lReturn["gold"].ToString());
                    SetGolds(GetGolds() + lReward1Qty);
                }

                if(lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Gold;
                    lReward2Qty = int.Parse(lReturn["gold"].ToString());
                    SetGolds(GetGolds() + lReward2Qty);
                }

                if(lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Gold;
                    lReward3Qty = int.Parse(lReturn["gold"].ToString());
                    SetGolds(GetGolds() + lReward3Qty);
                }
            }

            if (lReturn["xp"].ToString() != string.Empty)
            {
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Experience;
                    lReward1Qty = int.Parse(lReturn["xp"].ToString());
                    AddXp(lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Experience;
                    lReward2Qty = int.Parse(lReturn["xp"].ToString());
                    AddXp(lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Experience;
                    lReward3Qty = int.Parse(lReturn["xp"].ToString());
                    AddXp(lReward3Qty);
                }
            }

            if (lReturn["essences"].ToString() != string.Empty)
            {
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Essence;
                    lReward1Qty = int.Parse(lReturn["essences"].ToString());
                    SetEssences(GetEssences() + lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Essence;
                    lReward2Qty = int.Parse(lReturn["essences"].ToString());
                    SetEssences(GetEssences() + lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Essence;
                    lReward3Qty = int.Parse(lReturn["essences"].ToString());
                    SetEssences(GetEssences() + lReward3Qty);
                }
            }

            // booster1 holds a server booster name, which GetBoosterTypeFromBoosterServer maps to
            // a reward type.
            if (lReturn["booster1"].ToString() != string.Empty)
            {
                ERewardType lBooster1Type = GetBoosterTypeFromBoosterServer((EBoostersServer)Enum.Parse(typeof(EBoostersServer),lReturn["booster1"].ToString()));
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = lBooster1Type;
                    lReward1Qty = int.Parse(lReturn["booster1qty"].ToString());
                    AddBooster(lBooster1Type, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = lBooster1Type;
                    lReward2Qty = int.Parse(lReturn["booster1qty"].ToString());
                    AddBooster(lBooster1Type, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = lBooster1Type;
                    lReward3Qty = int.Parse(lReturn["booster1qty"].ToString());
                    AddBooster(lBooster1Type, lReward3Qty);
                }
            }

            if (lReturn["booster2"].ToString() != string.Empty)
            {
                // booster2 and booster3 are parsed directly as ERewardType names, not as server
                // booster names.
                ERewardType lBooster2Type = (ERewardType)Enum.Parse(typeof(ERewardType),lReturn["booster2"].ToString());
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = lBooster2Type;
                    lReward1Qty = int.Parse(lReturn["booster2qty"].ToString());
                    AddBooster(lBooster2Type, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = lBooster2Type;
                    lReward2Qty = int.Parse(lReturn["booster2qty"].ToString());
                    AddBooster(lBooster2Type, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = lBooster2Type;
                    lReward3Qty = int.Parse(lReturn["booster2qty"].ToString());
                    AddBooster(lBooster2Type, lReward3Qty);
                }
            }

            if (lReturn["booster3"].ToString() != string.Empty)
            {
                ERewardType lBooster3Type = (ERewardType)Enum.Parse(typeof(ERewardType),lReturn["booster3"].ToString());
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = lBooster3Type;
                    lReward1Qty = int.Parse(lReturn["booster3qty"].ToString());
                    AddBooster(lBooster3Type, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = lBooster3Type;
                    lReward2Qty = int.Parse(lReturn["booster3qty"].ToString());
                    AddBooster(lBooster3Type, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = lBooster3Type;
                    lReward3Qty = int.Parse(lReturn["booster3qty"].ToString());
                    AddBooster(lBooster3Type, lReward3Qty);
                }
            }

            if (lReturn["card1"].ToString() != string.Empty)
            {
                // Card rewards come as "card" plus an id. Removing the prefix turns "card12" into
                // id 12, which is also used for the sprite name shown in the popup.
                int lCardId1 = int.Parse(lReturn["card1"].ToString().Replace("card", string.Empty));
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Card;
                    lReward1Qty = int.Parse(lReturn["card1qty"].ToString());
                    lCard1SpriteName = GetCardNameFromId(lCardId1);
                    AddCardToCollection(lCardId1, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Card;
                    lReward2Qty = int.Parse(lReturn["card1qty"].ToString());
                    lCard2SpriteName = GetCardNameFromId(lCardId1);
                    AddCardToCollection(lCardId1, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Card;
                    lReward3Qty = int.Parse(lReturn["card1qty"].ToString());
                    lCard3SpriteName = GetCardNameFromId(lCardId1);
                    AddCardToCollection(lCardId1, lReward3Qty);
                }
            }

            if (lReturn["card2"].ToString() != string.Empty)
            {
                int lCardId2 = int.Parse(lReturn["card2"].ToString().Replace("card", string.Empty));
                lNumberOfRewards += 1; 

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Card;
                    lReward1Qty = int.Parse(lReturn["card2qty"].ToString());
                    lCard1SpriteName = GetCardNameFromId(lCardId2);
                    AddCardToCollection(lCardId2, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Card;
                    lReward2Qty = int.Parse(lReturn["card2qty"].ToString());
                    lCard2SpriteName = GetCardNameFromId(lCardId2);
                    AddCardToCollection(lCardId2, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Card;
                    lReward3Qty = int.Parse(lReturn["card2qty"].ToString());
                    lCard3SpriteName = GetCardNameFromId(lCardId2);
                    AddCardToCollection(lCardId2, lReward3Qty);
                }
            }

            if (lReturn["card3"].ToString() != string.Empty)
            {
                int lCardId3 = int.Parse(lReturn["card3"].ToString().Replace("card", string.Empty));
                lNumberOfRewards += 1;

                if (lNumberOfRewards == 1)
                {
                    lReward1Type = ERewardType.Card;
                    lReward1Qty = int.Parse(lReturn["card3qty"].ToString());
                    lCard1SpriteName = GetCardNameFromId(lCardId3);
                    AddCardToCollection(lCardId3, lReward1Qty);
                }

                if (lNumberOfRewards == 2)
                {
                    lReward2Type = ERewardType.Card;
                    lReward2Qty = int.Parse(lReturn["card3qty"].ToString());
                    lCard2SpriteName = GetCardNameFromId(lCardId3);
                    AddCardToCollection(lCardId3, lReward2Qty);
                }

                if (lNumberOfRewards == 3)
                {
                    lReward3Type = ERewardType.Card;
                    lReward3Qty = int.Parse(lReturn["card3qty"].ToString());
                    lCard3SpriteName = GetCardNameFromId(lCardId3);
                    AddCardToCollection(lCardId3, lReward3Qty);
                }
            }

            // Always deferred, so the summary appears on the next Lobby frame.
            SetPopupWindow(aTextToWrite, lReward1Type, lReward1Qty,lReward2Type, lReward2Qty,lReward3Type,lReward3Qty,true, false, lCard1SpriteName, lCard2SpriteName, lCard3SpriteName);
        }
    }

    public bool GetTodayClaimedPvpReward()
    {
        return mTodayClaimedPvpReward;
    }

#endregion

#region Kongregate

	public void SignInKongregateUser(int aUserId)
	{
	}

	public void OnLoginKongregateUser(bool aSuccess)
	{
		Debug.Log("logged in!");
	}
	
	
#endregion

    /// <summary>
    /// A claimed reward hides the daily PvP objects, and an unclaimed one shows them.
    /// </summary>
    public void SetTodayClaimedPvpReward(bool aTodayClaimedPvpReward)
    {
        mTodayClaimedPvpReward = aTodayClaimedPvpReward;

        if(mTodayClaimedPvpReward == true)
        {
            mMenuBattlegroundController.DailyPvpObjectsTo(false);
        }
        else
        {
            mMenuBattlegroundController.DailyPvpObjectsTo(true);
        }

    }

    /// <summary>
    /// Maps server booster names to reward types. Any value without a case falls back to
    /// BoosterNovice.
    /// </summary>
    public ERewardType GetBoosterTypeFromBoosterServer(EBoostersServer aBoosterServer)
    {
        switch(aBoosterServer)
        {
            case EBoostersServer.boostersNovice:
                return ERewardType.BoosterNovice;
            case EBoostersServer.boostersAdvanced:
                return ERewardType.BoosterAdvanced;
            case EBoostersServer.boostersExpert:
                return ERewardType.BoosterExpert;
            case EBoostersServer.boostersAlenia:
                return ERewardType.BoosterAlenia;
            case EBoostersServer.boostersMirya:
                return ERewardType.BoosterMirya;
            case EBoostersServer.boostersKaar:
                return ERewardType.BoosterKaar;
        }

        return ERewardType.BoosterNovice;
    }
	
	/// <summary>
	/// Only logs the result of the product request.
	/// </summary>
	private void OnProductsRequested() {
		
		if (GamedoniaStore.productsRequestResponse.success) {
			
			Debug.Log("product request is a SUCCESS + size: " + GamedoniaStore.productsRequestResponse.products.Count);
			
			foreach(KeyValuePair<string, Product> aPair in GamedoniaStore.productsRequestResponse.products)
			{
				Product lProduct = aPair.Value;
				Debug.Log("product requested: " + lProduct.description);
			}
		} else {
			Debug.Log("product request is a FAILURE");
		}
	}

	/// <summary>
	/// Logs the purchase result, asks for the product list again and registers a new purchase
	/// service that calls back here. On success, it credits the tier's essences locally and sends
	/// the same amount to the server.
	/// </summary>
	private void OnProductPurchased() {
		PurchaseResponse purchaseResponse = GamedoniaStore.purchaseResponse;
		
		string message = "Purchase Result status: " + purchaseResponse.status + " for product identifier: " + purchaseResponse.identifier;
		if (purchaseResponse.message != null && purchaseResponse.message.Length > 0)
		{
			message += " message: " + purchaseResponse.message;
		}
		Debug.Log(message);
		
		Debug.Log("product purchased!");
		
		string[] lProductList = new string[]{"essences_tier1","essences_tier2","essences_tier3","essences_tier4","essences_tier5"};
		
		GamedoniaStore.RequestProducts(lProductList, lProductList.Length);
		
		GDInAppService lBuyService = new GDInAppService();
		lBuyService.RegisterEvent += new InAppEventHandler(OnProductPurchased);
		GamedoniaStoreInAppPurchases.AddPurchaseService(lBuyService);
		
		if(purchaseResponse.success == true)
		{
			//Send to add STA
			
			Dictionary<string, object> lInputValues = new Dictionary<string, object>();
			
			// Tier1 to tier5 give 100, 550, 1125, 2300 and 6000 essences. Any other identifier
			// adds nothing and sends empty parameters.
			switch(purchaseResponse.identifier)
			{
				case "essences_tier1":
				
					SetEssences(GetEssences() + 100);
					lInputValues.Add("sta",100);
					break;
				case "essences_tier2":
				
					SetEssences(GetEssences() + 550);
					lInputValues.Add("sta",550);
					break;
				case "essences_tier3":
				
					SetEssences(GetEssences() + 1125);
					lInputValues.Add("sta",1125);
					break;
				case "essences_tier4":
				
					SetEssences(GetEssences() + 2300);
					lInputValues.Add("sta",2300);
					break;
				case "essences_tier5":
				
					SetEssences(GetEssences() + 6000);
					lInputValues.Add("sta",6000);
					break;
			}
			
			// OnDecksUpdated is the callback, so on success the profile is fetched again and the
			// deck slots rebuilt.
			GamedoniaScripts.Run("stascript",lInputValues, OnDecksUpdated);
		}
	}

	private void PurchaseRead(bool aSuccess)
	{	
		
	}

#endregion HardCoded
}
