/*
 * Runs the lobby screen: it lays out news and account-warning panels in scroll areas, polls a chat
 * room through Gamedonia, and shows a UTC clock. Button clicks set flags in Clicked.
 * UpdateLobbyController is polled each frame and turns those flags into the next EGameState
 * through CheckClicks and GetClick, and otherwise refreshes the clock and chat. Initialize must
 * run first because it creates the lists that AddNew, AddWarning and the chat callbacks write
 * into. SetUpNews builds the news panels and then joins the chat room. The lists stay in memory
 * across StartState and EndState, which only show or hide objects and clear the click flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_LobbyController : C_GenericController
{
    #region Members

    public tk2dUIItem mGoBattlegrounds;
    public tk2dUIItem mGoDeckCreation;
    public tk2dUIItem mGoShop;
    public tk2dUIItem mGoCampaign;
    public tk2dUIItem mChatButton;
    public tk2dUIItem mCreditsButton;
    public tk2dUIScrollableArea mNewsArea;
    public tk2dUILayout mPrefabNews;

    public tk2dUIScrollableArea mAccountWarningsArea;
    public tk2dUILayout mPrefabWarnings;

    public tk2dSprite mLobbyBackground;

    public Material mRain1;
    public Material mRain2;
    private float mMovingRainRandom1;
    private float mMovingRainRandom2;

    private bool mClickedBattlegrounds;
    private bool mClickedDeckCreation;
    private bool mClickedShop;
    private bool mClickedCampaign;
    private bool mClickedOpenBoosters;
    private bool mClickedCredits;

    private string mNews;
    private string mNotifications;

    /// <summary>
    /// Warning data in display order; index i here matches panel i in mWarningLayoutList while
    /// SetUpWarnings runs.
    /// </summary>
    private List<SAccountWarning> mAccountWarningList;
    /// <summary>
    /// Panels created by SetUpWarnings, kept so later calls reuse them instead of instantiating
    /// again.
    /// </summary>
    private List<tk2dUILayout> mWarningLayoutList;

    private List<SNewsStruct> mNewsList;

    public tk2dSprite mNewsBackground;

    public GameObject mChat;
    /// <summary>
    /// Value of the "t" field of the newest chat message seen; 0 means no search has returned
    /// messages yet, and the next one only records a starting point.
    /// </summary>
    UInt64 LastSyncedMsg = 0;
    public tk2dUITextInput mChatInput;
    /// <summary>
    /// Polling interval in seconds: 5 for the first poll, then 1 while the chat panel is visible
    /// and 20 while it is hidden.
    /// </summary>
    private float mTotalTimeToCheckNewMessages = 5f;
    public tk2dTextMesh mChatText;
    /// <summary>
    /// Seconds since the last poll, grown by Time.deltaTime in CheckChat.
    /// </summary>
    private float mTimeToCheckNewMessages;
    public int mMaxMessagesStored = 15;
    /// <summary>
    /// Formatted chat lines, oldest first, capped at mMaxMessagesStored.
    /// </summary>
    private List<string> mMessagesStored;

    public tk2dTextMesh mEndiaTime;

    #endregion

    #region Initializing

    /// <summary>
    /// Creates the lists before anything can add news, warnings or chat lines, and picks two random
    /// values between 0.01 and 0.05 for this instance.
    /// </summary>
    public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
        InitializeLists();
        mMovingRainRandom1 = UnityEngine.Random.Range(0.01f, 0.05f);
        mMovingRainRandom2 = UnityEngine.Random.Range(0.01f, 0.05f);
    }

    #endregion

    #region Chat

    //View
    void SearchNewMessages()
    {
        // Asks for "message" entries whose t is greater than LastSyncedMsg, sorted ascending on t,
        // so the last result is the newest.
        GamedoniaData.Search("chatroom",
                             "{$and: [{ty:\"message\"}, {t:{$gt:\"" + LastSyncedMsg + "\"}}]}",
                             0,
                             "{t:1}",
                             0,
                             OnSearchChat);
    }
    //Controller
    void OnSearchChat(bool success, IList chats)
    {
        if (success)
        {
            if (chats != null && chats.Count > 0)
            {
                // Results are sorted ascending on t, so the last element carries the newest
                // timestamp.
                IDictionary message = (IDictionary)chats[chats.Count - 1];
                string messageCreatedAt = message["t"] as string;
                // On the first successful search, only the newest timestamp is stored and nothing
                // is shown, so history from before joining does not fill the chat.
                if (LastSyncedMsg == 0)
                {
                    LastSyncedMsg = Convert.ToUInt64(messageCreatedAt);
                } else if (Convert.ToUInt64(messageCreatedAt) > LastSyncedMsg)
                {
                    LastSyncedMsg = Convert.ToUInt64(messageCreatedAt);
                    // Only the last 10 results are added; with 12 results lStart is 2 and items 2
                    // through 11 are added.
                    int lStart = 0;
                    if (chats.Count > 10)
                    {
                        lStart = chats.Count - 10;
                    }
                    for (int i = lStart; i < chats.Count; i++)
                    {
                        IDictionary lMessage = (IDictionary)chats[i];

                        if (mMessagesStored.Count < mMaxMessagesStored)
                        {
                            mMessagesStored.Add("<" + lMessage["showtime"] + "> " + lMessage["uname"] + ": " + lMessage["m"]);
                        }
                        else
                        {
                            // When the buffer is full, every line shifts up one slot, the oldest
                            // line drops out, and the new line goes in the last slot; the count
                            // stays at mMaxMessagesStored.
                            for (int j = 0; j < mMessagesStored.Count - 1; j++)
                            {
                                mMessagesStored[j] = mMessagesStored[j + 1];
                            }
                            mMessagesStored[mMessagesStored.Count - 1] = "<" + lMessage["showtime"] + "> " + lMessage["uname"] + ": " + lMessage["m"];
                        }
                    
                        // Redraws the whole text after each added line.
                        ShowChatUpdated();
                    }
                }
            }
        }
        else
        {
            string lError = Gamedonia.Gamedonia.getLastError().ToString();
            Debug.Log(lError);
        }
    }
    /// <summary>
    /// Rebuilds the chat text by joining the stored lines with no separator; lines break only
    /// because outgoing messages end in "\n" (see CheckChat).
    /// </summary>
    private void ShowChatUpdated()
    {
        mChatText.text = string.Empty;
        for (int i = 0; i < mMessagesStored.Count;i++)
        {
            mChatText.text += mMessagesStored[i];
        }
    }
    public void TryChat()
    {
        // Joins the chat room on the server; success is ignored, and an error is appended to the
        // chat text.
        GamedoniaScripts.Run("joinchatroom",
                             new Dictionary<string, object>(),
                             OnJoinChat);
    }

    void OnJoinChat(bool success, object data)
    {
        if (success)
        {
        } else
        {
            string lError = Gamedonia.Gamedonia.getLastError().ToString();
            mChatText.text += lError + "\n";
        }
    }

    public void TrySendChat(string aMessageToSend)
    {
        Dictionary<string, object> body = new Dictionary<string, object>
        {
            {"m",  aMessageToSend },
            {"ty",  "message" }
        };

        // Stores the message as a new chatroom entry; it appears locally only when a later
        // SearchNewMessages poll returns it.
        GamedoniaData.Create("chatroom", body, OnSendMessage);
    }

    void OnSendMessage(bool success, object data)
    {
        if (success)
        {
        }
        else
        {
            string lError = Gamedonia.Gamedonia.getLastError().ToString();
            mChatText.text += lError + "\n";
        }
    }

    private void CheckChat()
    {
        
        // Enter sends a non-empty input with a trailing newline, which ShowChatUpdated relies on
        // to put each message on its own line.
        if (Input.GetKeyDown(KeyCode.Return) && mChatInput.Text != string.Empty)
        {
            TrySendChat(mChatInput.Text + "\n");
            mChatInput.Text = string.Empty;
        }
        

        mTimeToCheckNewMessages += Time.deltaTime;
        // Each time the timer reaches the interval, it is reset and the next interval is chosen
        // from the chat panel's visibility before searching.
        if (mTimeToCheckNewMessages >= mTotalTimeToCheckNewMessages)
        {
            mTimeToCheckNewMessages = 0;

            if (mChat.gameObject.activeSelf)
            {
                mTotalTimeToCheckNewMessages = 1f;
            }
            else
            {
                mTotalTimeToCheckNewMessages = 20f;
            }

            SearchNewMessages();
        }
        
    }

    #endregion

    #region TIME
    private void CheckTime()
    {
        // Pads minutes below 10 with a zero, so 9:05 UTC shows as "9:05", not "9:5".
        if (DateTime.UtcNow.Minute >= 10)
        {
            mEndiaTime.text = "Endia Time: " + DateTime.UtcNow.Hour + ":" + DateTime.UtcNow.Minute;
        } else
        {
            mEndiaTime.text = "Endia Time: " + DateTime.UtcNow.Hour + ":0" + DateTime.UtcNow.Minute;
        }
    }
    #endregion

    #region News and Warnings
    /// <summary>
    /// Must run before any AddNew, AddWarning or chat callback, which all write into these lists.
    /// </summary>
    public void InitializeLists()
    {
        mAccountWarningList = new List<SAccountWarning>();
        mWarningLayoutList = new List<tk2dUILayout>();
        mNewsList = new List<SNewsStruct>();
        mMessagesStored = new List<string>();
    }

    /// <summary>
    /// Creates one panel per news item on each call and stacks them downward from y = 0 inside the
    /// scroll content.
    /// </summary>
    public void SetUpNews()
    {
        float lContentLengthOfNews = 0;
        for (int i = 0; i < mNewsList.Count; i++)
        {
            tk2dUILayout lNewsPanel = Instantiate(mPrefabNews);
            lNewsPanel.transform.parent = mNewsArea.contentContainer.transform;
            lNewsPanel.transform.localPosition = new Vector3(0, lContentLengthOfNews, 0);
            lNewsPanel.gameObject.SetActive(true);

            GetNews(lNewsPanel.transform, i);
            tk2dTextMesh lNewsTextMesh = lNewsPanel.transform.Find("NewsText").GetComponent<tk2dTextMesh>();
            tk2dTextMesh lNewsTitleTextMesh = lNewsPanel.transform.Find("NewsTitle").GetComponent<tk2dTextMesh>();
            // Moves the next panel's top down by the text height plus the title height plus a 1.5
            // gap; with heights 3 and 1 the second panel starts at -5.5.
            lContentLengthOfNews -= (lNewsTextMesh.GetEstimatedMeshBoundsForString(lNewsTextMesh.text).max.y - lNewsTextMesh.GetEstimatedMeshBoundsForString(lNewsTextMesh.text).min.y) +
                 (lNewsTitleTextMesh.GetEstimatedMeshBoundsForString(lNewsTitleTextMesh.text).max.y - lNewsTitleTextMesh.GetEstimatedMeshBoundsForString(lNewsTitleTextMesh.text).min.y) + 1.5f;
        }
        // The offset only goes down, so its absolute value is the total scroll length.
        mNewsArea.ContentLength = Mathf.Abs(lContentLengthOfNews);

        // Joins the chat room once the news has been laid out.
        TryChat();
    }

    /// <summary>
    /// Reuses panels made on earlier calls by index and makes new ones only for extra warnings.
    /// Panels beyond the current count are hidden.
    /// </summary>
    public void SetUpWarnings()
    {
        float lContentLengthOfWarnings = 0;
        for (int i = 0; i < mAccountWarningList.Count; i++)
        {
            // Indexes past the existing panels get a new instance, which is kept for later calls.
            if (i >= mWarningLayoutList.Count)
            {
                tk2dUILayout lWarningPanel = Instantiate(mPrefabWarnings);
                lWarningPanel.transform.parent = mAccountWarningsArea.contentContainer.transform;
                lWarningPanel.transform.localPosition = new Vector3(0, lContentLengthOfWarnings, 0);
                lWarningPanel.gameObject.SetActive(true);

                GetWarning(lWarningPanel.transform, i);
                // Stacks panels downward by each panel's own height taken from its layout bounds.
                lContentLengthOfWarnings -= lWarningPanel.GetMaxBounds().y - lWarningPanel.GetMinBounds().y;
                mWarningLayoutList.Add(lWarningPanel);
            }
            else
            {
                tk2dUILayout lWarningPanel = mWarningLayoutList[i];
                lWarningPanel.transform.parent = mAccountWarningsArea.contentContainer.transform;
                lWarningPanel.transform.localPosition = new Vector3(0, lContentLengthOfWarnings, 0);
                lWarningPanel.gameObject.SetActive(true);

                GetWarning(lWarningPanel.transform, i);
                lContentLengthOfWarnings -= lWarningPanel.GetMaxBounds().y - lWarningPanel.GetMinBounds().y;
            }
        }
        // Hides leftover panels from earlier calls when there are fewer warnings now, for example
        // after a claim removes one.
        for (int i = mAccountWarningList.Count; i < mWarningLayoutList.Count; i++)
        {
            mWarningLayoutList[i].gameObject.SetActive(false);
        }
        mAccountWarningsArea.ContentLength = Mathf.Abs(lContentLengthOfWarnings);

    }

    private void GetNews(Transform aNewsPanel, int aNewToGet)
    {
        aNewsPanel.Find("NewsText").GetComponent<tk2dTextMesh>().text = mNewsList[aNewToGet].sBody;
        aNewsPanel.Find("NewsTitle").GetComponent<tk2dTextMesh>().text = mNewsList[aNewToGet].sTitle;
    }

    private void GetWarning(Transform aWarning, int aWarningToGet)
    {
        aWarning.Find("WarningText").GetComponent<tk2dTextMesh>().text = mAccountWarningList[aWarningToGet].sWarningBodyText;
        aWarning.Find("WarningTitle").GetComponent<tk2dTextMesh>().text = mAccountWarningList[aWarningToGet].sWarningTitle;
        // Renames the button object to the warning's inbox key; Clicked sends any item whose name
        // contains "Inbox" to the claiminbox script under that name.
        aWarning.Find("WarningButton").GetComponent<tk2dUIItem>().name = mAccountWarningList[aWarningToGet].sInboxToClaim;
        aWarning.Find("WarningSprite").GetComponent<tk2dSprite>().SetSprite(mAccountWarningList[aWarningToGet].sWarningSpriteName);
    }

    /// <summary>
    /// Stores a new struct built from the given warning's fields; nothing is shown until
    /// SetUpWarnings runs.
    /// </summary>
    public void AddWarning(SAccountWarning aAccountWarning)
    {
        SAccountWarning lAccountWarning = new SAccountWarning();
        lAccountWarning.sLevel = aAccountWarning.sLevel;
        lAccountWarning.sWarningBodyText = aAccountWarning.sWarningBodyText;
        lAccountWarning.sWarning = aAccountWarning.sWarning;
        lAccountWarning.sWarningTitle = aAccountWarning.sWarningTitle;
        lAccountWarning.sWarningSpriteName = aAccountWarning.sWarningSpriteName;
        lAccountWarning.sWarningExtraText = aAccountWarning.sWarningExtraText;
        mAccountWarningList.Add(lAccountWarning);
    }
    #endregion

    #region Clicks & State Machine

    /// <summary>
    /// Names are checked with separate ifs, so each matching branch runs; only the navigation flags
    /// feed CheckClicks.
    /// </summary>
    public override void Clicked(tk2dUIItem clickedUIItem)
    {
        base.Clicked(clickedUIItem);

        if (clickedUIItem.name == "GoBattlegroundsFromLobby")
        {
            mClickedBattlegrounds = true;
        }
        if (clickedUIItem.name == "GoDeckCreationFromLobby")
        {
            mClickedDeckCreation = true;
        }
        if (clickedUIItem.name == "GoShopFromLobby")
        {
            mClickedShop = true;
        }
        if (clickedUIItem.name == "GoCampaignFromLobby")
        {
            mClickedCampaign = true;
        }
        if (clickedUIItem.name == "GoToOpenBoostersFromLobby")
        {
            mClickedOpenBoosters = true;
        }

        if (clickedUIItem.name == "CreditsButton")
        {
            // Credits opens its popup at once and does not change the lobby state.
            mMainGameController.ShowCreditsPopup();
            mClickedCredits = true;
        }
        if (clickedUIItem.name == "ChatButton")
        {
            // Toggling chat also sets the polling interval at once, so opening it gives 1-second
            // polls from the next timer check.
            if (mChat.gameObject.activeSelf)
            {
                mChat.gameObject.SetActive(false);
                mTotalTimeToCheckNewMessages = 20f;
            } else
            {
                mChat.gameObject.SetActive(true);
                mTotalTimeToCheckNewMessages = 1f;
            }
        }
        if (clickedUIItem.name.Contains("Inbox"))
        {
            Dictionary<string, object> lBodyToSend = new Dictionary<string, object>();
            lBodyToSend.Add("InboxToClaim", clickedUIItem.name);
            GamedoniaScripts.Run("claiminbox",
                                    lBodyToSend,
                                    OnClaimedInbox);
                                               
        }
    }

    /// <summary>
    /// On success, removes every warning whose title equals the server's "inboxToDelete", rebuilds
    /// the warning panels, and passes the response to the reward display.
    /// </summary>
    public void OnClaimedInbox(bool aResponse, object aResponseObject)
    {
        Dictionary<string, object> lReceivedInformation = aResponseObject as Dictionary<string, object>;
        if (aResponse)
        {
            string lInboxToDelete = lReceivedInformation["inboxToDelete"].ToString();
            for (int i = mAccountWarningList.Count - 1;i >= 0;i--)
            {
                if (mAccountWarningList[i].sWarningTitle == lInboxToDelete)
                {
                    // Walking backward, a removal never skips the next item.
                    mAccountWarningList.Remove(mAccountWarningList[i]);
                }
            }
            SetUpWarnings();
            mMainGameController.GetRewards(aResponse, aResponseObject, true, "Gift Claimed!");
        }
    }

    public bool CheckClicks()
    {
        return mClickedShop || mClickedDeckCreation || mClickedCampaign || mClickedBattlegrounds || mClickedOpenBoosters;
    }

    /// <summary>
    /// Checks the flags in a fixed order, so if several are set, deck creation wins, then campaign,
    /// battlegrounds, shop and boosters.
    /// </summary>
    public EGameState GetClick()
    {
        if (mClickedDeckCreation)
        {
            // Deck creation goes through deck choosing; the main controller is told to go on to
            // BuildingDeck and to return to Lobby.
            mMainGameController.SetGameStateToGo(EGameState.BuildingDeck);
            mMainGameController.SetGameStateToGoBack(EGameState.Lobby);
            return EGameState.DeckChoosing;
        }

        if (mClickedCampaign)
        {
            return EGameState.Campaign;
        }

        if (mClickedBattlegrounds)
        {
            return EGameState.BattlegroundMenu;
        }

        if (mClickedShop)
        {
            return EGameState.Shop;
        }

        if (mClickedOpenBoosters)
        {
            Debug.Log("to open boosters");
            return EGameState.OpeningBoosters;
        }

        return EGameState.None;
    }

    /// <summary>
    /// Called each frame: once a navigation flag is set, it keeps returning that target and skips
    /// the clock and chat until StartState or EndState clears the flags.
    /// </summary>
    public EGameState UpdateLobbyController()
    {
        if (CheckClicks())
        {
            return GetClick();
        }
        CheckTime();
        CheckChat();
        return EGameState.Lobby;
    }

    /// <summary>
    /// Shows the lobby and clears stale click flags; the chat panel stays in whatever state it was
    /// left in, which EndState sets to hidden.
    /// </summary>
    public void StartState()
    {
        gameObject.SetActive(true);
        AllButtonsGOTo(true);
        ResetAllClicks();
        mLobbyBackground.gameObject.SetActive(true);
        mNewsBackground.gameObject.SetActive(true);
        mNewsArea.transform.parent.gameObject.SetActive(true);
        mAccountWarningsArea.transform.parent.gameObject.SetActive(true);
        
    }

    /// <summary>
    /// Hides everything including the chat, and clears the flags so the next visit does not leave
    /// at once.
    /// </summary>
    public void EndState()
    {
        AllButtonsGOTo(false);
        ResetAllClicks();
        mLobbyBackground.gameObject.SetActive(false);
        mNewsBackground.gameObject.SetActive(false);
        mNewsArea.transform.parent.gameObject.SetActive(false);
        mAccountWarningsArea.transform.parent.gameObject.SetActive(false);
        mChat.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void AllButtonsGOTo(bool aStateToPut)
    {
        mGoShop.gameObject.SetActive(aStateToPut);
        mGoDeckCreation.gameObject.SetActive(aStateToPut);
        mGoBattlegrounds.gameObject.SetActive(aStateToPut);
        mGoCampaign.gameObject.SetActive(aStateToPut);
        mCreditsButton.gameObject.SetActive(aStateToPut);
    }

    public void ResetAllClicks()
    {
        mClickedShop = false;
        mClickedDeckCreation = false;
        mClickedCampaign = false;
        mClickedBattlegrounds = false;
        mClickedOpenBoosters = false;
        mClickedCredits = false;
    }

    /// <summary>
    /// Builds a warning from its separate parts; like the other overload, it needs a later
    /// SetUpWarnings call to appear.
    /// </summary>
    public void AddWarning(string aWarningTitle, string aWarningText, string aWarningSpriteName, EWarningType aWarningType, int aWarningLevel, string aPlayerBehindWarning, string aWarningButtonText, string aWarningExtraText, string aInboxToClaim)
    {
        SAccountWarning lAccountWarning = new SAccountWarning();
        lAccountWarning.sWarningTitle = aWarningTitle;
        lAccountWarning.sWarningBodyText = aWarningText;
        lAccountWarning.sWarningSpriteName = aWarningSpriteName;
        lAccountWarning.sWarning = aWarningType;
        lAccountWarning.sLevel = aWarningLevel;
        lAccountWarning.sWarningExtraText = aWarningExtraText;
        lAccountWarning.sWarningButtonText = aWarningButtonText;
        lAccountWarning.sInboxToClaim = aInboxToClaim;
        mAccountWarningList.Add(lAccountWarning);
    }

    /// <summary>
    /// Queues a news item; SetUpNews must be called afterwards to create its panel.
    /// </summary>
    public void AddNew(string aTitle, string aText)
    {
        SNewsStruct lNewsStruct = new SNewsStruct();
        lNewsStruct.sTitle = aTitle;
        lNewsStruct.sBody = aText;
        mNewsList.Add(lNewsStruct);
    }
    #endregion

    #region Combat
    /// <summary>
    /// Logs the last Gamedonia error when a combat call fails; success needs no further work here.
    /// </summary>
    private void OnCombatFinish(bool aSuccess, object returnedObject)
    {
        if (aSuccess)
        {
        }
        else
        {
            Debug.Log(Gamedonia.Gamedonia.getLastError().ToString());
        }
    }
    #endregion
}
