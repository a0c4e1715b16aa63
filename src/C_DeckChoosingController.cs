/*
 * Drives the deck-selection screen: it holds ten deck strings, shows one miniature per stored
 * deck, and shows a deck's cards when its miniature is clicked. A deck string is a captain id
 * followed by card ids, each id ending in "*", and a leading "L" marks a slot given special
 * treatment. Pressing OK selects the deck and, outside the tutorial, sends a campaign battle or
 * battleground choice to the server. UpdateDeckChoosing is polled and leaves the state only once
 * OK was pressed and mServerFinished is set, or Back was pressed. Failed requests clear mClickedOk
 * and show a fading warning so the player can try again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_DeckChoosingController : C_GenericController
{
    /// <summary>
    /// Indexed in parallel with mPlayerDecks by AllDecksTo, so it needs at least as many entries as
    /// there are deck slots (ten).
    /// </summary>
    public List<C_MiniDeckGraphic> mDeckMiniatureList;
    /// <summary>
    /// Filled in order by ShowDeck, one entry per card id in the deck string, so it must hold as
    /// many entries as the longest deck has cards.
    /// </summary>
    public List<C_CardGraphic> mCardsToShow;

    public tk2dUIItem mOkButton;
    public tk2dUIItem mGoBackButton;
    public tk2dUIItem mDeleteButton;

    bool mClickedOk;
    bool mClickedGoBack;
    bool mClickedDelete;

    /// <summary>
    /// Set when the server work for the OK press is done; UpdateDeckChoosing will not leave the
    /// state before this is true.
    /// </summary>
    bool mServerFinished;
    
    EGameState mNextState;
    EGameState mBackState;

    public tk2dSprite mBackground;

    List<string> mPlayerDecks;

    /// <summary>
    /// Index of the clicked miniature, 0-based; stays -1 until a miniature is clicked and is passed
    /// as is to SelectDeck and DeleteDeck.
    /// </summary>
    int mNumDeckClicked = -1;

    public tk2dTextMesh mWarnings;
    
    float mCorrectionX = -0.05f;
    float mCorrectionY = 0.25f;
    /// <summary>
    /// Remembers which miniature is highlighted so ClickedName can clear it before highlighting a
    /// new one.
    /// </summary>
    int mLastDeckSelected = -1;

    public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
        
        // Must run before AllMiniaturesAndCardsTo below, because AllDecksTo loops over
        // mPlayerDecks.
        InitializeDeckList();

        this.gameObject.SetActive(false);

        AllButtonsTo(false);
        AllMiniaturesAndCardsTo(false);
        AllClicksTo(false);

        mBackground.gameObject.SetActive(false);

        mWarnings.text = string.Empty;

        // Hands each miniature this controller, once per Initialize.
        InitializeMiniatures();
    }

    public void InitializeDeckList()
    {
        // Ten slots, all empty; an empty slot hides its miniature in AllDecksTo.
        mPlayerDecks = new List<string>();

        for (int i = 0; i < 10; i++)
        {
            mPlayerDecks.Add(string.Empty);
        }
    }

    public void SetPlayerDeck(int i, string aPlayerDeck)
    {
        mPlayerDecks[i] = aPlayerDeck;
    }

    public string GetPlayerDeck(int i)
    {
        return mPlayerDecks[i];
    }

    public void SetLastDeck(int i)
    {
        // Marks the slot with "L"; AllDecksTo, GetCaptainFromDeck and ShowDeck all test only the
        // first character for this.
        mPlayerDecks[i] = "L";
    }
        
    public override void Clicked(tk2dUIItem aClickedItem)
    {
        base.Clicked(aClickedItem);

        // mClickedOk is set before the server call so UpdateDeckChoosing waits for
        // mServerFinished; the response handlers clear it again on failure.
        if (aClickedItem.name == "OkButtonDeckChoosing")
        {
            mClickedOk = true;
            mMainGameController.SelectDeck(mNumDeckClicked);

            // In the tutorial no request is sent, so leaving relies on mServerFinished being set
            // elsewhere, such as in StartState.
            if (mMainGameController.IsTutorialRunning() == false)
            {
                if (mMainGameController.GetGameStateToGoBack() == EGameState.Campaign)
                {
                    CallServerDoQuest(mMainGameController.GetPlayerCurrentSelectedDeck());
                }

                if (mMainGameController.GetGameStateToGoBack() == EGameState.BattlegroundMenu)
                {
                    SetBattlegroundDeck(mMainGameController.GetPlayerCurrentSelectedDeck(), mNumDeckClicked);
                }

                if (mMainGameController.GetGameStateToGoBack() == EGameState.BuildingDeck)
                {

                }
            }


            return;
        }

        if (aClickedItem.name == "BackButton")
        {
            mClickedGoBack = true;
            return;
        }

        if (aClickedItem.name == "DeleteButtonDeckChoosing")
        {
            // Deletes through the main controller using the current index, which is -1 if no
            // miniature was clicked.
            mMainGameController.DeleteDeck(mNumDeckClicked);
            return;
        }
    }


    public void SetBattlegroundDeck(string aDeck, int aNumber)
    {

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("deckUsedInBattlegrounds", aDeck);
        // The server gets a 1-based position, so slot 0 is sent as "1".
        data.Add("deckUsedInBattlegroundsPosition", (aNumber + 1).ToString());
        GamedoniaScripts.Run("setbattledeck", data, OnSetBattleDeckResponse);
        
    }



    public void OnSetBattleDeckResponse(bool aSuccess, object aResponseObject)
    {
        if (!aSuccess)
        {
            // On failure OK is undone so the screen stays put; on success mServerFinished lets
            // UpdateDeckChoosing move on.
            PrepareMessageErrorAndFadeOut("Unexpected Error", 5f, ease: EasingType.Linear);
            mClickedOk = false;
            return;
        }
        mServerFinished = true;
    }





    public void ClickedName(string aClickedName)
    {
        // Miniature names are numbered from 1, so "DeckMiniature3" selects list index 2 and deck
        // slot 2.
        for (int i = 1; i <= mDeckMiniatureList.Count; i++)
        {
            if (aClickedName == "DeckMiniature" + i.ToString())
            {
                if (mLastDeckSelected != -1)
                {
                    mDeckMiniatureList[mLastDeckSelected].SetSelected(false);
                }
                        
                mDeckMiniatureList[i - 1].SetSelected(true);
                mLastDeckSelected = i - 1;
                mNumDeckClicked = i - 1;

                ShowDeck(mPlayerDecks[i - 1]);
            }
        }
        
    }


    /// <summary>
    /// Polled each update; OK takes precedence over Back, and while OK waits on the server the
    /// state stays DeckChoosing.
    /// </summary>
    public EGameState UpdateDeckChoosing()
    {
        if (mClickedOk)
        {
            if (mServerFinished)
            {
                return mMainGameController.GetGameStateToGo();
            }
        }
        else if (mClickedGoBack)
        {
            return mMainGameController.GetGameStateToGoBack();
        }

        return EGameState.DeckChoosing;
    }
    
    public void CallServerDoQuest(string aPlayerDeck)
    {
        // Checked locally before any request: the quest's energy cost must not exceed current
        // energy, and the deck's captain must match one of the quest's two usable captains.
        if (mQuestInformation.GetQuest(mMainGameController.GetCurrentQuestFactionID()).GetQuestEnergyCost() > mMainGameController.GetEnergy())
        {
            PrepareMessageErrorAndFadeOut("Not enough energy", 5f, ease: EasingType.Linear);
            mClickedOk = false;
            return;
        }

        if (mQuestInformation.GetQuest(mMainGameController.GetCurrentQuestFactionID()).GetQuestUsableCaptain1() != GetCaptainFromDeck(aPlayerDeck)
            && mQuestInformation.GetQuest(mMainGameController.GetCurrentQuestFactionID()).GetQuestUsableCaptain2() != GetCaptainFromDeck(aPlayerDeck))
        {
            PrepareMessageErrorAndFadeOut("Incorrect Captain", 5f, ease: EasingType.Linear);
            mClickedOk = false;
            return;
        }
        // Both decks and the quest identity go to the server, which answers in
        // OnCampaignBattleResponse.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("playerDeck", aPlayerDeck);
        data.Add("opponentDeck", mQuestInformation.GetQuest(mMainGameController.GetCurrentQuestFactionID()).GetQuestEnemyDeck());
        data.Add("questNumber", mMainGameController.GetCurrentQuestNumber());
        data.Add("questFaction", mMainGameController.GetCurrentQuestFaction());
        GamedoniaScripts.Run("docampaignbattle", data, OnCampaignBattleResponse);
    }

    public void OnCampaignBattleResponse(bool aSuccess, object aResponseObject)
    {
        Dictionary<string, object> objectDict = aResponseObject as Dictionary<string, object>;
        if (!aSuccess || objectDict == null)
        {
            PrepareMessageErrorAndFadeOut("Unexpected Error", 5f, ease: EasingType.Linear);
            mClickedOk = false;
            return;
        }
        // The server repeats the energy check; only when it agrees is the returned energy
        // subtracted and the combat run.
        if (bool.Parse(objectDict["hasEnoughEnergy"].ToString()))
        {

            string playerDeck = objectDict["playerDeck"].ToString();
            string opponentDeck = objectDict["opponentDeck"].ToString();
            string randomString = objectDict["randomString"].ToString();
            int energy = int.Parse(objectDict["energyToSubstract"].ToString());


            mMainGameController.SubstractEnergy(energy);

            // Combat runs locally on the decks and string the server returned; a result of 1 leads
            // to a second request, any other result ends the server work at once.
            int battleResult = mMainGameController.DoCombat(
                playerDeck, 
                opponentDeck,
                randomString,
                true,
                mMainGameController.GetPlayerName(),
                mMainGameController.GetCurrentQuestOpponentName());

            Dictionary<string, object> data = new Dictionary<string, object>();
            if (battleResult == 1)
            {
                data.Add("Faction", mMainGameController.GetCurrentQuestFaction());
                data.Add("QuestNumber", mMainGameController.GetCurrentQuestNumber());

                // mServerFinished is set only in OnQuestBattleFinished, so the state waits for
                // this second reply.
                GamedoniaScripts.Run("finishbattlecampaign", data, OnQuestBattleFinished);
            }
            else
            {
                mServerFinished = true;
            }
        }
        else
        {
            PrepareMessageErrorAndFadeOut("Not enough energy [Server Response]", 5f, ease: EasingType.Linear);
            mClickedOk = false;

            mMainGameController.GetEnergy();
        }
    }

    void PrepareMessageErrorAndFadeOut(string aString, float aTime, EasingType ease)
    {
        // Stops any fade still running so a new message restarts from full opacity instead of two
        // fades fighting over the color.
        StopAllCoroutines();
        StartCoroutine(MessageErrorAndFadeOut(aString, aTime, ease));
    }

    IEnumerator MessageErrorAndFadeOut(string aMessageToShow, float time, EasingType ease = EasingType.Linear, System.Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;
        mWarnings.text = aMessageToShow;
        float t = 0;
        float lastTime = Time.realtimeSinceStartup;
        Color initialColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 1.0f);
        Color endColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 0.0f);
        while (t < 1f)
        {
            mWarnings.color = Color.Lerp(initialColor, endColor, easingFunction(t, ease));
            // Progress uses real time, so it advances even when the time scale is zero; with time
            // 5 and one second between frames, t grows by 0.2.
            t += (Time.realtimeSinceStartup - lastTime) / time;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
    }
     
    public void OnQuestBattleFinished(bool aSuccess, object aResponseObject)
    {
        // Rewards are handled whether or not the request succeeded, and the state is then allowed
        // to leave.
        mMainGameController.GetRewards(aSuccess, aResponseObject, true, "Quest Completed!");

        mServerFinished = true;
    }




    public void InitializeMiniatures()
    {
        for (int i = 0; i < mDeckMiniatureList.Count; i++)
        {
            mDeckMiniatureList[i].Initialize(this);
        }
    }

    public void StartState()
    {
        AllButtonsTo(true);
        AllDecksTo(true);
        AllClicksTo(false);
        mBackground.gameObject.SetActive(true);

        mWarnings.text = string.Empty;

        mServerFinished = false;

        // Going to deck building needs no server call, so the OK press can leave immediately.
        if (mMainGameController.GetGameStateToGo() == EGameState.BuildingDeck)
        {
            mServerFinished = true;
        }

        this.gameObject.SetActive(true);
    }

    public void EndState()
    {
        AllButtonsTo(false);
        AllMiniaturesAndCardsTo(false);
        AllClicksTo(false);
        mBackground.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void AllClicksTo(bool aValue)
    {
        mClickedOk = aValue;
        mClickedGoBack = aValue;
        mClickedDelete = aValue;
    }

    public void AllButtonsTo(bool aValue)
    {
        mOkButton.gameObject.SetActive(aValue);
        mGoBackButton.gameObject.SetActive(aValue);
        mDeleteButton.gameObject.SetActive(aValue);
        mWarnings.gameObject.SetActive(aValue);
    }

    public void AllDecksTo(bool aValue)
    {
        for (int i = 0; i < mPlayerDecks.Count; i++)
        {
            // Only the first character picks the miniature's captain, so "3*12*7*" shows Injros; a
            // first character matching no branch keeps the "Deck n" name but leaves the
            // miniature's active state unchanged.
            if (aValue && mPlayerDecks[i] != string.Empty)
            {
                mDeckMiniatureList[i].SetDeckName("Deck " + (i + 1).ToString());

                // An "L" slot appears as Injros during the tutorial, as "New Deck" when heading to
                // deck building, and is hidden otherwise.
                if (mPlayerDecks[i][0].ToString() == "L")
                {
                    if (mMainGameController.IsTutorialRunning() == true)
                    {
                        mDeckMiniatureList[i].SetCaptain(ECaptain.Injros);
                        mDeckMiniatureList[i].SetDeckName("Injros Deck");
                        mDeckMiniatureList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        if (mMainGameController.GetGameStateToGo() == EGameState.BuildingDeck)
                        {
                            mDeckMiniatureList[i].SetCaptain(ECaptain.None);
                            mDeckMiniatureList[i].SetDeckName("New Deck");
                            mDeckMiniatureList[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            mDeckMiniatureList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (mPlayerDecks[i][0].ToString() == "3")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Injros);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }
                else if (mPlayerDecks[i][0].ToString() == "4")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Nuala);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }
                else if (mPlayerDecks[i][0].ToString() == "2")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Vesth);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }
                else if (mPlayerDecks[i][0].ToString() == "1")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Tyedan);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }
                else if (mPlayerDecks[i][0].ToString() == "5")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Torgund);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }
                else if (mPlayerDecks[i][0].ToString() == "6")
                {
                    mDeckMiniatureList[i].SetCaptain(ECaptain.Dagaar);
                    mDeckMiniatureList[i].gameObject.SetActive(true);
                }

            }
            else
            {
                mDeckMiniatureList[i].gameObject.SetActive(false);
            }
        }
    }

    public void AllCardsTo(bool aValue)
    {
        for (int i = 0; i < mCardsToShow.Count; i++)
        {
            mCardsToShow[i].gameObject.SetActive(aValue);
        }
    }

    public void AllMiniaturesAndCardsTo(bool aValue)
    {
        AllDecksTo(aValue);
        AllCardsTo(aValue);
    }

    /// <summary>
    /// Reads the id before the first "*" and maps 1 to 6 to a captain, so "4*12*7*" gives Nuala; an
    /// empty or "L" deck also hides all cards and returns None.
    /// </summary>
    public ECaptain GetCaptainFromDeck(string aDeckPassed)
    {
        bool lIsCaptain = true; //Is captain

        if (aDeckPassed.Length <= 0)
        {
            AllCardsTo(false);
            return ECaptain.None;
        }

        if (aDeckPassed[0].ToString() == "L")
        {
            AllCardsTo(false);
            return ECaptain.None;
        }

        for (int i = 0; i < aDeckPassed.Length; i++)
        {
            if (aDeckPassed[i].ToString() == "*")
            {
                if (lIsCaptain)
                {
                    //We have the cards of the deck in a string, we get the first number that will be the captain's value, we just need to erase the comma
                    string lIdText = aDeckPassed.Substring(0, i + 1);
                    lIdText = lIdText.Replace("*", string.Empty);

                    // Throws if the text before the first "*" is not a number.
                    int lCaptainId = int.Parse(lIdText);

                    switch (lCaptainId)
                    {
                        case 1:
                            {
                                return ECaptain.Tyedan;
                            }

                        case 2:
                            {
                                return ECaptain.Vesth;
                            }

                        case 3:
                            {
                                return ECaptain.Injros;
                            }
                        case 4:
                            {
                                return ECaptain.Nuala;
                            }
                        case 5:
                            {
                                return ECaptain.Torgund;
                            }
                        case 6:
                            {
                                return ECaptain.Dagaar;
                            }
                    }

                    // Reached only for an id outside 1 to 6; the captain flag is then cleared, so
                    // the loop finds no captain and None is returned.
                    aDeckPassed = aDeckPassed.Remove(0, i + 1);
                    lIsCaptain = false;
                }
            }
        }

        return ECaptain.None;
    }

    //From here, tedious way of showing the card graphics
    public void ShowDeck(string aDeckCards)
    {
        //We first check all the comma placements to know the id of the card we are converting
        int lCardId = -1;
        // Next free slot in mCardsToShow.
        int j = 0;
        bool lIsCaptain = true; //Is captain

        if (aDeckCards.Length <= 0)
        {
            AllCardsTo(false);
            return;
        }

        if (aDeckCards[0].ToString() == "L")
        {
            AllCardsTo(false);
            return;
        }

        // Hides the previous deck's cards before this deck's cards are shown.
        AllCardsTo(false);

        for (int i = 0; i < aDeckCards.Length; i++)
        {
            if (aDeckCards[i].ToString() == "*")
            {
                if (lIsCaptain)
                {
                    // Drops the captain id and its "*", so cards begin at the front of the
                    // remaining string.
                    aDeckCards = aDeckCards.Remove(0, i + 1);
                    lIsCaptain = false;
                }
                else
                {

                    //We have the cards of the deck in a string, we get the first number that will be the card's value, we just need to erase the comma
                    string lIdText = aDeckCards.Substring(0, i + 1);
                    lIdText = lIdText.Replace("*", string.Empty);
                    // Throws if the text before a "*" is not a number; ids after the last "*" are
                    // never read, so every card id needs its trailing "*".
                    lCardId = int.Parse(lIdText);

                    aDeckCards = aDeckCards.Remove(0, i + 1);

                    mCardsToShow[j].SetCardValues(mCardsInformation.GetCard(lCardId));
                    mCardsToShow[j].gameObject.SetActive(true);

                    j++;
                }

                // The string was shortened, so the scan restarts; the loop's increment then
                // resumes at index 1. For "3*12*7*": the captain is dropped, leaving "12*7*"; "*"
                // at index 2 gives card 12, leaving "7*"; "*" at index 1 gives card 7.
                i = 0;
            }
        }
    }
}
