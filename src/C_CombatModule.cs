/*
 * Runs a whole two-player card match as a deterministic simulation and records every visible
 * change as a queue of animation steps that the animator plays afterwards. On the server path,
 * each random number comes from UnityEngine.Random and is appended to a dash-separated string. On
 * the client path, that string is handed back and consumed in the same order, so the same inputs
 * and the same call order give the same match. Every zone is a list of preallocated C_Card slots
 * in which an id of -1 marks an empty slot, and cards move between zones by copying values into
 * slots. DoCombat parses both decks, deals opening hands, then alternates DoTurn calls until a
 * loss or the turn limit sets mCombatEnded; InitializeModule must run first, since it builds the
 * slot lists everything else indexes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour so that it can start the animation coroutine; the simulation itself runs to
/// completion inside a single call and does not wait on frames.
/// </summary>
public class C_CombatModule : MonoBehaviour {

    //This is the combat module

    //I declare an instance to the CardsInformation
    private C_CardsInformation mCardsInformation;
    /// <summary>
    /// Optional: InitializeModule and DoCombat skip it when null, but EndCombat and
    /// DoTutorialCombat call it without a check.
    /// </summary>
    public C_GameAnimator mGameAnimator;

    //the lists of the game
    private List<C_Card> mPlayer1Deck;
    /// <summary>
    /// Each zone list is filled once with a fixed number of blank cards and never changes length.
    /// The insert and removal helpers keep occupied slots packed at the front: inserts take the
    /// first id -1 slot, and removals move the blanked object to the end. That is why code tests
    /// slot 0 to see whether a zone is empty, and why a random number below the occupied count can
    /// be used directly as a slot index.
    /// </summary>
    private List<C_Card> mPlayer2Deck;
    private List<C_Card> mPlayer1Discard;
    private List<C_Card> mPlayer2Discard;
    private List<C_Card> mPlayer1Hand;
    private List<C_Card> mPlayer2Hand;
    private List<C_Card> mPlayer1Battleground;
    private List<C_Card> mPlayer2Battleground;
    /// <summary>
    /// Animation steps in the order they happened. Each entry holds a value copy of the card taken
    /// when it was queued, so later changes to that card do not alter steps already in the list.
    /// </summary>
    private List<SAnimationStruct> mAnimationStructList;
    /// <summary>
    /// Steps played after the main list; filled only when a match ends (PlayerLostGame,
    /// GameIsADraw) or by the tutorial script.
    /// </summary>
    private List<SAnimationEndStruct> mAnimationEndStruct;

    /// <summary>
    /// Shared scratch card returned by the Pop helpers. The next pop overwrites its values, so a
    /// caller must place it or finish with it first. The Insert helpers copy it into a slot and
    /// rebind the caller's reference to that slot.
    /// </summary>
    private C_Card mFunctionReturningCard;

    /// <summary>
    /// Slot counts per zone, ten each. InitializeLists uses them to size the lists and
    /// RecycleCombatModule to bound its loops; once every slot of a zone is taken, inserts return
    /// -1 and the card is not placed.
    /// </summary>
    private int mMaxDeckSize = 10;
    private int mMaxDiscardSize = 10;
    private int mMaxBattlegroundSize = 10;
    private int mMaxHandSize = 10;

    private C_Database mDatabase;

    /// <summary>
    /// Dash-terminated list of raw random numbers, for example "4821-77-9003-". On the server each
    /// draw is appended; on the client the string is the server's record, and each draw removes its
    /// first field.
    /// </summary>
    private string mRandomNumberContainer;

    /// <summary>
    /// Set by PlayerLostGame or GameIsADraw. It ends the turn loop in DoCombat, the remaining
    /// phases in DoTurn and the ability loop in DoAbilities. Only RecycleCombatModule sets it back
    /// to false.
    /// </summary>
    private bool mCombatEnded;

    /// <summary>
    /// Holders filled by ParsePlayerDeckAndCaptain; their current life when DoCombat starts becomes
    /// each player's starting HP.
    /// </summary>
    private C_Card mPlayer1Captain;
    private C_Card mPlayer2Captain;

    /// <summary>
    /// Name labels written by DoCombatClient, so both must be assigned before that call.
    /// </summary>
    public tk2dTextMesh mPlayerName;
    public tk2dTextMesh mOpponentName;

	/// <summary>
	/// When true, DebugMe forwards messages to Debug.Log; GetRandomInt logs its zero case through
	/// Debug.Log directly either way.
	/// </summary>
	public bool mDebugging;

    // True only while DoCombatServer runs: each number is then drawn and recorded, not read.
    private bool mServer;

    /// <summary>
    /// Left empty; all setup happens in InitializeModule.
    /// </summary>
    public C_CombatModule()
    {

    }

    /// <summary>
    /// One-time setup: keeps the database and catalog, passes the animator its references when one
    /// is assigned, and builds every zone list with blank slots. Must run before DoCombatServer,
    /// DoCombatClient or RecycleCombatModule, which all index those lists directly.
    /// </summary>
    public void InitializeModule(C_Database aDatabase, C_CardsInformation aCardsInformation, C_MainGameController aMainGameController)
    {
        mDatabase = aDatabase;
        mCardsInformation = aCardsInformation;

        DebugMe("aixo haura d'anar fora del server!!!");

		// Without an assigned animator the module can still simulate; only the animation playback
		// is skipped later.
		if(mGameAnimator != null)
        {
            mGameAnimator.InitializeAnimator(aMainGameController, aCardsInformation);
        }

        mPlayer1Deck = new List<C_Card>();
        mPlayer2Deck = new List<C_Card>();
        mPlayer1Discard = new List<C_Card>();
        mPlayer2Discard = new List<C_Card>();
        mPlayer1Hand = new List<C_Card>();
        mPlayer2Hand = new List<C_Card>();
        mPlayer1Battleground = new List<C_Card>();
        mPlayer2Battleground = new List<C_Card>();
        mAnimationStructList = new List<SAnimationStruct>();
        mAnimationEndStruct = new List<SAnimationEndStruct>();

        // The scratch card and the two captain holders are created once here and reused for every
        // match; later code only copies values into them.
        mFunctionReturningCard = new C_Card();
        mFunctionReturningCard.InitializeLists();

        mPlayer1Captain = new C_Card();
        mPlayer1Captain.InitializeLists();
        mPlayer2Captain = new C_Card();
        mPlayer2Captain.InitializeLists();

        mRandomNumberContainer = string.Empty;

        // Must follow the list creation above, since it appends the blank slot cards to these new,
        // empty lists.
        InitializeLists();

        DebugMe("combat module initialized");
    }

    private void ResetRandomNumberContainer()
    {
        mRandomNumberContainer = string.Empty;
    }

    /// <summary>
    /// Appends one raw number plus a dash: "12-" with 305 becomes "12-305-", the format
    /// PopNumberFromRandomContainer splits on.
    /// </summary>
    private void AddNumberToRandomNumberContainer(int aNumToAdd)
    {
		DebugMe("+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ADDING NUMBER: " + aNumToAdd);
        mRandomNumberContainer = mRandomNumberContainer + aNumToAdd.ToString() + "-";
    }

    /// <summary>
    /// Server entry point: plays the whole match as player 1's client will, drawing and recording
    /// each random number, and returns the recorded string for the clients to replay.
    /// </summary>
    public string DoCombatServer(string aDeckPlayer1, string aDeckPlayer2)
    {
        // Clears the recorded string and every slot left by an earlier match, so the returned
        // record holds only this match's draws.
        RecycleCombatModule();
        // Switches PopNumberFromRandomContainer to drawing and recording; it is cleared right
        // after, so later client calls read from the string instead.
        mServer = true;
        // Always simulates with aImRealPlayer1 true. DoCombat's result value is discarded here;
        // only the record is returned.
        DoCombat(aDeckPlayer1, aDeckPlayer2, true);
        mServer = false;
        return mRandomNumberContainer;
    }

    /// <summary>
    /// Replays a match from the server's record and returns DoCombat's result: 0 when player 1's HP
    /// reached 0 or less, 1 when player 2's did, and 2 for a draw at the turn limit.
    /// </summary>
    public int DoCombatClient(string aDeckPlayer1, string aDeckPlayer2, string aRandomStack, bool aImPlayer1, string aPlayerName, string aOpponentName)
    {
        mPlayerName.text = aPlayerName;
        mOpponentName.text = aOpponentName;

        // Marks every slot empty by id only. RecycleCombatModule, which also resets abilities, the
        // animation lists and mCombatEnded, is not called on this path.
        ClearLists();

        ResetRandomNumberContainer();

        // The server's record replaces the container; each GetRandomInt call during DoCombat
        // removes its first field.
        mRandomNumberContainer = aRandomStack;

        return DoCombat(aDeckPlayer1, aDeckPlayer2, aImPlayer1);
    }

    /// <summary>
    /// Shared by server and client: parses both decks, deals, then plays alternating turns until
    /// mCombatEnded is set. Every random choice goes through GetRandomInt. For a recorded string to
    /// replay the same match, the sequence and arguments of those calls here and in every phase
    /// must stay identical on both sides.
    /// </summary>
    int DoCombat(string aDeckPlayer1, string aDeckPlayer2, bool aImRealPlayer1)
    {

        DebugMe("DO COMBAT");

        int lReturnValue = 0;

        // Fills the deck slots and captain holder from strings such as "5*12*7*". The method
        // returns string.Empty, so these locals are only logged.
        string lPlayer1DeckSerialized = ParsePlayerDeckAndCaptain(mPlayer1Deck, mPlayer1Captain, aDeckPlayer1);
        string lPlayer2DeckSerialized = ParsePlayerDeckAndCaptain(mPlayer2Deck, mPlayer2Captain, aDeckPlayer2);

        C_Card lPlayer1Captain = mPlayer1Captain;
        C_Card lPlayer2Captain = mPlayer2Captain;

        // With the default aIsMine of true, the lTurn argument alone picks the side: 1 puts the
        // captain on the hero side, 2 on the other.
        AddToAnimationList(EAnimationType.SetCaptain, 0, lPlayer1Captain, 1);
        AddToAnimationList(EAnimationType.SetCaptain, 0, lPlayer2Captain, 2);

        DebugMe("serialized deck 1 is: " + lPlayer1DeckSerialized);
        DebugMe("serialized deck 2 is: " + lPlayer2DeckSerialized);

        // The first number drawn in every match: GetRandomInt(2) yields 0 or 1, so startingPlayer
        // becomes 1 or 2. Any new draw placed before this one would shift which recorded number
        // every later draw reads.
        int startingPlayer = GetRandomInt(2);
        startingPlayer++;

        // Maps startingPlayer to the loop's active side: kept when aImRealPlayer1 is true, swapped
        // when it is false. Example: a recorded 7 gives 7 % 2 = 1 and startingPlayer 2, so on the
        // server, where aImRealPlayer1 is true, player 2 moves first.
        int lActivePlayer = 1;
        if (startingPlayer == 1)
        {
            if (aImRealPlayer1)
            {
                lActivePlayer = 1;
            }
            else
            {
                lActivePlayer = 2;
            }
        }
        if (startingPlayer == 2)
        {
            if (aImRealPlayer1)
            {
                lActivePlayer = 2;
            }
            else
            {
                lActivePlayer = 1;
            }
        }
        // Opening deal: the player who does not start draws two cards and the starter draws one,
        // because the starter draws again in TurnPhaseDrawCards. Each draw is skipped when deck
        // slot 0 is empty, which means the whole deck is empty.
        if (lActivePlayer == 1)
        {
            if (mPlayer2Deck[0].GetCardId() != -1)
            {
                // The pop returns the shared scratch copy. The animation snapshots it first, then
                // the insert copies it into the hand and rebinds lDrawnCard to that hand slot.
                // With empty hands, the positions 0, 0 and 1 given to the steps are exactly where
                // the cards land.
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer2Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 0, lDrawnCard, 2);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer2Hand);
            }

            if (mPlayer1Deck[0].GetCardId() != -1)
            {
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer1Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 0, lDrawnCard, 1);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer1Hand);
            }

            if (mPlayer2Deck[0].GetCardId() != -1)
            {
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer2Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 1, lDrawnCard, 2);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer2Hand);
            }
        }

        else
        {
            // Player 2 starts on this branch, so player 1 fills hand slots 0 and 1 and player 2
            // fills slot 0.
            if (mPlayer1Deck[0].GetCardId() != -1)
            {
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer1Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 0, lDrawnCard, 1);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer1Hand);
            }

            if (mPlayer1Deck[0].GetCardId() != -1)
            {
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer1Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 1, lDrawnCard, 1);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer1Hand);
            }

            if (mPlayer2Deck[0].GetCardId() != -1)
            {
                C_Card lDrawnCard = PopCardElementAndPutItAtTheEndOfTheList(mPlayer2Deck, 0);
                AddToAnimationList(EAnimationType.DrawCard, 0, lDrawnCard, 2);
                InsertCardInFirstAvailableSlot(ref lDrawnCard, mPlayer2Hand);
            }

        }

        DebugMe("starting player is : " + startingPlayer);

        bool lEndGame = false;

        // These locals are the authoritative HP values. They are passed by ref through every phase
        // and changed only in ModifyPlayerHP, which also writes them onto the captain cards.
        int lPlayer1HP = lPlayer1Captain.GetCurrentLife();
        int lPlayer2HP = lPlayer2Captain.GetCurrentLife();

        // Counts DoTurn calls, not rounds. It reaches 50 right after the 49th call, which ends the
        // match as a draw.
        int lTurnCounter = 1;
        while (!mCombatEnded)
        {
            // The arrow step carries the counter as its position and lActivePlayer as its turn
            // number, which selects the side it points to.
            AddToAnimationList(EAnimationType.Arrow, lTurnCounter, lPlayer1Captain, lActivePlayer);
            DebugMe("************ TURN " + lTurnCounter + " **************");
            if (lActivePlayer == 1)
            {
                // DoTurn always receives the active player's zones first and the defender's
                // second; on the other branch the HP refs and captains are swapped in the same
                // order.
                DoTurn(lActivePlayer, mPlayer1Deck, mPlayer1Hand, mPlayer1Discard, mPlayer1Battleground, mPlayer2Deck, mPlayer2Hand, mPlayer2Discard, mPlayer2Battleground, ref lPlayer1HP, ref lPlayer2HP, lPlayer1Captain, lPlayer2Captain);
                lActivePlayer = 2;
            }
            else
            {
                DoTurn(lActivePlayer, mPlayer2Deck, mPlayer2Hand, mPlayer2Discard, mPlayer2Battleground, mPlayer1Deck, mPlayer1Hand, mPlayer1Discard, mPlayer1Battleground, ref lPlayer2HP, ref lPlayer1HP, lPlayer2Captain, lPlayer1Captain);
                lActivePlayer = 1;
            }
            lTurnCounter++;
            if (lTurnCounter >= 50)
            {
                lEndGame = true;
                lReturnValue = 2;
                // Queued with lActivePlayer already switched to the side that would move next.
                GameIsADraw(lPlayer1Captain, true, lActivePlayer);
            }
            // HP changes only in ModifyPlayerHP, which already calls PlayerLostGame at 0 or less,
            // so these calls find mCombatEnded set and add nothing; the block mainly picks the
            // return value. Player 1 is checked first, so if both totals are 0 or less the result
            // is 0, and a loss in the same iteration as the turn limit overrides the 2.
            if (lPlayer1HP <= 0 || lPlayer2HP <= 0)
            {
                if (lPlayer1HP <= 0)
                {
                    lReturnValue = 0;
                    PlayerLostGame(lPlayer1Captain, true, lActivePlayer);
                }
                else
                {
                    lReturnValue = 1;
                    PlayerLostGame(lPlayer2Captain, false, lActivePlayer);
                }
            }



            DebugMe("************ END TURN " + (lTurnCounter - 1) + " **************");
        }

        DebugMe("random stack: " + mRandomNumberContainer);

        // Animations start only after the whole simulation is done. The object is activated first
        // because StartCoroutine needs an active GameObject. The server has no animator.
        if (mGameAnimator != null)
        {
            gameObject.SetActive(true);
            StartCoroutine(mGameAnimator.DoAllAnimations(mAnimationStructList, mAnimationEndStruct));
        }


        return lReturnValue;
    }

    /// <summary>
    /// Runs the phases in a fixed order and stops as soon as one of them ends the match. lTurn here
    /// is the active player's number (1 or 2), not the turn counter; every phase passes it on to
    /// AddToAnimationList, which uses it to pick the screen side.
    /// </summary>
    void DoTurn(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground, 
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        )
    {

        TurnPhaseDoCaptainAbilities(lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
            aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
            ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }

        TurnPhaseReduceCosts( lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
            aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP,  ref aDefendingPlayerHP,  aActivePlayerCaptain,  aDefendingPlayerCaptain
            );
        if (mCombatEnded) { return; }

        TurnPhaseDrawCards(lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
            aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
            ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }

        TurnPhasePlayCreatures(lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
             aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }

        TurnPhasePlaySpells(lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
            aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP, ref aDefendingPlayerHP,  aActivePlayerCaptain,  aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }


        TurnPhaseDoCreatureAbilities(lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
             aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain,  aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }

        TurnPhaseAttack(lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
             aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP, ref aDefendingPlayerHP,  aActivePlayerCaptain,  aDefendingPlayerCaptain);
        if (mCombatEnded) { return; }

        TurnPhaseEndTurn(lTurn,  aActivePlayerDeck,  aActivePlayerHand,  aActivePlayerDiscard,  aActivePlayerBattleground, 
             aDefendingPlayerDeck,  aDefendingPlayerHand,  aDefendingPlayerDiscard,  aDefendingPlayerBattleground, 
            ref aActivePlayerHP, ref aDefendingPlayerHP,  aActivePlayerCaptain,  aDefendingPlayerCaptain);
    }

    /// <summary>
    /// Fires the active captain's NormalTiming abilities on each of its owner's turns, before costs
    /// drop. Position 0 and a null opposing card are passed, so StunFrontEnemy and PoisonFrontEnemy
    /// do nothing for a captain.
    /// </summary>
    void TurnPhaseDoCaptainAbilities(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        DebugMe("---Turn Phase Do Captain Abilities---");

        DoAbilities(aActivePlayerCaptain, lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
            aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
            ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain, EWhenAbilitiesGetFired.NormalTiming, null, 0);

        DebugMe("---End Turn Phase Do Captain Abilities---");
    }

    /// <summary>
    /// Each occupied hand slot loses 1 cost per turn of its owner, with no floor, so cost can go
    /// below 0. The reduction comes before the draw, so a cost-1 card drawn this turn is not
    /// reduced yet. It drops to 0 on its owner's next turn and is played in that same turn.
    /// </summary>
    void TurnPhaseReduceCosts(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        DebugMe("---Turn Phase Reduce Costs---");

        for (int i = 0; i < aActivePlayerHand.Count; i++)
        {
            if (aActivePlayerHand[i].GetCardId() != -1)
            {
                aActivePlayerHand[i].SetCurrentCost(aActivePlayerHand[i].GetCurrentCost() - 1);
                AddToAnimationList(EAnimationType.ReduceCost, i, aActivePlayerHand[i], lTurn);
            }
        }

        DebugMe("---End Turn Phase Reduce Costs---");
    }

    /// <summary>
    /// Draws the top card (slot 0) into the first free hand slot. When the hand is full, the insert
    /// returns -1: the card has already left the deck, is placed nowhere, and the draw step is
    /// queued with position -1.
    /// </summary>
    void TurnPhaseDrawCards(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        if (aActivePlayerDeck[0].GetCardId() != -1)
        {
            C_Card lCard = PopCardElementAndPutItAtTheEndOfTheList(aActivePlayerDeck, 0);

            if (lCard.GetCardId() != -1)
            {
                int lPosition = InsertCardInFirstAvailableSlot(ref lCard, aActivePlayerHand);
                AddToAnimationList(EAnimationType.DrawCard, lPosition, lCard, lTurn);
            }
        }
    }

    /// <summary>
    /// Plays, in hand order, every creature whose cost is 0 or less, so several can enter in one
    /// turn. Each played creature is flagged as entered this turn and gets the captain's static
    /// bonus. It then fires its CreatureEnterGame abilities against the enemy card in the same lane
    /// index.
    /// </summary>
    void TurnPhasePlayCreatures(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){

        for (int i = 0; i < aActivePlayerHand.Count; i++ )
        {
            if (aActivePlayerHand[i].GetCardId() != -1 && aActivePlayerHand[i].GetCardType() == ECardType.Creature && aActivePlayerHand[i].GetCurrentCost() <= 0)
            {
                DebugMe("going to play creature: [" + aActivePlayerHand[i].GetCardId() + "] whois hand position is: " + i);
                // Popping shifts the later hand slots left by one, so i-- makes the loop look at
                // the same index again, which now holds the next card. The RemoveFromHand step
                // uses the index from before the shift.
                C_Card lCreatureCard = PopCardElementAndPutItAtTheEndOfTheList(aActivePlayerHand, i);
                AddToAnimationList(EAnimationType.RemoveFromHand, i, lCreatureCard, lTurn);
                i--;
                // A full battleground returns -1 and leaves lCreatureCard pointing at the scratch
                // card. The flag and bonus below then land on that scratch copy, and the creature
                // is not placed.
                int lPositionToInsert = InsertCardInFirstAvailableSlot(ref lCreatureCard, aActivePlayerBattleground);
                // The flag keeps the creature out of this turn's ability and attack phases.
                // TurnPhaseEndTurn clears it, so the creature acts from its owner's next turn on.
                lCreatureCard.SetEnteredGameThisTurn(true);

                // Applied before the PlayCreature step is queued, so that step's snapshot already
                // shows the bonused stats.
                AddStaticBonusesToCreature(lCreatureCard, aActivePlayerCaptain, aDefendingPlayerCaptain, lTurn);

                DebugMe(aActivePlayerBattleground[0].GetEnteredGameThisTurn().ToString());
                if (lPositionToInsert != -1)
                {
                    AddToAnimationList(EAnimationType.PlayCreature, lPositionToInsert, lCreatureCard, lTurn);
                    // Lanes are matched by index: the card in the same slot on the defending
                    // battleground is passed as the opposing card.
                    DoAbilities(lCreatureCard, lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground, 
                        aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground, 
                        ref aActivePlayerHP, ref aDefendingPlayerHP,  aActivePlayerCaptain, aDefendingPlayerCaptain
                        , EWhenAbilitiesGetFired.CreatureEnterGame, aDefendingPlayerBattleground[lPositionToInsert], lPositionToInsert);
                }
            }
        }
    }

    /// <summary>
    /// Plays, in hand order, every spell whose cost is 0 or less. This runs after creatures, so
    /// spells already see the creatures played this turn. Each spell goes to the top of the discard
    /// and fires all of its abilities, since DoAbilities ignores timing for spells.
    /// </summary>
    void TurnPhasePlaySpells(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        DebugMe("---Turn Phase Play Spells---");

        for (int i = 0; i < aActivePlayerHand.Count; i++)
        {
            if (aActivePlayerHand[i].GetCardId() != -1 && aActivePlayerHand[i].GetCardType() == ECardType.Spell && aActivePlayerHand[i].GetCurrentCost() <= 0)
            {
                DebugMe("going to play spell: [" + aActivePlayerHand[i].GetCardId() + "] whois hand position is: " + i);
                C_Card lSpellCard = PopCardElementAndPutItAtTheEndOfTheList(aActivePlayerHand, i);
                AddToAnimationList(EAnimationType.RemoveFromHand, i, lSpellCard, lTurn);
                i--;
                // The played copy, with its reduced cost, is replaced by a card fetched from the
                // catalog before it goes to the discard.
                lSpellCard = mCardsInformation.GetCard(lSpellCard.GetCardId());
                // Stack mode puts the spell at discard slot 0 but returns the index of the
                // previously first empty slot, which is how many cards the discard held before.
                // That count is what the PlaySpell step and DoAbilities receive as the spell's
                // position.
                int lPosition = InsertCardInFirstSlotStackMode(ref lSpellCard, aActivePlayerDiscard);
                // With a full discard nothing is inserted and the spell's abilities never fire;
                // the Discard step below is still queued, with position -1.
                if (lPosition != -1)
                {
                    AddToAnimationList(EAnimationType.PlaySpell, lPosition, lSpellCard, lTurn);
                    DoAbilities(lSpellCard, lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
                        aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
                        ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain, EWhenAbilitiesGetFired.NormalTiming, null, lPosition);
                }
                AddToAnimationList(EAnimationType.Discard, lPosition, lSpellCard, lTurn);
            }
        }

        DebugMe("---End Turn Phase Play Spells---");
    }

    /// <summary>
    /// For each creature that did not enter this turn, DoAlteredStates runs first, then the
    /// creature's NormalTiming abilities unless it is stunned. Life is not checked here or in the
    /// attack phase: a creature at 0 or less keeps acting until CleanBattlegrounds removes it after
    /// the attacks.
    /// </summary>
    void TurnPhaseDoCreatureAbilities(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        for (int i = 0; i < aActivePlayerBattleground.Count; i++)
        {
            // Creatures that entered this turn are skipped; their NormalTiming abilities wait for
            // their owner's next turn.
            if (aActivePlayerBattleground[i].GetCardId() != -1 && aActivePlayerBattleground[i].GetEnteredGameThisTurn() == false)
            {
                // The opposing card is the defender's card in the same slot index i.
                bool lDoAbilities = DoAlteredStates(aActivePlayerBattleground[i], lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
                    aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
                    ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain, EWhenAbilitiesGetFired.NormalTiming, aDefendingPlayerBattleground[i], i);
                DebugMe("Creature: " + aActivePlayerBattleground[i].GetCardId() + " going to do his abilities: " + aActivePlayerBattleground[i].GetAbilities());

                if (lDoAbilities == true){
                    DoAbilities(aActivePlayerBattleground[i], lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
                        aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
                        ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain, EWhenAbilitiesGetFired.NormalTiming, aDefendingPlayerBattleground[i], i);
                }

            }
        }
    }

    /// <summary>
    /// Each eligible creature attacks the card in the same slot on the other side, or the enemy
    /// captain when that slot is empty. A stunned creature loses its stun instead of attacking.
    /// Defenders at 0 life or less still block their lane, because removal only happens in
    /// CleanBattlegrounds at the end of this phase.
    /// </summary>
    void TurnPhaseAttack(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){
        bool lChangePositions = false;
        //attack
        for (int i = 0; i < aActivePlayerBattleground.Count; i++)
        {
            if (aActivePlayerBattleground[i].GetCardId() != -1)
            {
                DebugMe("entered game this turn[" + i + "]" + aActivePlayerBattleground[i].GetEnteredGameThisTurn());
            }
            if (aActivePlayerBattleground[i].GetCardId() != -1 && aActivePlayerBattleground[i].GetEnteredGameThisTurn() == false)
            {
                if (CheckIfIncapacitated(aActivePlayerBattleground[i]) == false)
                {
                    // The first attacker in slots 5 to 9 queues one MoveCamera step with position
                    // 1. After the loop, a MoveCamera step with position 0 follows, but only if
                    // that first step was queued.
                    if (i > 4 && !lChangePositions)
                    {
                        lChangePositions = true;
                        AddToAnimationList(EAnimationType.MoveCamera, 1, aActivePlayerBattleground[i], lTurn);
                    }
                    // The defender's slot i is passed whether occupied or not; Attack tells card
                    // from captain by its id.
                    Attack(aActivePlayerBattleground[i], aDefendingPlayerBattleground[i], ref aActivePlayerHP, ref aDefendingPlayerHP, i, lTurn, aActivePlayerCaptain, aDefendingPlayerCaptain);
                }
                else
                {
                    RemoveStun(aActivePlayerBattleground[i]);
                }
                // A loss returns at once, so the remaining attacks, the closing camera move and
                // CleanBattlegrounds are skipped. PlayerLostGame has already run inside
                // ModifyPlayerHP by then, so this call adds nothing.
                if (aDefendingPlayerHP <= 0)
                {
                    PlayerLostGame(aDefendingPlayerCaptain, false, lTurn);
                    DebugMe("Combat ended");
                    return;
                }
                if (aActivePlayerHP <= 0)
                {
                    PlayerLostGame(aActivePlayerCaptain, true, lTurn);
                    DebugMe("Combat ended!");
                    return;
                }
            }
        }
        if (lChangePositions)
        {
            AddToAnimationList(EAnimationType.MoveCamera, 0, aActivePlayerBattleground[0], lTurn);
        }

        //clean battlegrounds
        CleanBattlegrounds(aActivePlayerBattleground, aDefendingPlayerBattleground, aActivePlayerDiscard, aDefendingPlayerDiscard, lTurn);
    }

    /// <summary>
    /// Clears the entered-this-turn flag on every creature on both sides, so creatures played or
    /// created this turn act on their owner's next turn.
    /// </summary>
    void TurnPhaseEndTurn(int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain
        ){

        for (int i = 0; i < aActivePlayerBattleground.Count; i++)
        {
            if (aActivePlayerBattleground[i].GetCardId() != -1)
            {
                EndSelfTurnEffects(aActivePlayerBattleground[i]);
            }
        }
        for (int i = 0; i < aDefendingPlayerBattleground.Count; i++)
        {
            if (aDefendingPlayerBattleground[i].GetCardId() != -1)
            {
                EndOpposingPlayerTurnEffects(aDefendingPlayerBattleground[i]);
            }
        }
    }

    void EndSelfTurnEffects(C_Card aActiveCardEndTurn)
    { 
        aActiveCardEndTurn.SetEnteredGameThisTurn(false);
    }

    void EndOpposingPlayerTurnEffects(C_Card aDefenderCardEndTurn)
    {
        aDefenderCardEndTurn.SetEnteredGameThisTurn(false);
    }

    /// <summary>
    /// Copies the slot's values into the shared scratch card before blanking it; swapping these two
    /// steps would copy an id of -1. Example: popping index 1 of [A,B,C,-,…] returns a copy of B
    /// and leaves [A,C,-,…], with B's old object, now blank, at the end.
    /// </summary>
    C_Card PopCardElementAndPutItAtTheEndOfTheList(List<C_Card> aListToPop, int aElementPosition)
    {
        DebugMe("element position: " + aElementPosition);
        mFunctionReturningCard.CopyCardValues(aListToPop[aElementPosition]);
        PutElementAtTheEndOfTheList(aListToPop, aElementPosition);
        return mFunctionReturningCard;
    }

    /// <summary>
    /// Picks a random occupied slot; since occupied slots are packed at the front, a number below
    /// the occupied count is a valid slot index. With no cards, GetRandomInt(0) returns -1 without
    /// using a random number, and the scratch card comes back with id -1, which every caller
    /// checks.
    /// </summary>
    C_Card PopRandomCardElementAndPutItAtTheEndOfTheList(List<C_Card> aListToPop)
    {
        int lNrOfCardsInList = 0;
        for (int i = 0; i < aListToPop.Count; i++)
        {
            if (aListToPop[i].GetCardId() != -1)
            {
                lNrOfCardsInList++;
            }
        }

        int lRandom = GetRandomInt(lNrOfCardsInList);
        if (lRandom != -1)
        {
            return PopCardElementAndPutItAtTheEndOfTheList(aListToPop, lRandom);
        }
        else
        {
            mFunctionReturningCard.SetCardId(-1);
        }

        return mFunctionReturningCard;
    }

    /// <summary>
    /// Picks the k-th card of the given type, counting only matching occupied slots. Example:
    /// discard [Spell, Creature, Spell, Creature] with type Creature has two matches, and a draw of
    /// 1 selects slot 3. With no match, GetRandomInt returns -1, which never equals the counter, so
    /// the scratch card comes back with id -1.
    /// </summary>
    C_Card PopRandomCardElementOfChosenTypeAndPutItAtTheEndOfTheList(List<C_Card> aListToPop, ECardType aCardType)
    {

        int lNrOfCardsInList = 0;
        for (int i = 0; i < aListToPop.Count; i++)
        {
            if (aListToPop[i].GetCardId() != -1 && aListToPop[i].GetCardType() == aCardType)
            {
                lNrOfCardsInList++;
            }
        }

        int lRandom = GetRandomInt(lNrOfCardsInList);
        int lCounter = 0;
        for (int i = 0; i < aListToPop.Count; i++)
        {
            if (aListToPop[i].GetCardId() != -1 && aListToPop[i].GetCardType() == aCardType)
            {
                if (lRandom == lCounter){
                    return PopCardElementAndPutItAtTheEndOfTheList(aListToPop, i);
                }
                lCounter++;
            }
        }
        mFunctionReturningCard.SetCardId(-1);
        return mFunctionReturningCard;
    }

    /// <summary>
    /// Copies the card into the first empty slot, then points the caller's reference at that slot
    /// object. Later changes made through the reference, such as flags or bonuses, then reach the
    /// placed card instead of the scratch or catalog card. Returns the slot index, or -1 with the
    /// reference unchanged when every slot is taken.
    /// </summary>
    int InsertCardInFirstAvailableSlot(ref C_Card aCardToInsert, List<C_Card> aListToInsert)
    {
        int lReturningPosition = -1;
        for (int i = 0; i < aListToInsert.Count && lReturningPosition == -1; i++)
        {

            if (aListToInsert[i].GetCardId() == -1)
            {
                aListToInsert[i].CopyCardValues(aCardToInsert);
                lReturningPosition = i;
                aCardToInsert = aListToInsert[i];
            }
        }

        if (lReturningPosition == -1)
        {
            DebugMe("Error, no slot in hand! (carta perduda, no pot robar carta si tens mes de 10 a la ma");
        }

        return lReturningPosition;
    }

    /// <summary>
    /// Inserts at the top: finds the first empty slot p, moves slots p-1 down to 0 up one place
    /// each, then writes the card into slot 0, and returns p, not 0. Example: [X,Y,-,…] gives p =
    /// 2, then slot 2 = Y, slot 1 = X and slot 0 = the new card, and 2 is returned. When the list
    /// is full nothing moves and -1 is returned.
    /// </summary>
    int InsertCardInFirstSlotStackMode(ref C_Card aCardToInsert, List<C_Card> aListToInsert)
    {
        int lReturningPosition = -1;
        int i = 0;
        for (; i < aListToInsert.Count && lReturningPosition == -1; i++)
        {

            if (aListToInsert[i].GetCardId() == -1)
            {
                lReturningPosition = i;
            }
        }
        // The loop increments i once more after finding the slot, so i ends at p + 1; this step
        // brings it back to p before the shift.
        i--;
		
		if(lReturningPosition != -1){
        
	        // Copies run from the top down so that no card is overwritten before it has been moved
	        // up.
	        for (; i > 0; i--)
	        {
	            aListToInsert[i].CopyCardValues(aListToInsert[i - 1]);
	        }
	        aListToInsert[0].CopyCardValues(aCardToInsert);
	        aCardToInsert = aListToInsert[0];
		}

        if (lReturningPosition == -1)
        {
            DebugMe("Error, no slot in hand! (carta perduda, no pot robar carta si tens mes de 10 a la ma");
        }

        return lReturningPosition;
    }

    /// <summary>
    /// Blanks the same object and moves it to the end rather than creating a new one. List length
    /// therefore stays fixed, slot objects are reused, and later slots shift left by one.
    /// </summary>
    void PutElementAtTheEndOfTheList(List<C_Card> aListToOperate, int aElementPosition)
    {
        C_Card lElementToPutAtTheEnd = aListToOperate[aElementPosition];
        lElementToPutAtTheEnd.SetCardId(-1);
        aListToOperate.RemoveAt(aElementPosition);
        aListToOperate.Add(lElementToPutAtTheEnd);
    }

    /// <summary>
    /// Applies status entries before a creature's abilities. Each Poisoned entry costs 1 life
    /// regardless of its level. The first Stunned entry returns false at once, so entries after it,
    /// poison included, are not processed that turn. Returns true when the creature may use its
    /// abilities.
    /// </summary>
    private bool DoAlteredStates(C_Card aCardToPlay, int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain, EWhenAbilitiesGetFired lTiming, C_Card aOpposingCard, int aCardPosition)
    {
        for (int i = 0; i < aCardToPlay.GetAbilities().Count; i++)
        {
                switch(aCardToPlay.GetAbilities()[i].sAbility)
                {
                    case EAbilities.Poisoned:
                        TakeDamageCard(aCardToPlay, aCardToPlay, 1, aCardPosition, lTurn, EDamageType.CreatureEffect, true);
                        break;
                    case EAbilities.Stunned:
                        return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when any Stunned entry is present; the attack phase uses it to decide between attacking
    /// and removing the stun.
    /// </summary>
    private bool CheckIfIncapacitated(C_Card aCardToCheck)
    {
        for (int i = 0; i < aCardToCheck.GetAbilities().Count; i++)
        {
            switch (aCardToCheck.GetAbilities()[i].sAbility)
            {
                case EAbilities.Stunned:
                    return  true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes every Stunned entry, so a stun blocks a single attack.
    /// </summary>
    private void RemoveStun(C_Card aCardToRemoveStun)
    {
        aCardToRemoveStun.RemoveAbilitiesOfType(EAbilities.Stunned);
    }

    /// <summary>
    /// Dispatches each ability entry of a card. Non-spell cards fire only entries whose timing
    /// equals lTiming, while spells fire every entry, and the loop stops once mCombatEnded is set.
    /// aCardPosition is the acting card's slot, used for its animations and for Regenerate.
    /// aOpposingCard is the defender's card in the same lane, or null for captains and spells.
    /// sAbilityLevel means an amount, a count or a card id depending on the entry.
    /// </summary>
    void DoAbilities(C_Card aCardToPlay, int lTurn, List<C_Card> aActivePlayerDeck, List<C_Card> aActivePlayerHand, List<C_Card> aActivePlayerDiscard, List<C_Card> aActivePlayerBattleground,
        List<C_Card> aDefendingPlayerDeck, List<C_Card> aDefendingPlayerHand, List<C_Card> aDefendingPlayerDiscard, List<C_Card> aDefendingPlayerBattleground,
        ref int aActivePlayerHP, ref int aDefendingPlayerHP, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain, EWhenAbilitiesGetFired lTiming, C_Card aOpposingCard, int aCardPosition)
    {
        for (int i = 0; i < aCardToPlay.GetAbilities().Count && !mCombatEnded; i++){

            if (aCardToPlay.GetCardType() != ECardType.Spell)
            {
                if (aCardToPlay.GetAbilities()[i].sAbilityTiming != lTiming)
                {
                    continue;
                }
            }
            switch(aCardToPlay.GetAbilities()[i].sAbility)
            {
                // sAbilityLevel is the catalog id of the creature to create. It joins the active
                // battleground flagged as entered this turn and fires its own CreatureEnterGame
                // abilities recursively, and unlike a creature played from hand it gets no static
                // bonus. With a full battleground nothing is placed and no enter abilities run.
                case EAbilities.CreateCreature:
                    {
                        int lCreatureIdToCreate = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                        C_Card lCreatureToCreate = mCardsInformation.GetCard(lCreatureIdToCreate);
                        int lPositionToInsert = InsertCardInFirstAvailableSlot(ref lCreatureToCreate, aActivePlayerBattleground);

                        lCreatureToCreate.SetEnteredGameThisTurn(true);
                        if (lPositionToInsert != -1)
                        {
                            AddToAnimationList(EAnimationType.PlayCreature, lPositionToInsert, lCreatureToCreate, lTurn);
                            DoAbilities(lCreatureToCreate, lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
                                aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
                                ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain
                            , EWhenAbilitiesGetFired.CreatureEnterGame, aDefendingPlayerBattleground[lPositionToInsert], lPositionToInsert);
                        }
                    }
                    break;
                // Same as CreateCreature, but the id is looked up in the token table.
                case EAbilities.CreateToken:
                    {
                        int lCreatureIdToCreate = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                        C_Card lCreatureToCreate = mCardsInformation.GetToken(lCreatureIdToCreate);
                        int lPositionToInsert = InsertCardInFirstAvailableSlot(ref lCreatureToCreate, aActivePlayerBattleground);

                        lCreatureToCreate.SetEnteredGameThisTurn(true);
                        if (lPositionToInsert != -1)
                        {
                            AddToAnimationList(EAnimationType.PlayCreature, lPositionToInsert, lCreatureToCreate, lTurn);
                            DoAbilities(lCreatureToCreate, lTurn, aActivePlayerDeck, aActivePlayerHand, aActivePlayerDiscard, aActivePlayerBattleground,
                                aDefendingPlayerDeck, aDefendingPlayerHand, aDefendingPlayerDiscard, aDefendingPlayerBattleground,
                                ref aActivePlayerHP, ref aDefendingPlayerHP, aActivePlayerCaptain, aDefendingPlayerCaptain
                            , EWhenAbilitiesGetFired.CreatureEnterGame, aDefendingPlayerBattleground[lPositionToInsert], lPositionToInsert);
                        }
                    }
                    break;
                // Repeats sAbilityLevel times: a random discard card goes into the first free deck
                // slot, behind any cards still there, so it is drawn after them. Each repeat uses
                // one random number while the discard holds cards; once the discard is empty, the
                // remaining repeats draw no numbers.
                case EAbilities.CardsFromDiscardToDeck:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementAndPutItAtTheEndOfTheList(aActivePlayerDiscard);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerDeck);
                            }
                        }
                    }
                    break;
                // As above, but the card goes to the first free hand slot, and no draw step is
                // queued.
                case EAbilities.CardsFromDiscardToHand:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementAndPutItAtTheEndOfTheList(aActivePlayerDiscard);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerHand);
                            }
                        }
                    }
                    break;
                // As CardsFromDiscardToDeck, but only creatures are eligible.
                case EAbilities.CreaturesFromDiscardToDeck:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementOfChosenTypeAndPutItAtTheEndOfTheList(aActivePlayerDiscard, ECardType.Creature);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerDeck);
                            }
                        }
                    }
                    break;
                // Creatures only, into the hand.
                case EAbilities.CreaturesFromDiscardToHand:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementOfChosenTypeAndPutItAtTheEndOfTheList(aActivePlayerDiscard, ECardType.Creature);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerHand);
                            }
                        }
                    }
                    break;
                // Targets are the enemy creatures plus the enemy captain, which lTargetNr counts
                // in advance by starting at 1. Draws below the creature count pick creature slots,
                // and the last index picks the captain. Example: 3 enemy creatures give lTargetNr
                // 4, so a 3 hits the captain and a 1 hits slot 1. The count is never 0, so a
                // number is always drawn.
                case EAbilities.DoDamageRandomEnemy:
                    {
                        DebugMe("do damage random enemy");
                        //faig seleccio random amb un random container
                        int lTargetNr = 1;

                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget
                        if (lRandom != -1)
                        {
                            if (lRandom == lTargetNr - 1)
                            {
                                ModifyPlayerHP(aDefendingPlayerCaptain, ref aDefendingPlayerHP, -aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), false);
                            }
                            else
                            {
                                // The DamageEnemy step is queued before the acting card's
                                // DoAbility step and the damage itself.
                                AddToAnimationList(EAnimationType.DamageEnemy, lRandom, aDefendingPlayerBattleground[lRandom], lTurn, false);
                                TakeDamageCardAbility(aDefendingPlayerBattleground[lRandom], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                            }
                        }
                    }
                    break;
                // Same layout on the active side, with own creatures first and the own captain
                // last, so this ability can damage, and even defeat, its own player.
                case EAbilities.DoDamageRandomAlly:
                    {
                        //faig seleccio random amb un random container
                        int lTargetNr = 0;

                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }
                        // The captain is counted after the creatures, which makes it the last
                        // index.
                        lTargetNr++;
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget
                        if (lRandom != -1)
                        {
                            if (lRandom == lTargetNr - 1)
                            {
                                ModifyPlayerHP(aActivePlayerCaptain, ref aActivePlayerHP, -aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), true);
                            }
                            else
                            {
                                TakeDamageCardAbility(aActivePlayerBattleground[lRandom], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                            }
                        }
                    }
                    break;
                // Numbers both sides in one range: own creatures, own captain, enemy creatures,
                // enemy captain. Example with 2 own and 3 enemy creatures: 0–1 are own slots, 2 is
                // the own captain and lActiveSideTargetNr is 3. Then 3–5 are enemy slots 0–2 after
                // subtracting 3, and 6 is the enemy captain, from an lTargetNr of 7.
                case EAbilities.DoDamageRandomCharacter:
                    {
                        //faig seleccio random amb un random container
                        int lTargetNr = 1;//als meus

                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }

                        int lActiveSideTargetNr = lTargetNr;

                        lTargetNr++;
                        //enemics
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget/enemic
                        if (lRandom != -1)
                        {
                            if (lRandom < lActiveSideTargetNr)
                            {
                                //my side
                                if (lRandom == lActiveSideTargetNr - 1)
                                {
                                    ModifyPlayerHP(aActivePlayerCaptain, ref aActivePlayerHP, -aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), true);
                                }
                                else
                                {
                                    TakeDamageCardAbility(aActivePlayerBattleground[lRandom], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                                }
                            }
                            else
                            {//enemy side
                                if (lRandom == lTargetNr - 1)
                                {
                                    ModifyPlayerHP(aDefendingPlayerCaptain, ref aDefendingPlayerHP, -aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), false);
                                }
                                else
                                {
                                    TakeDamageCardAbility(aDefendingPlayerBattleground[lRandom - lActiveSideTargetNr], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom - lActiveSideTargetNr, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                                }
                            }
                        }

                    }
                    break;
                // Same target layout as DoDamageRandomEnemy, healing instead; ModifyPlayerHP caps
                // the captain's HP at its maximum.
                case EAbilities.DoHealRandomEnemy:
                    {
                        //faig seleccio random amb un random container
                        int lTargetNr = 1;//mes un que es el jefe

                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget
                        if (lRandom != -1)
                        {
                            if (lRandom == lTargetNr - 1)
                            {
                                ModifyPlayerHP(aDefendingPlayerCaptain, ref aDefendingPlayerHP, aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), false);
                            }
                            else
                            {
                                HealDamageCard(aDefendingPlayerBattleground[lRandom], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                            }
                        }
                    }
                    break;
                // Heals the card at aCardPosition on the active battleground by the level, between
                // the Regenerate and UpdateStats steps.
                case EAbilities.Regenerate:
                    {
                        AddToAnimationList(EAnimationType.Regenerate, aCardPosition, aCardToPlay, lTurn);
                        HealDamageCard(aActivePlayerBattleground[aCardPosition], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardPosition, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                        AddToAnimationList(EAnimationType.UpdateStats, aCardPosition, aCardToPlay, lTurn);
                    }
                    break;
                // Only damaged targets count: creatures below full life, plus the captain as the
                // last index if it is below full. Example: slots 0 and 2 damaged, slot 1 full and
                // the captain damaged give lTargetNr 3. A 2 heals the captain, and a 1 is found by
                // the counting loop below as the second damaged creature, slot 2. With nothing
                // damaged, no number is drawn.
                case EAbilities.DoHealRandomAlly:
                    {
                        //faig seleccio random amb un random container
                        int lTargetNr = 0;
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1 && aActivePlayerBattleground[j].GetCurrentLife() < aActivePlayerBattleground[j].GetLife())
                            {
                                lTargetNr++;
                            }
                        }
                        if (aActivePlayerCaptain.GetCurrentLife() < aActivePlayerCaptain.GetLife())
                        {
                            lTargetNr++;
                        }
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget
                        if (lRandom != -1)
                        {
                            // The extra captain test makes the last index mean a creature when the
                            // captain is at full life.
                            if (lRandom == lTargetNr - 1 && aActivePlayerCaptain.GetCurrentLife() < aActivePlayerCaptain.GetLife())
                            {
                                ModifyPlayerHP(aActivePlayerCaptain, ref aActivePlayerHP, aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), true);
                            }
                            else
                            {
                                int lCounter = 0;
                                for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                                {
                                    if (aActivePlayerBattleground[j].GetCardId() != -1 && aActivePlayerBattleground[j].GetCurrentLife() < aActivePlayerBattleground[j].GetLife())
                                    {
                                        if (lCounter == lRandom)
                                        {
                                            HealDamageCard(aActivePlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                                        }
                                        lCounter++;
                                    }
                                }
                            }
                        }
                    }
                    break;

                // Same numbering as DoDamageRandomCharacter; every card counts, damaged or not.
                case EAbilities.DoHealRandomCharacter:
                    {
                        //faig seleccio random amb un random container
                        int lTargetNr = 1;//als meus

                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }

                        int lActiveSideTargetNr = lTargetNr;

                        lTargetNr++;
                        //enemics
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                lTargetNr++;
                            }
                        }
                        int lRandom = GetRandomInt(lTargetNr);
                        //mget/enemic
                        if (lRandom != -1)
                        {
                            if (lRandom < lActiveSideTargetNr)
                            {
                                //my side
                                if (lRandom == lActiveSideTargetNr - 1)
                                {
                                    ModifyPlayerHP(aActivePlayerCaptain, ref aActivePlayerHP, aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), true);
                                }
                                else
                                {
                                    HealDamageCard(aActivePlayerBattleground[lRandom], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                                }
                            }
                            else
                            {
                                //enemy side
                                if (lRandom == lTargetNr - 1)
                                {
                                    ModifyPlayerHP(aDefendingPlayerCaptain, ref aDefendingPlayerHP, aCardToPlay.GetAbilities()[i].sAbilityLevel, aCardToPlay, lTurn, GetDamageTypeFromCard(aCardToPlay), false);
                                }
                                else
                                {
                                    HealDamageCard(aDefendingPlayerBattleground[lRandom - lActiveSideTargetNr], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lRandom - lActiveSideTargetNr, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                                }
                            }
                        }
                    }
                    break;
                // Unlike the draw phase, each draw takes a random card from anywhere in the deck,
                // one random number per card while the deck holds any.
                case EAbilities.DrawCards:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementAndPutItAtTheEndOfTheList(aActivePlayerDeck);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                int lPosition = InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerHand);
                                AddToAnimationList(EAnimationType.DrawCard, lPosition, lCardToUse, lTurn);
                            }
                        }
                    }
                    break;
                // Has no effect in this dispatcher.
                case EAbilities.RemoveThisCardAfterUse:
                    break;
                // Spell versions of the discard recovery abilities above, filtered by
                // ECardType.Spell.
                case EAbilities.SpellsFromDiscardToDeck:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementOfChosenTypeAndPutItAtTheEndOfTheList(aActivePlayerDiscard, ECardType.Spell);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerDeck);
                            }
                        }
                    }
                    break;
                case EAbilities.SpellsFromDiscardToHand:
                    {
                        for (int j = 0; j < aCardToPlay.GetAbilities()[i].sAbilityLevel; j++)
                        {
                            C_Card lCardToUse = PopRandomCardElementOfChosenTypeAndPutItAtTheEndOfTheList(aActivePlayerDiscard, ECardType.Spell);
                            if (lCardToUse.GetCardId() != -1)
                            {
                                InsertCardInFirstAvailableSlot(ref lCardToUse, aActivePlayerHand);
                            }
                        }
                    }
                    break;
                // Needs a card in the opposing lane; a coin toss then stuns it on 0. A second
                // Stunned entry is never added, and the new entry copies the ability's level. The
                // animation uses the acting card's slot, which is also the target's lane.
                case EAbilities.StunFrontEnemy:
                    {
                        if (aOpposingCard != null && aOpposingCard.GetCardId() != -1)
                        {
                            // Drawn whenever the lane is occupied, even if the target is already
                            // stunned, so both sides draw it under the same board condition.
                            int lTossCoin = GetRandomInt(2);
                            if (lTossCoin == 0)
                            {
                                bool lCardAlreadyStunned = false;
                                for(int k = 0; k < aOpposingCard.GetAbilities().Count; k++)
                                {
                                    if (aOpposingCard.GetAbilities()[k].sAbility == EAbilities.Stunned)
                                    {
                                        lCardAlreadyStunned = true;
                                    }
                                }
                                if(lCardAlreadyStunned == false)
                                {
                                    EAbilityLevel lEAbilityLevel;
                                    lEAbilityLevel.sAbility = EAbilities.Stunned;
                                    lEAbilityLevel.sAbilityLevel = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                                    lEAbilityLevel.sAbilityTiming = EWhenAbilitiesGetFired.NormalTiming;
                                    aOpposingCard.AddAbility(lEAbilityLevel);
                                    AddToAnimationList(EAnimationType.Stun, aCardPosition, aOpposingCard, lTurn, false);
                                    AddToAnimationList(EAnimationType.UpdateStats, aCardPosition, aOpposingCard, lTurn, false);
                                }
                            }
                        }


                    }
                    break;
                // Stuns every enemy creature that is not already stunned, with no coin toss.
                case EAbilities.StunAllEnemies:
                    {
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                bool lCardAlreadyStunned = false;
                                for (int k = 0; k < aDefendingPlayerBattleground[j].GetAbilities().Count; k++)
                                {
                                    if (aDefendingPlayerBattleground[j].GetAbilities()[k].sAbility == EAbilities.Stunned)
                                    {
                                        lCardAlreadyStunned = true;
                                    }
                                }
                                if(!lCardAlreadyStunned)
                                {
                                    EAbilityLevel lEAbilityLevel;
                                    lEAbilityLevel.sAbility = EAbilities.Stunned;
                                    lEAbilityLevel.sAbilityLevel = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                                    lEAbilityLevel.sAbilityTiming = EWhenAbilitiesGetFired.NormalTiming;
                                    aDefendingPlayerBattleground[j].AddAbility(lEAbilityLevel);
                                    AddToAnimationList(EAnimationType.Stun, j, aDefendingPlayerBattleground[j], lTurn, false);
                                    AddToAnimationList(EAnimationType.UpdateStats, j, aDefendingPlayerBattleground[j], lTurn, false);
                                }
                            }
                        }
                    }
                    break;
                // Poisons every enemy creature not already poisoned. DoAlteredStates then costs
                // each of them 1 life at the start of every ability phase of their owner.
                case EAbilities.PoisonAllEnemies:
                    {
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                bool lCardAlreadyPoisoned = false;
                                for (int k = 0; k < aDefendingPlayerBattleground[j].GetAbilities().Count; k++)
                                {
                                    if (aDefendingPlayerBattleground[j].GetAbilities()[k].sAbility == EAbilities.Poisoned)
                                    {
                                        lCardAlreadyPoisoned = true;
                                    }
                                }
                                if (lCardAlreadyPoisoned == false)
                                {
                                    EAbilityLevel lEAbilityLevel;
                                    lEAbilityLevel.sAbility = EAbilities.Poisoned;
                                    lEAbilityLevel.sAbilityLevel = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                                    lEAbilityLevel.sAbilityTiming = EWhenAbilitiesGetFired.NormalTiming;
                                    aDefendingPlayerBattleground[j].AddAbility(lEAbilityLevel);
                                    AddToAnimationList(EAnimationType.Poison, j, aDefendingPlayerBattleground[j], lTurn, false);
                                    AddToAnimationList(EAnimationType.UpdateStats, j, aDefendingPlayerBattleground[j], lTurn, false);
                                }
                            }
                        }
                    }
                    break;
                // Poisons the card in the opposing lane, if there is one and it is not already
                // poisoned; no coin toss.
                case EAbilities.PoisonFrontEnemy:
                    {
                        if (aOpposingCard != null && aOpposingCard.GetCardId() != -1)
                        {
                            bool lCardAlreadyPoisoned = false;
                            for (int k = 0; k < aOpposingCard.GetAbilities().Count; k++)
                            {
                                if (aOpposingCard.GetAbilities()[k].sAbility == EAbilities.Poisoned)
                                {
                                    lCardAlreadyPoisoned = true;
                                }
                            }
                            if (lCardAlreadyPoisoned == false)
                            {
                                EAbilityLevel lEAbilityLevel;
                                lEAbilityLevel.sAbility = EAbilities.Poisoned;
                                lEAbilityLevel.sAbilityLevel = aCardToPlay.GetAbilities()[i].sAbilityLevel;
                                lEAbilityLevel.sAbilityTiming = EWhenAbilitiesGetFired.NormalTiming;
                                aOpposingCard.AddAbility(lEAbilityLevel);
                                AddToAnimationList(EAnimationType.Poison, aCardPosition, aOpposingCard, lTurn, false);
                                AddToAnimationList(EAnimationType.UpdateStats, aCardPosition, aOpposingCard, lTurn, false);
                            }
                        }


                    }
                    break;
                // Hits every occupied enemy slot with the level as damage; the enemy captain is
                // not hit.
                case EAbilities.DamageAllEnemies:
                    {
                        AddToAnimationList(EAnimationType.DamageAllEnemies, aCardPosition, aCardToPlay, lTurn);
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                AddToAnimationList(EAnimationType.DamageEnemy, j, aDefendingPlayerBattleground[j], lTurn, false);
                                TakeDamageCardAbility(aDefendingPlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                            }
                        }
                    }
                    break;
                // Hits every own creature, including the acting creature when it stands on the
                // battleground.
                case EAbilities.DamageAllAllies:
                    {
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                TakeDamageCardAbility(aActivePlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                            }
                        }
                    }
                    break;
                case EAbilities.HealAllEnemies:
                    {
                        for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                HealDamageCard(aDefendingPlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                            }
                        }
                    }
                    break;
                case EAbilities.HealAllAllies:
                    {
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                HealDamageCard(aActivePlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay), true, aCardPosition);
                            }
                        }
                    }
                    break;
                // Finds the enemy creature with the lowest current life; the strict less-than
                // keeps the earliest slot on ties. Example: lives [3,1,1] select slot 1. An empty
                // slot 0 means the enemy board is empty, and then nothing happens.
                case EAbilities.Aim:
                    {
                        int lEnemyWeakestCardPosition = 0;
                        if (aDefendingPlayerBattleground[lEnemyWeakestCardPosition].GetCardId() != -1) //enemy has cards remaining
                        {

                            for (int j = 0; j < aDefendingPlayerBattleground.Count; j++)
                            {
                                if (aDefendingPlayerBattleground[j].GetCardId() != -1 && aDefendingPlayerBattleground[j].GetCurrentLife() < aDefendingPlayerBattleground[lEnemyWeakestCardPosition].GetCurrentLife())
                                {
                                    lEnemyWeakestCardPosition = j;
                                }
                            }


                            AddToAnimationList(EAnimationType.DoAbility, aCardPosition, aCardToPlay, lTurn);
                            AddToAnimationList(EAnimationType.Aim, lEnemyWeakestCardPosition, aDefendingPlayerBattleground[lEnemyWeakestCardPosition], lTurn);
                            TakeDamageCardAbility(aDefendingPlayerBattleground[lEnemyWeakestCardPosition], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lEnemyWeakestCardPosition, lTurn, GetDamageTypeFromCard(aCardToPlay), false, aCardPosition);
                        }
                    }
                    break;
                // Adds the level to the damage of every own creature, the acting one included.
                case EAbilities.GiveAttackAllies:
                    {
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                GiveAttackCard(aActivePlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay));
                            }
                        }

                    }
                    break;
                // Raises the current life of every own creature by the level; GiveHealthCard
                // applies no cap.
                case EAbilities.GiveHealthAllies:
                    {
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                GiveHealthCard(aActivePlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, lTurn, GetDamageTypeFromCard(aCardToPlay));
                            }
                        }

                    }
                    break;
                // Picks one own creature by random slot index; no number is drawn when the
                // battleground is empty.
                case EAbilities.GiveAttackRandomAlly:
                    {
                        int lCounter = 0;
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aActivePlayerBattleground[j].GetCardId() != -1)
                            {
                                lCounter++;
                            }
                        }
                        int lPositionToGiveDamage = GetRandomInt(lCounter);
                        if (lPositionToGiveDamage != -1)
                        {
                            AddToAnimationList(EAnimationType.GiveAttackRandomAlly, lPositionToGiveDamage, aCardToPlay, lTurn);
                            GiveAttackCard(aActivePlayerBattleground[lPositionToGiveDamage], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, lPositionToGiveDamage, lTurn, GetDamageTypeFromCard(aCardToPlay));
                        }
                    }
                    break;
                // Adds the level to every enemy creature's damage. GiveAttackCard clamps the
                // result at 0, so a negative level lowers attack but never below 0. The player
                // number is flipped (1 to 2, 2 to 1) for GiveAttackCard so that its steps land on
                // the defender's side, as aIsMine false does for ReduceAtkEnemy.
                case EAbilities.GiveAttackEnemies:
                    {
                        for (int j = 0; j < aActivePlayerBattleground.Count; j++)
                        {
                            if (aDefendingPlayerBattleground[j].GetCardId() != -1)
                            {
                                if (lTurn == 1)
                                {
                                    AddToAnimationList(EAnimationType.ReduceAtkEnemy, j, aDefendingPlayerBattleground[j], lTurn, false);
                                    GiveAttackCard(aDefendingPlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, 2, GetDamageTypeFromCard(aCardToPlay));
                                }
                                else
                                {
                                    AddToAnimationList(EAnimationType.ReduceAtkEnemy, j, aDefendingPlayerBattleground[j], lTurn, false);
                                    GiveAttackCard(aDefendingPlayerBattleground[j], aCardToPlay, aCardToPlay.GetAbilities()[i].sAbilityLevel, j, 1, GetDamageTypeFromCard(aCardToPlay));
                                }
                            }
                        }

                    }
                    break;

            }
        }
    }

    /// <summary>
    /// Maps the acting card's type to the damage type passed on to C_Card; any other type, Token
    /// included, counts as Combat.
    /// </summary>
    EDamageType GetDamageTypeFromCard(C_Card lCard)
    {
        switch (lCard.GetCardType())
        {
            case ECardType.Captain:
                return EDamageType.CaptainEffect;
            case ECardType.Creature:
                return EDamageType.CreatureEffect;
            case ECardType.Spell:
                return EDamageType.SpellEffect;
            default:
                return EDamageType.Combat;
        }
    }

    /// <summary>
    /// When the defending slot is filled, the two creatures fight. Any change in the attacker's
    /// life comes from the defender's Thorns (in DoDamage), and it is shown on the attacker's side.
    /// Otherwise the attacker's damage goes straight to the enemy captain's HP, whose Thorns hurt
    /// the attacker the same way.
    /// </summary>
    void Attack(C_Card aAttackingCard, C_Card aDefendingCard, ref int aAttackingPlayerHp, ref int aDefendingPlayerHp, int aPositionAttacking, int lTurn, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain)
    {
        AddToAnimationList(EAnimationType.Attack, aPositionAttacking, aAttackingCard, lTurn);
        if (aDefendingCard.GetCardId() != -1)
        {
            // The hit on the attacker is found by comparing its life before and after, not from a
            // return value. The step's power is the life lost: 5 before and 3 after gives 2.
            int lHPBefore = aAttackingCard.GetCurrentLife();
            TakeDamageCard(aDefendingCard, aAttackingCard, aAttackingCard.DoDamage(aDefendingCard), aPositionAttacking, lTurn, EDamageType.Combat, false);

            if (lHPBefore != aAttackingCard.GetCurrentLife())
            {
                AddToAnimationList(EAnimationType.TakeDamage, aPositionAttacking, aAttackingCard, lTurn, (lHPBefore - aAttackingCard.GetCurrentLife()), true);
            }
            // Only the defender is checked for Resurrect; an attacker brought to 0 or less is not.
            CheckCreatureDeathAndDoAbilities(aDefendingCard, aPositionAttacking, lTurn);
        }
        else
        {
            int lHPBefore = aAttackingCard.GetCurrentLife();
            // DoDamage is given the captain card as its target, and the result is negated because
            // ModifyPlayerHP adds its quantity.
            ModifyPlayerHP(aDefendingPlayerCaptain, ref aDefendingPlayerHp, -aAttackingCard.DoDamage(aDefendingPlayerCaptain), aAttackingCard, lTurn, GetDamageTypeFromCard(aAttackingCard), false);

            if (lHPBefore != aAttackingCard.GetCurrentLife())
            {
                AddToAnimationList(EAnimationType.TakeDamage, aPositionAttacking, aAttackingCard, lTurn, (lHPBefore - aAttackingCard.GetCurrentLife()), true);
            }
        }

        DebugMe("attacking player hp: " + aAttackingPlayerHp);
        DebugMe("defending player hp: " + aDefendingPlayerHp);
    }

    /// <summary>
    /// Applies only when the active captain's id is 1: every creature played from hand gains 1
    /// life, and one of faction Mirya also gains 1 damage. Creatures and tokens created by
    /// abilities do not pass through here.
    /// </summary>
    void AddStaticBonusesToCreature(C_Card aCard, C_Card aActivePlayerCaptain, C_Card aDefendingPlayerCaptain, int aTurn){

        if (aActivePlayerCaptain.GetCardId() == 1)
        {
            if (aCard.GetCardFaction() == ECardFaction.Mirya)
            {
                aCard.SetCurrentDamage(aCard.GetCurrentDamage() + 1);
            }
            aCard.SetCurrentLife(aCard.GetCurrentLife() + 1);
        }
    }

    /// <summary>
    /// A creature at 0 life with Resurrect gets a coin toss, and a 1 brings it back with 1 life.
    /// This happens before cleanup, so the creature stays on the field, shown on the defending
    /// side. Each Resurrect entry makes its own toss.
    /// </summary>
    void CheckCreatureDeathAndDoAbilities(C_Card aCreatureToCheck, int aPosition, int lTurn)
    {
        if (aCreatureToCheck.GetCurrentLife() <= 0)
        {
            for (int j = 0; j < aCreatureToCheck.GetAbilities().Count; j++)
            {
                if (aCreatureToCheck.GetAbilities()[j].sAbility == EAbilities.Resurrect)
                {
                    int lResurrect = GetRandomInt(2);
                    if (lResurrect == 1)
                    {
                        AddToAnimationList(EAnimationType.Resurrect, aPosition, aCreatureToCheck, lTurn, false);
                        aCreatureToCheck.SetCurrentLife(1);
                        AddToAnimationList(EAnimationType.UpdateStats, aPosition, aCreatureToCheck, lTurn, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every creature at 0 life or less from both battlegrounds, active side first. Each
    /// one goes to the top of its owner's discard as a card fetched again from the catalog, or from
    /// the token table for tokens. Removal shifts later slots left, hence the i-- after each one.
    /// </summary>
    void CleanBattlegrounds(List<C_Card> aActivePlayerBattleground, List<C_Card> aDefendingPlayerBattleground,
        List<C_Card> aActivePlayerDiscard, List<C_Card> aDefendingPlayerDiscard, int lTurn)
    {
        for (int i = 0; i < aActivePlayerBattleground.Count; i++)
        {
            if (aActivePlayerBattleground[i].GetCurrentLife() <= 0 && aActivePlayerBattleground[i].GetCardId() != -1)
            {
                C_Card lDeadCard = PopCardElementAndPutItAtTheEndOfTheList(aActivePlayerBattleground, i);
                AddToAnimationList(EAnimationType.RemoveFromBattleground, i, lDeadCard, lTurn);
                lDeadCard = lDeadCard.GetCardType() == ECardType.Token ? mCardsInformation.GetToken(lDeadCard.GetCardId()) : mCardsInformation.GetCard(lDeadCard.GetCardId());
                InsertCardInFirstSlotStackMode(ref lDeadCard, aActivePlayerDiscard);
                // Position 0 because stack mode always places the card at the top. With a full
                // discard the card is not placed, but the step is still queued.
                AddToAnimationList(EAnimationType.Discard, 0, lDeadCard, lTurn);
                i--;
            }
        }
        for (int i = 0; i < aDefendingPlayerBattleground.Count; i++)
        {
            if (aDefendingPlayerBattleground[i].GetCurrentLife() <= 0 && aDefendingPlayerBattleground[i].GetCardId() != -1)
            {
                C_Card lDeadCard = PopCardElementAndPutItAtTheEndOfTheList(aDefendingPlayerBattleground, i);
                // The defender's steps use the other player's number, so with aIsMine defaulting
                // to true they land on the defender's side.
                int lTurnToPut;
                if (lTurn == 1){
                    lTurnToPut = 2;
                } else {
                    lTurnToPut = 1;
                }
                AddToAnimationList(EAnimationType.RemoveFromBattleground, i, lDeadCard, lTurnToPut);
                lDeadCard = lDeadCard.GetCardType() == ECardType.Token ? mCardsInformation.GetToken(lDeadCard.GetCardId()) : mCardsInformation.GetCard(lDeadCard.GetCardId());
                InsertCardInFirstSlotStackMode(ref lDeadCard, aDefendingPlayerDiscard);
                AddToAnimationList(EAnimationType.Discard, 0, lDeadCard, lTurnToPut);
                i--;
            }
        }
    }

    /// <summary>
    /// Appends the blank slot cards to each zone list. It assumes the lists are empty; a second
    /// call would add another full set of slots.
    /// </summary>
    void InitializeLists()
    {
        for (int i = 0; i < mMaxDeckSize; i++)
        {
            C_Card lCard1 = new C_Card();
            C_Card lCard2 = new C_Card();
            lCard1.InitializeLists();
            lCard2.InitializeLists();
            mPlayer1Deck.Add(lCard1);
            mPlayer2Deck.Add(lCard2);
            
        }
        for (int i = 0; i < mMaxDiscardSize; i++)
        {
            C_Card lCard1 = new C_Card();
            C_Card lCard2 = new C_Card();
            lCard1.InitializeLists();
            lCard2.InitializeLists();
            mPlayer1Discard.Add(lCard1);
            mPlayer2Discard.Add(lCard2);
        }
        for (int i = 0; i < mMaxHandSize; i++)
        {
            C_Card lCard1 = new C_Card();
            C_Card lCard2 = new C_Card();
            lCard1.InitializeLists();
            lCard2.InitializeLists();
            mPlayer1Hand.Add(lCard1);
            mPlayer2Hand.Add(lCard2);
        }
        for (int i = 0; i < mMaxBattlegroundSize; i++)
        {
            C_Card lCard1 = new C_Card();
            C_Card lCard2 = new C_Card();
            lCard1.InitializeLists();
            lCard2.InitializeLists();
            mPlayer1Battleground.Add(lCard1);
            mPlayer2Battleground.Add(lCard2);
        }
    }

    /// <summary>
    /// Full reset for reuse: clears the random record, both animation lists and the end flag, and
    /// blanks every slot, ability lists included. Needs the lists built by InitializeModule.
    /// </summary>
    public void RecycleCombatModule()
    {
        mRandomNumberContainer = string.Empty;

        mFunctionReturningCard.SetCardId(-1);
        mFunctionReturningCard.InitializeLists();
        mPlayer1Captain.InitializeLists();
        mPlayer2Captain.InitializeLists();

        mCombatEnded = false;

        mAnimationEndStruct.Clear();
        mAnimationStructList.Clear();

        for (int i = 0; i < mMaxDeckSize; i++)
        {
            mPlayer1Deck[i].SetCardId(-1);
            mPlayer2Deck[i].SetCardId(-1);
            mPlayer1Deck[i].InitializeLists();
            mPlayer2Deck[i].InitializeLists();
        }
        for (int i = 0; i < mMaxDiscardSize; i++)
        {
            mPlayer1Discard[i].SetCardId(-1);
            mPlayer2Discard[i].SetCardId(-1);
            mPlayer1Discard[i].InitializeLists();
            mPlayer2Discard[i].InitializeLists();
        }
        for (int i = 0; i < mMaxHandSize; i++)
        {
            mPlayer1Hand[i].SetCardId(-1);
            mPlayer2Hand[i].SetCardId(-1);
            mPlayer1Hand[i].InitializeLists();
            mPlayer2Hand[i].InitializeLists();
        }
        for (int i = 0; i < mMaxBattlegroundSize; i++)
        {
            mPlayer1Battleground[i].SetCardId(-1);
            mPlayer2Battleground[i].SetCardId(-1);
            mPlayer1Battleground[i].InitializeLists();
            mPlayer2Battleground[i].InitializeLists();
        }
    }

    /// <summary>
    /// Sets every slot's id to -1 and nothing else; abilities and other per-card values stay until
    /// a later CopyCardValues overwrites them.
    /// </summary>
    void ClearLists()
    {
        for (int i = 0; i < mPlayer1Deck.Count; i++)
        {
            mPlayer1Deck[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer2Deck.Count; i++)
        {
            mPlayer2Deck[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer1Discard.Count; i++)
        {
            mPlayer1Discard[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer2Discard.Count; i++)
        {
            mPlayer2Discard[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer1Hand.Count; i++)
        {
            mPlayer1Hand[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer2Hand.Count; i++)
        {
            mPlayer2Hand[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer1Battleground.Count; i++)
        {
            mPlayer1Battleground[i].SetCardId(-1);
        }
        for (int i = 0; i < mPlayer2Battleground.Count; i++)
        {
            mPlayer2Battleground[i].SetCardId(-1);
        }
    }

    /// <summary>
    /// Parses "captainId*cardId*cardId*…": the first field fills the captain, and each later field
    /// fills the next deck slot. int.Parse throws on an empty or non-numeric field, text after the
    /// last '*' is ignored, and more card fields than deck slots run past the list's end. Always
    /// returns string.Empty.
    /// </summary>
    private string ParsePlayerDeckAndCaptain(List<C_Card> aPlayerDeck, C_Card aPlayerCaptain, string aPlayerDeckInString)
    {
        bool lDoingCaptain = true;
        int lPositionCounter = 0;
        for (int j = 0; j < aPlayerDeckInString.Length; j++)
        {

            if (aPlayerDeckInString[j].ToString() == "*")
            {
                if (lDoingCaptain)
                {
                    // The text up to and including the '*', with the '*' then stripped, is the
                    // captain's id.
                    string lStringCaptain = aPlayerDeckInString.Substring(0, j + 1);
                    lStringCaptain = lStringCaptain.Replace("*", string.Empty);
                    int lIDCaptain = int.Parse(lStringCaptain);
                    aPlayerCaptain.CopyCardValues(mCardsInformation.GetCaptain(lIDCaptain));
                    aPlayerDeckInString = aPlayerDeckInString.Remove(0, j + 1);
                    lDoingCaptain = false;
                }
                else
                {
                    string lString = aPlayerDeckInString.Substring(0, j + 1);
                    lString = lString.Replace("*", string.Empty);

                    int lNumID = int.Parse(lString);
                    aPlayerDeckInString = aPlayerDeckInString.Remove(0, j + 1);

                    // Deck slots fill from 0 in string order, so the first card listed is the
                    // first one the opening deal and the draw phase take.
                    aPlayerDeck[lPositionCounter].CopyCardValues(mCardsInformation.GetCard(lNumID));
                    lPositionCounter++;
                }
                // The consumed field has been cut off the front. The loop's j++ then resumes the
                // scan at index 1, which skips nothing as long as every field has at least one
                // digit before its '*'. Example: "5*12*7*" yields captain 5, then 12 in slot 0 and
                // 7 in slot 1.
                j = 0;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Writes each slot's id followed by a dash, empty slots included: ids 4, 9 and -1 give
    /// "4-9--1-".
    /// </summary>
    private string SerializeDeck(List<C_Card> aPlayerDeck)
    {
        string lResult = string.Empty;

        for (int i = 0; i < aPlayerDeck.Count; i++)
        {
            lResult = lResult + aPlayerDeck[i].GetCardId().ToString() + "-";
        }

        return lResult;
    }

    /// <summary>
    /// Returns a number from 0 to aMax-1, or -1 for aMax 0 without consuming a random number.
    /// Server and client both take that early exit, so an empty target set keeps the recorded
    /// stream aligned.
    /// </summary>
    public int GetRandomInt(int aMax)
    {
        if (aMax == 0)
        {
            Debug.Log("return -1");
            return -1;
        }

        return PopNumberFromRandomContainer(aMax);
    }

    /// <summary>
    /// On the server, draws 0–9999 (Range's int upper bound is exclusive), records the raw number
    /// and returns it modulo the target count. On the client, it reads and removes the first
    /// dash-terminated field and reduces it with the caller's count. Example: "7342-15-" with 3
    /// targets returns 7342 % 3 = 1 and leaves "15-". Because raw numbers are stored, results match
    /// only if both sides ask with the same counts in the same order.
    /// </summary>
    public int PopNumberFromRandomContainer(int aNumOfTargets)
    {
        if (mServer)
        {
            int lNumber = UnityEngine.Random.Range(0, 10000);
            AddNumberToRandomNumberContainer(lNumber);
            return lNumber % aNumOfTargets;
        }
        // When the record is exhausted, lResult stays -1, and C#'s remainder keeps the dividend's
        // sign. So -1 % n is -1 for n of 2 or more, which most callers treat as no target, but 0
        // for n = 1.
        int lResult = -1;
        bool lReturn = false;
        for (int i = 0; i < mRandomNumberContainer.Length && !lReturn && aNumOfTargets != 0; i++)
        {
            if (mRandomNumberContainer[i].ToString() == "-")
            {
                lReturn = true;
                string lString = mRandomNumberContainer.Substring(0, i);
                lString = lString.Replace("-", string.Empty);
                // A field with no digits also leaves lResult at -1.
                if (lString != string.Empty)
                {
                    lResult = int.Parse(lString);
                }
                // The field and its dash are removed, so the next call reads the following number.
                mRandomNumberContainer = mRandomNumberContainer.Remove(0, i + 1);
            }
        }

        return lResult % aNumOfTargets;
    }

    /// <summary>
    /// The shorter overloads fill in a power of 0 and aIsMine true where these are not given.
    /// </summary>
    private void AddToAnimationList(EAnimationType aAnimationType, int aPositionToAffect, C_Card aCard, int lTurn, int aPower, bool aIsMine)
    {
        AddToAnimationList(aAnimationType, aPositionToAffect, aCard, lTurn, aPower, null, aIsMine);
    }

    private void AddToAnimationList(EAnimationType aAnimationType, int aPositionToAffect, C_Card aCard, int lTurn, int aPower)
    {
        AddToAnimationList(aAnimationType, aPositionToAffect, aCard, lTurn, aPower, null, true);
    }

    private void AddToAnimationList(EAnimationType aAnimationType, int aPositionToAffect, C_Card aCard, int lTurn)
    {
        AddToAnimationList(aAnimationType, aPositionToAffect, aCard, lTurn, 0, null, true);
    }

    /// <summary>
    /// Every step is a new struct holding a value copy of the card, so the animator shows the card
    /// as it was at this moment. sHero is true exactly when the affected side belongs to player 1:
    /// lTurn is the active player's number, and aIsMine says whether the affected side is the
    /// active player's. Example: lTurn 2 with aIsMine false means player 1's side, so sHero is
    /// true.
    /// </summary>
    private void AddToAnimationList(EAnimationType aAnimationType, int aPositionToAffect, C_Card aCard, int lTurn, int aPower, C_Card aCardDoingAbility, bool aIsMine)
    {
        SAnimationStruct lAnimationStruct = new SAnimationStruct();
        lAnimationStruct.sCard = new C_Card();
        lAnimationStruct.sCard.InitializeLists();

        lAnimationStruct.sAnimationType = aAnimationType;

        // Tutorial pauses carry only their type; position, power and the card are left at their
        // defaults.
        if (aAnimationType != EAnimationType.PauseFromTutorial)
        {
            if (lTurn == 1)
            {
                if (aIsMine)
                {//hero turn
                    lAnimationStruct.sHero = true;
                }
                else
                {//villain turn
                    lAnimationStruct.sHero = false;
                }
            }
            else
            {
                if (aIsMine)
                {//villain turn
                    lAnimationStruct.sHero = false;
                }
                else
                {//hero turn
                    lAnimationStruct.sHero = true;
                }
            }
            lAnimationStruct.sPositionToAffect = aPositionToAffect;
            lAnimationStruct.sCard.CopyCardValues(aCard);
            lAnimationStruct.sPower = aPower;
            mAnimationStructList.Add(lAnimationStruct);
        }
        else
        {
            mAnimationStructList.Add(lAnimationStruct);
        }
    }

    /// <summary>
    /// End steps run after the main list. PlayerLostGame and GameIsADraw each queue a delay, a
    /// camera reset and a switch to the lobby state; the tutorial queues the same without the
    /// camera reset.
    /// </summary>
    private void AddToEndList(EAnimationFinish aAnimationFinish, int aLevel, EGameState aGameStateToChange)
    {
        SAnimationEndStruct lStruct = new SAnimationEndStruct();
        lStruct.sAnimationType = aAnimationFinish;
        lStruct.sLevel = aLevel;
        lStruct.sStateToChange = aGameStateToChange;
        mAnimationEndStruct.Add(lStruct);
    }

    private void AddToAnimationList(EAnimationType aAnimationType, int aPositionToAffect, C_Card aCard, int lTurn, bool aIsMine)
    {
        AddToAnimationList(aAnimationType, aPositionToAffect, aCard, lTurn, 0, null, aIsMine);
    }

    /// <summary>
    /// C_Card.TakeDamage returns the damage actually taken, and anything less than requested adds a
    /// Protect step before the TakeDamage step. If any damage got through, each
    /// GiveAttackWhenTakesDamage entry adds its level to the card's damage. Example: entries of
    /// levels 1 and 2 add 3 after any hit that gets through.
    /// </summary>
    private void TakeDamageCard(C_Card aCardToTakeDamage, C_Card aCardMakingDamage, int aDamageToMake, int aPositionToTakeDamage, int lTurn, EDamageType aDamageType, bool aTargetIsMine)
    {
        int lDamageTaken = aCardToTakeDamage.TakeDamage(aCardMakingDamage, aDamageToMake, aDamageType);
        if (lDamageTaken < aDamageToMake)
        {
            AddToAnimationList(EAnimationType.Protect, aPositionToTakeDamage, aCardToTakeDamage, lTurn, aTargetIsMine);
        }
        AddToAnimationList(EAnimationType.TakeDamage, aPositionToTakeDamage, aCardToTakeDamage, lTurn, lDamageTaken, aTargetIsMine);

        if (aCardToTakeDamage.HasAbility(EAbilities.GiveAttackWhenTakesDamage) && lDamageTaken > 0)
        {
            AddToAnimationList(EAnimationType.Berserk, aPositionToTakeDamage, aCardToTakeDamage, lTurn, aTargetIsMine);

            for (int i = 0; i < aCardToTakeDamage.GetAbilities().Count; i++)
            {
                if (aCardToTakeDamage.GetAbilities()[i].sAbility == EAbilities.GiveAttackWhenTakesDamage)
                {
                    aCardToTakeDamage.SetCurrentDamage(aCardToTakeDamage.GetCurrentDamage() + aCardToTakeDamage.GetAbilities()[i].sAbilityLevel);
                    AddToAnimationList(EAnimationType.UpdateStats, aPositionToTakeDamage, aCardToTakeDamage, lTurn, aTargetIsMine);
                }
            }
        }
    }

    /// <summary>
    /// Queues a DoAbility step for the acting card unless it is a spell, then applies the damage.
    /// </summary>
    private void TakeDamageCardAbility(C_Card aCardToTakeDamage, C_Card aCardMakingDamage, int aDamageToMake, int aPositionToTakeDamage, int lTurn, EDamageType aDamageType, bool aTargetIsMine, int aPositionCardDoingAbility)
    {
        if (aCardMakingDamage.GetCardType() != ECardType.Spell)
        {
            AddToAnimationList(EAnimationType.DoAbility, aPositionCardDoingAbility, aCardMakingDamage, lTurn);
        }
        TakeDamageCard(aCardToTakeDamage, aCardMakingDamage, aDamageToMake, aPositionToTakeDamage, lTurn, aDamageType, aTargetIsMine);
    }

    /// <summary>
    /// Adds aQuantity to the HP (negative for damage, positive for healing) and caps the result at
    /// the captain's maximum life, with no lower bound. Example: with a maximum of 20, HP 18 healed
    /// by 5 gives 20, and HP 3 hit by -5 gives -2, which ends the match. The step records the
    /// requested amount, not the capped change, and 0 is shown as damage.
    /// </summary>
    private void ModifyPlayerHP(C_Card aPlayerCaptain, ref int aPlayerHP, int aQuantity, C_Card aCardToPlay, int lTurn, EDamageType aDamageType, bool aIsMine)
    {
        aPlayerHP = aPlayerHP + aQuantity;
        if (aPlayerHP > aPlayerCaptain.GetLife())
        {
            aPlayerHP = aPlayerCaptain.GetLife();
        }

        if (aPlayerHP <= 0)
        {
            // The loss is queued before the captain's life is written, so the captain snapshot in
            // the Win or Lost step still shows its previous life.
            PlayerLostGame(aPlayerCaptain, aIsMine, lTurn);
        }
        aPlayerCaptain.SetCurrentLife(aPlayerHP);
        if (aQuantity <= 0)
        {
            AddToAnimationList(EAnimationType.TakeDamage, 0, aPlayerCaptain, lTurn, aQuantity, aIsMine);
        }
        else
        {
            AddToAnimationList(EAnimationType.HealDamage, 0, aPlayerCaptain, lTurn, aQuantity, aIsMine);
        }
    }

    /// <summary>
    /// C_Card.HealDamage applies any cap; the step records the requested amount and also receives
    /// the healing card.
    /// </summary>
    private void HealDamageCard(C_Card aCardToHeal, C_Card aCardHealing, int aHealToMake, int aPositionToHealDamage, int lTurn, EDamageType aHealingType, bool aTargetIsMine, int aPositionCardDoingAbility)
    {
        if (aCardHealing.GetCardType() != ECardType.Spell)
        {
            AddToAnimationList(EAnimationType.DoAbility, aPositionCardDoingAbility, aCardHealing, lTurn);
        }
        aCardToHeal.HealDamage(aCardHealing, aHealToMake, aHealingType);
        AddToAnimationList(EAnimationType.HealDamage, aPositionToHealDamage, aCardToHeal, lTurn, aHealToMake, aCardHealing, aTargetIsMine);
    }

    /// <summary>
    /// Damage is clamped at 0 after the change, so a negative amount cannot make attack negative.
    /// </summary>
    private void GiveAttackCard(C_Card aCardToGiveDamage, C_Card aCardGivingDamage, int aDamageToGive, int aPositionToGiveDamage, int lTurn, EDamageType aGivenAttackFrom)
    {
        aCardToGiveDamage.SetCurrentDamage(aCardToGiveDamage.GetCurrentDamage() + aDamageToGive);
        if (aCardToGiveDamage.GetCurrentDamage() < 0)
        {
            aCardToGiveDamage.SetCurrentDamage(0);
        }
        AddToAnimationList(EAnimationType.GiveDamage, aPositionToGiveDamage, aCardToGiveDamage, lTurn, aDamageToGive);
        AddToAnimationList(EAnimationType.UpdateStats, aPositionToGiveDamage, aCardToGiveDamage, lTurn);
    }

    /// <summary>
    /// Current life grows with no cap against GetLife.
    /// </summary>
    private void GiveHealthCard(C_Card aCardToGiveHp, C_Card aCardGivingHp, int aHpToGive, int aPositionToGiveHp, int lTurn, EDamageType aGivenHpFrom)
    {
        aCardToGiveHp.SetCurrentLife(aCardToGiveHp.GetCurrentLife() + aHpToGive);
        AddToAnimationList(EAnimationType.GiveHealthAlly, aPositionToGiveHp, aCardToGiveHp, lTurn, aHpToGive);
        AddToAnimationList(EAnimationType.UpdateStats, aPositionToGiveHp, aCardToGiveHp, lTurn);
    }

    /// <summary>
    /// Only the first call has an effect. The choice is made from player 1's view: Lost when player
    /// 1's captain fell (aIsMine true on lTurn 1, or false on lTurn 2), Win when player 2's captain
    /// did. The end sequence follows: a delay of 4, a camera reset and a switch to the lobby.
    /// </summary>
    private void PlayerLostGame(C_Card aPlayerCaptain, bool aIsMine, int lTurn)
    {
        if (!mCombatEnded)
        {
            mCombatEnded = true;
            DebugMe("player lost game entering");
            if (aIsMine)
            {//if i have lost (it was my captain who died
                if (lTurn == 1)
                {//me
                    AddToAnimationList(EAnimationType.Lost, 0, aPlayerCaptain, lTurn, aIsMine);
                }
                else
                {//rival
                    AddToAnimationList(EAnimationType.Win, 0, aPlayerCaptain, lTurn, aIsMine);
                }
            }
            else
            {//if the captain of the rival dies
                if (lTurn == 1)
                {//rival
                    AddToAnimationList(EAnimationType.Win, 0, aPlayerCaptain, lTurn, aIsMine);
                }
                if (lTurn == 2)
                {//me
                    AddToAnimationList(EAnimationType.Lost, 0, aPlayerCaptain, lTurn, aIsMine);
                }
            }
            AddToEndList(EAnimationFinish.Delay, 4, EGameState.None);
            AddToEndList(EAnimationFinish.CameraZero, 0, EGameState.None);
            AddToEndList(EAnimationFinish.ChangeState, 0, EGameState.Lobby);
            //END COMBAT!
        }
    }

    /// <summary>
    /// Queues the draw step and the same end sequence as a loss; ignored once the match has already
    /// ended.
    /// </summary>
    private void GameIsADraw(C_Card aPlayerCaptain, bool aIsMine, int lTurn)
    {
        if (!mCombatEnded)
        {

            AddToAnimationList(EAnimationType.DrawBattle, 0, aPlayerCaptain, lTurn, aIsMine);
            AddToEndList(EAnimationFinish.Delay, 4, EGameState.None);
            AddToEndList(EAnimationFinish.CameraZero, 0, EGameState.None);
            AddToEndList(EAnimationFinish.ChangeState, 0, EGameState.Lobby);
            //END COMBAT!

            mCombatEnded = true;
        }
    }

    /// <summary>
    /// Calls StopAllCoroutines on the animator, so mGameAnimator must be assigned.
    /// </summary>
    public void EndCombat(){
        mGameAnimator.StopAllCoroutines();
    }

    public void StartCombat(){
    }

	/// <summary>
	/// Plays a fixed, scripted match instead of simulating one: it builds animation steps directly
	/// from catalog cards and draws no random numbers. Card stats are changed by hand just before
	/// the steps that should show them, since each step snapshots its card. Steps are appended
	/// after whatever the lists already hold.
	/// </summary>
	public void DoTutorialCombat(){

        DebugMe("do tutorial combat");

        C_Card lCaptainPlayer1 = new C_Card();
        C_Card lCaptainPlayer2 = new C_Card();
        C_Card lCreature0 = new C_Card();
        C_Card lCreature1 = new C_Card();
        C_Card lCreature2 = new C_Card();
        C_Card lCreature3 = new C_Card();
        C_Card lCreature4 = new C_Card();

        lCaptainPlayer1.InitializeLists();
        lCaptainPlayer2.InitializeLists();
        lCreature0.InitializeLists();
        lCreature1.InitializeLists();
        lCreature2.InitializeLists();
        lCreature3.InitializeLists();
        lCreature4.InitializeLists();

        // Captain and card ids here are fixed catalog ids; the script reads no deck strings.
        lCaptainPlayer1.CopyCardValues(mCardsInformation.GetCaptain(3));
        lCaptainPlayer2.CopyCardValues(mCardsInformation.GetCaptain(19));

        AddToAnimationList(EAnimationType.SetCaptain, 0, lCaptainPlayer1, 1);
        AddToAnimationList(EAnimationType.SetCaptain, 0, lCaptainPlayer2, 2);

        lCreature0.CopyCardValues(mCardsInformation.GetCard(15));//Nirla priestess
        lCreature1.CopyCardValues(mCardsInformation.GetCard(15));//Nirla priestess
        lCreature2.CopyCardValues(mCardsInformation.GetCard(2));//deep monster
        lCreature3.CopyCardValues(mCardsInformation.GetCard(2));//deep monster
        lCreature4.CopyCardValues(mCardsInformation.GetCard(2));//deep monster

        AddToAnimationList(EAnimationType.PauseFromTutorial, 0, lCaptainPlayer1, 0);

        AddToAnimationList(EAnimationType.DrawCard, 0, lCreature2, 1);
        AddToAnimationList(EAnimationType.DrawCard, 1, lCreature3, 1);
        AddToAnimationList(EAnimationType.DrawCard, 0, lCreature0, 2);
        AddToAnimationList(EAnimationType.Arrow, 1, lCaptainPlayer1, 2);

        lCreature0.SetCurrentCost(lCreature0.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature0, 2);

        AddToAnimationList(EAnimationType.DrawCard, 1, lCreature1, 2);
        AddToAnimationList(EAnimationType.Arrow, 2, lCaptainPlayer1, 1);
        lCreature2.SetCurrentCost(lCreature2.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature2, 1);
        lCreature3.SetCurrentCost(lCreature3.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 1, lCreature3, 1);
        AddToAnimationList(EAnimationType.DrawCard, 2, lCreature4, 1);
        AddToAnimationList(EAnimationType.Arrow, 3, lCaptainPlayer1, 2);

        lCreature0.SetCurrentCost(lCreature0.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature0, 2);
        lCreature1.SetCurrentCost(lCreature1.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 1, lCreature1, 2);

        AddToAnimationList(EAnimationType.PlayCreature, 0, lCreature0, 2);
        AddToAnimationList(EAnimationType.RemoveFromHand, 0, lCreature0, 2);

        AddToAnimationList(EAnimationType.Arrow, 4, lCaptainPlayer1, 1);
        AddToAnimationList(EAnimationType.DoAbility, 0, lCaptainPlayer1, 1);
        lCreature0.SetCurrentLife(lCreature0.GetCurrentLife() - 1);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCreature0, 2, 1);
        lCreature2.SetCurrentCost(lCreature2.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature2, 1);
        lCreature3.SetCurrentCost(lCreature3.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 1, lCreature3, 1);
        lCreature4.SetCurrentCost(lCreature4.GetCurrentCost() - 1);
        AddToAnimationList(EAnimationType.ReduceCost, 2, lCreature4, 1);
        AddToAnimationList(EAnimationType.RemoveFromHand, 0, lCreature2, 1);
        AddToAnimationList(EAnimationType.PlayCreature, 0, lCreature2, 1);
        AddToAnimationList(EAnimationType.RemoveFromHand, 0, lCreature3, 1);
        AddToAnimationList(EAnimationType.PlayCreature, 1, lCreature3, 1);
        
        AddToAnimationList(EAnimationType.Arrow, 5, lCaptainPlayer1, 2);
        
        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature1, 2);
        AddToAnimationList(EAnimationType.PlayCreature, 1, lCreature1, 2);
        AddToAnimationList(EAnimationType.RemoveFromHand, 0, lCreature1, 2);

        AddToAnimationList(EAnimationType.Attack, 0, lCreature0, 2);
        lCreature2.SetCurrentLife(lCreature2.GetCurrentLife() - 2);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCreature2, 1, 2);
        
        AddToAnimationList(EAnimationType.Arrow, 6, lCaptainPlayer1, 1);
        
        AddToAnimationList(EAnimationType.DoAbility, 0, lCaptainPlayer1, 1);
        lCreature0.SetCurrentLife(lCreature0.GetCurrentLife() - 1);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCreature0, 2, 1);
        AddToAnimationList(EAnimationType.RemoveFromBattleground, 0, lCreature0, 2);

        AddToAnimationList(EAnimationType.ReduceCost, 0, lCreature4, 1);
        AddToAnimationList(EAnimationType.RemoveFromHand, 0, lCreature4, 1);
        AddToAnimationList(EAnimationType.PlayCreature, 2, lCreature4, 1);

        AddToAnimationList(EAnimationType.Attack, 0, lCreature2, 1);
        lCreature1.SetCurrentLife(lCreature1.GetCurrentLife() - 3);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCreature1, 2, 3);
        AddToAnimationList(EAnimationType.RemoveFromBattleground, 0, lCreature1, 2);

        AddToAnimationList(EAnimationType.Attack, 1, lCreature3, 1);
        lCaptainPlayer2.SetCurrentLife(lCaptainPlayer2.GetCurrentLife() - 3);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCaptainPlayer2, 2, 3);
        AddToAnimationList(EAnimationType.Arrow, 8, lCaptainPlayer1, 1);
        
        AddToAnimationList(EAnimationType.Attack, 0, lCreature2, 1);
        lCaptainPlayer2.SetCurrentLife(lCaptainPlayer2.GetCurrentLife() - 3);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCaptainPlayer2, 2, 3);
        
        AddToAnimationList(EAnimationType.Attack, 1, lCreature3, 1);
        lCaptainPlayer2.SetCurrentLife(lCaptainPlayer2.GetCurrentLife() - 3);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCaptainPlayer2, 2, 3);
        
        AddToAnimationList(EAnimationType.Attack, 2, lCreature4, 1);
        lCaptainPlayer2.SetCurrentLife(lCaptainPlayer2.GetCurrentLife() - 3);
        AddToAnimationList(EAnimationType.TakeDamage, 0, lCaptainPlayer2, 2, 3);
        // The win is shown with player 1's captain on side 1, and only two end steps follow,
        // without the camera reset that ends a simulated match.
        AddToAnimationList(EAnimationType.Win, 0, lCaptainPlayer1, 1);

        AddToEndList(EAnimationFinish.Delay, 4, EGameState.None);
        AddToEndList(EAnimationFinish.ChangeState, 0, EGameState.Lobby);

        StartCoroutine(mGameAnimator.DoAllAnimations(mAnimationStructList, mAnimationEndStruct));

    }

    /// <summary>
    /// Logs only when mDebugging is set.
    /// </summary>
    private void DebugMe(string aThingToDebug)
    {
        if (mDebugging)
        {
            Debug.Log(aThingToDebug);
        }
    }

}
