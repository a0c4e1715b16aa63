/*
 * Drives the deck-building screen: the player picks a captain, adds cards from a collection into a
 * fixed set of deck slots, removes them by clicking, and saves. The captain sets a faction and a
 * minimum count of that faction's cards, which saving checks against the slots. A deck travels as
 * text: the captain number, then each card id, each followed by "*". Save builds this text and
 * SetStringToSideDeck parses it back when the state starts. Initialize must run before StartState,
 * UpdateDeckCreationController is polled for the next game state, and EndState hides everything
 * and clears the button flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class C_DeckCreationController : C_GenericController
{
    //Auxiliars
    public List<C_MiniCardGraphic> mDeckList;
    /// <summary>
    /// Captain portraits, where index i is loaded with captain number i + 1 and the click handler
    /// maps index i to that same captain.
    /// </summary>
    public List<C_CardGraphic> mCaptainChoosing;
    /// <summary>
    /// Indexed in step with mCaptainChoosing, so it needs at least as many entries as there are
    /// portraits; mCaptainsRequirements is indexed the same way.
    /// </summary>
    public List<tk2dTextMesh> mCaptainsAbilities;
    public List<tk2dTextMesh> mCaptainsRequirements;
    public tk2dSprite mDeckCreationSprite;
    public tk2dSprite mCaptainLayoutChoosing;
	public tk2dUIItem mSaveButton;
    public C_CardGraphic mCaptain;
    /// <summary>
    /// Temporary copy that flies from the collection toward the deck, while the real card is
    /// already written into its slot.
    /// </summary>
    public C_CardGraphic mMovingCard;
    public tk2dSprite mDeckLayout;

    //Buttons
    private bool mCaptainPressed;
    private bool mSaveButtonPressed;
    private bool mCancelClicked;

    /// <summary>
    /// Deck text built on Save and handed to the main controller; for example, captain 3 with cards
    /// 12 and 7 gives "3*12*7*".
    /// </summary>
    private string mDeckSaved;
    /// <summary>
    /// Minimum number of valid deck cards of mCurrentCaptainFactionString needed before a save is
    /// accepted.
    /// </summary>
    private int mCurrentCaptainRequirements;
    public ECardFaction mCurrentCaptainFactionString;
    private string mCurrentCaptainNameString = string.Empty;

    public tk2dTextMesh mCaptainNeeds;
    public tk2dTextMesh mWarnings;

    #region PUBLIC METHODS
    public override void Initialize( C_MainGameController aMainGameController, 
        C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, 
        C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        // Base setup comes first because InitializeGraphics and the captain setup read the stored
        // main controller and card information.
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
        InitializeGraphics();
        AllCardsTo(false);
        ControlButtonsTo(false);
        SetButtonsAndBoard(false);
		SetCaptainChoosingAndLayoutTo(false);
        // The warning label starts blank; MessageErrorAndFadeOut fills it later.
        mWarnings.text = string.Empty;
	}

	public void InitializeGraphics()
	{
		for ( int i = 0; i < mCaptainChoosing.Count; i++ )
			mCaptainChoosing[i].InitializeGraphic( mMainGameController );
	}

	/// <summary>
	/// Sets all graphics to a value
	/// </summary>
	/// <param name="aValue">bool value to active or unactive all graphics</param>
	public void  AllCardsTo(bool aValue)
    {
        for(int i = 0; i < mDeckList.Count; i++ )
            mDeckList[i].gameObject.SetActive( aValue );
        mCaptain.gameObject.SetActive( aValue );
        mMovingCard.gameObject.SetActive( aValue );
        mWarnings.gameObject.SetActive( aValue );
    }

    /// <summary>
    /// Each branch sets the captain sprite, requirement count, faction and display name together. A
    /// value outside the six cases keeps the previous captain but still rewrites the label.
    /// </summary>
    public void SelectCaptain( ECaptain aCaptainSelected )
    {
        switch ( aCaptainSelected )
        {
            case ECaptain.Tyedan:
                mCaptain.mCardSprite.SetSprite( "Tyedan" );
                mCurrentCaptainRequirements = CaptainRequirements.TyedanRequirements;
                mCurrentCaptainFactionString = ECardFaction.Mirya;
                mCurrentCaptainNameString = "Tyedan";
                break;

            case ECaptain.Dagaar:
                mCaptain.mCardSprite.SetSprite("Dagaar");
                mCurrentCaptainRequirements = CaptainRequirements.DagaarRequirements;
                mCurrentCaptainFactionString = ECardFaction.Kaar;
                mCurrentCaptainNameString = "Dagaar";
                break;

            case ECaptain.Injros:
                mCaptain.mCardSprite.SetSprite("Injros");
                mCurrentCaptainRequirements = CaptainRequirements.InjrosRequirements;
                mCurrentCaptainFactionString = ECardFaction.Alenia;
                mCurrentCaptainNameString = "Injros";
                break;

            case ECaptain.Nuala:
                mCaptain.mCardSprite.SetSprite("Nuala");
                mCurrentCaptainRequirements = CaptainRequirements.NualaRequirements;
                mCurrentCaptainFactionString = ECardFaction.Alenia;
                mCurrentCaptainNameString = "Nuala";
                break; 

            case ECaptain.Torgund:
                mCaptain.mCardSprite.SetSprite("Torgund");
                mCurrentCaptainRequirements = CaptainRequirements.TorgundRequirements;
                mCurrentCaptainFactionString = ECardFaction.Kaar;
                mCurrentCaptainNameString = "Torgund";
                break;

            case ECaptain.Vesth:
                mCaptain.mCardSprite.SetSprite("Vesth");
                mCurrentCaptainRequirements = CaptainRequirements.VesthRequirements;
                mCurrentCaptainFactionString = ECardFaction.Mirya;
                mCurrentCaptainNameString = "Vesth";
                break;
        }
        // For Injros this reads "Injros needs N Alenia in the deck", with N taken from
        // CaptainRequirements.
        mCaptainNeeds.text = mCurrentCaptainNameString + " needs " + mCurrentCaptainRequirements.ToString() + " " + mCurrentCaptainFactionString.ToString() + " in the deck";
    }
    /// <summary>
    /// Routes a tk2d click by the item's name, after the base call has forwarded it to the main
    /// controller. The checks are separate ifs, but the names they test do not overlap.
    /// </summary>
    public override void Clicked(tk2dUIItem clickedUIItem)
    {
        base.Clicked(clickedUIItem);
        //Player clicked on the captain icon
        if (clickedUIItem.name == "CardCaptain")
        {
            Debug.Log("CardCaptain Clicked");
            // Opening the chooser hides the deck and clears every slot's valid flag, so the
            // faction count for a new captain starts from zero.
            AllCardsTo(false);
            ControlButtonsTo(false);
            SetButtonsAndBoard(false);
			SetCaptainChoosingAndLayoutTo(true);
            mCaptainPressed = true;
            mMainGameController.DeactivateSelector();
            ResetDecklist();
        }

        //Captain has been clicked
        if (clickedUIItem.name.Contains( "CaptainChoosing" ))
        {
            for (int i = 0; i < mCaptainChoosing.Count; i++)
            {
                // Uses an exact match on the index suffix, so "CaptainChoosing1" does not also
                // fire for indexes 10 and above.
                if (clickedUIItem.name == "CaptainChoosing" + i.ToString() )
                {
                    // This index order must match GetCaptainNumberByName and
                    // SetCaptainChoosingAndLayoutTo: portrait i is captain number i + 1.
                    switch (i)
                    {
                        case 0:
                            SelectCaptain(ECaptain.Tyedan);
                            break;
                        case 1:
                            SelectCaptain(ECaptain.Vesth);
                            break;
                        case 2:
                            SelectCaptain(ECaptain.Injros);
                            break;
                        case 3:
                            SelectCaptain(ECaptain.Nuala);
                            break;
                        case 4:
                            SelectCaptain(ECaptain.Torgund);
                            break;
                        case 5:
                            SelectCaptain(ECaptain.Dagaar);
                            break;
                    }

					// After a pick, the chooser closes and the deck board returns with the
					// selector in deck-building mode.
					SetCaptainChoosingAndLayoutTo( false );
					SetButtonsAndBoard( true );
                    ControlButtonsTo(false);
                    mMainGameController.ActivateSelector(ESelectorPossibilities.ConstructingDeck);
					mCaptain.gameObject.SetActive(true);
					mWarnings.gameObject.SetActive(true);
                }
            }
        }

        if (clickedUIItem.name.Contains("CardDeck"))
        {
            for (int i = 0; i < mDeckList.Count; i++)
            {
                // Clicking slot i removes that card and shifts the following cards down.
                if (clickedUIItem.name == "CardDeck" + i.ToString())
                    DeckListCardClicked(i);
            }
        }

        //Saving button
        if (clickedUIItem.name == "Save")
        {
            // The captain is recovered from the current sprite name, so SelectCaptain must already
            // have set the sprite; an unrecognised name is saved as captain 1.
            mDeckSaved = GetCaptainNumberByName(mCaptain.mCardSprite.GetCurrentSpriteDef().name).ToString();
            for ( int i  = 0; i < mDeckList.Count; i++)
            {
                // Only active slots are written, in slot order, each prefixed with "*".
                if (mDeckList[i].gameObject.activeSelf == true)
                {
                    mDeckSaved =  mDeckSaved + "*" + mDeckList[i].GetCardId().ToString();
                }
            }
            mDeckSaved = mDeckSaved + "*"; //there is an extra one with captain selected at start
            // The flag is only raised when the faction minimum is met;
            // UpdateDeckCreationController performs the actual save.
            if (DeckRequirementsFullFilled(mDeckSaved) == true)
            {
                mSaveButtonPressed = true;
            }
            else
            {
                StartCoroutine(MessageErrorAndFadeOut("Don't have the minimum faction cards in the deck", 5f, EasingType.Linear));
            }

        }
    }

    /// <summary>
    /// Counts slots whose faction equals the captain's and whose valid flag is set. For example, a
    /// requirement of 8 with 7 such cards returns false.
    /// </summary>
    public bool DeckRequirementsFullFilled( string aDeck )
    {
        int lRequirementsFilled = 0;
        for( int i = 0; i < mDeckList.Count; i++ )
        {
            if ( mDeckList[i].GetCardFaction() == mCurrentCaptainFactionString )
                if ( mDeckList[i].GetValidCard() == true )
                    lRequirementsFilled++;
        }

        return ( lRequirementsFilled >= mCurrentCaptainRequirements );
    }

    /// <summary>
    /// Inverse of the numbering used by the chooser and SetStringToSideDeck. Any other name falls
    /// back to 1, the same number as Tyedan.
    /// </summary>
    public int GetCaptainNumberByName( string aName )
    {
        switch (aName)
        {
            case "Injros":
                return 3;

            case "Nuala":
                return 4;

            case "Vesth":
                return 2;

            case "Tyedan":
                return 1;

            case "Torgund":
                return 5;

            case "Dagaar":
                return 6;
        }
        return 1;
        
    }



	/// <summary>
	/// Returns the state the caller should switch to, and save takes precedence over cancel.
	/// mSaveButtonPressed stays set until ControlButtonsTo(false), so every call before then calls
	/// SaveDeck again.
	/// </summary>
	public EGameState UpdateDeckCreationController()
    {
        if (mSaveButtonPressed == true)
        {
            mMainGameController.SaveDeck( mDeckSaved );
            return EGameState.Lobby;
        }

        if (mCancelClicked == true)
            return EGameState.Lobby;

        return EGameState.BuildingDeck;
    }

    /// <summary>
    /// ResetDecklist clears the valid flags before SetStringToSideDeck reloads the player's current
    /// deck and captain into the slots.
    /// </summary>
    public void StartState()
    {
        gameObject.SetActive(true);
        ResetDecklist();
        SetButtonsAndBoard(true);
        ControlButtonsTo(false);
        mCaptain.gameObject.SetActive(true);
        mMainGameController.ActivateSelector(ESelectorPossibilities.ConstructingDeck);

        SetStringToSideDeck( mMainGameController.GetPlayerCurrentSelectedDeck() );  //test update deck actual
        mWarnings.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the button flags so the next StartState begins with no pending save or cancel.
    /// </summary>
    public void EndState()
    {
        gameObject.SetActive(false);
        SetButtonsAndBoard(false);
        AllCardsTo(false);
        ControlButtonsTo(false);
        mMainGameController.DeactivateSelector();
        mWarnings.gameObject.SetActive(false);
        SetCaptainChoosingAndLayoutTo( false );
    }

    /// <summary>
    /// Only clears the valid flag; each slot stays active or inactive as it was.
    /// </summary>
    public void ResetDecklist()
    {
        for (int i = 0; i < mDeckList.Count; i++ )
        {
            mDeckList[i].SetValidCard(false);
        }
    }

    /// <summary>
    /// Set true or false all buttons and menu graphics
    /// </summary>
    /// <param name="aValue">aValue true or false</param>
    public void SetButtonsAndBoard( bool aValue )
    {
        mSaveButton.gameObject.SetActive(aValue);
        mDeckCreationSprite.gameObject.SetActive(aValue);
        mDeckLayout.gameObject.SetActive(aValue);
    }

    /// <summary>
    /// Portrait i is loaded with captain i + 1 even when hiding. The requirement label is toggled
    /// only when the matching ability label exists.
    /// </summary>
    public void SetCaptainChoosingAndLayoutTo( bool aValue )
    {
        for (int i = 0; i < mCaptainChoosing.Count; i++)
        {
            mCaptainChoosing[i].gameObject.SetActive(aValue);
            switch (i)
            {
                case 0:
                    mCaptainChoosing[i].SetCardValues( mCardsInformation.GetCaptain( 1 ) );
                    break;
                case 1:
                    mCaptainChoosing[i].SetCardValues(mCardsInformation.GetCaptain(2));
                    break;
                case 2:
                    mCaptainChoosing[i].SetCardValues(mCardsInformation.GetCaptain(3));
                    break;
                case 3:
                    mCaptainChoosing[i].SetCardValues(mCardsInformation.GetCaptain(4));
                    break;
                case 4:
                    mCaptainChoosing[i].SetCardValues(mCardsInformation.GetCaptain(5));
                    break;
                case 5:
                    mCaptainChoosing[i].SetCardValues(mCardsInformation.GetCaptain(6));
                    break;
            }
            if (mCaptainsAbilities[i] != null)
            {
                mCaptainsAbilities[i].gameObject.SetActive(aValue);
                mCaptainsAbilities[i].text = mCaptainChoosing[i].GetAbilitiesText();
                mCaptainsRequirements[i].gameObject.SetActive(aValue);
            }
        }
        mCaptainLayoutChoosing.gameObject.SetActive(aValue);
    }

    /// <summary>
    /// Set all buttons to a value
    /// </summary>
    public void ControlButtonsTo( bool aValue )
    {
        // Writes the same value to the captain, save and cancel flags; callers pass false to drop
        // pending actions.
        mCaptainPressed = aValue;
        mSaveButtonPressed = aValue;
        mCancelClicked = aValue;
    }
    #endregion

    #region PRIVATE METHODS
    /// //////////////CARD TO DECK
    /// <summary>
    /// Corroutine of the transition of cards from collection to deck
    /// </summary>
    /// <param name="aCardAnimating">The card to move to deck</param>
    /// <param name="aFinalPosition">The position final</param>
    private IEnumerator CardFromCollectionToDeck(C_CardGraphic aCardAnimating, Vector3 aFinalPosition)
    {
        float t = 0;
        Vector3 lOriginalPosition = aCardAnimating.transform.position;
        aCardAnimating.gameObject.SetActive(true);
        t = 0;
        // Uses real time, so the flight speed does not change with Time.timeScale.
        float lastTime = Time.realtimeSinceStartup;
        while (t < 1f)
        {
            // Lerping from the current position with a rising t makes the card close in on the
            // target. Since t grows by elapsed seconds, the flight ends after about one second.
            aCardAnimating.transform.position = Vector3.Lerp(aCardAnimating.transform.position, aFinalPosition, t);
            t += (Time.realtimeSinceStartup - lastTime);
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
        // Putting the card back and hiding it leaves mMovingCard ready for the next flight.
        aCardAnimating.transform.position = lOriginalPosition;
        aCardAnimating.gameObject.SetActive(false);
    }

    private bool CheckIfHaveAllCardsOfIdInDeckAlready( C_CardGraphic aCardGraphic, Dictionary<int, int> aCardsQuantity )
    {
        // Returns true when every owned copy is already in the deck: with 2 owned and 2 valid in
        // the deck, 2 > 2 is false. The card id must be a key of aCardsQuantity, or the lookup
        // throws KeyNotFoundException.
        if (aCardsQuantity[aCardGraphic.GetCardId()] > GetCardCountInDeckOfType(aCardGraphic))
            return false;

        return true;
    }
    /// <summary>
    /// Get the quantity of cards in the deck
    /// </summary>
    /// <param name="aCardGraphic">Card to locate</param>
    /// <returns>Number of cards in the deck with the same ID as the one to check</returns>
    private int GetCardCountInDeckOfType(C_CardGraphic aCardGraphic)
    {
        // Counts only slots with the valid flag, so invalidated slots do not use up copies.
        int lResult = 0;
        for (int i = 0; i < mDeckList.Count; i++)
            if (mDeckList[i].GetCardId() == aCardGraphic.GetCardId())
                if (mDeckList[i].GetValidCard() == true)
                    lResult++;
        return lResult;
    }

    /// <summary>
    /// Get string with the cards saved into the deck.
    /// </summary>
    /// <returns>String with cards</returns>
    public string GetDeckSaved()
    {
        return mDeckSaved;
    }

    /// <summary>
    /// A card of the desklist was clicked
    /// </summary>
    /// <param name="aNumCardClicked">Number clicked: 0 - mDeckList.Count - 1</param>
    private void DeckListCardClicked(int aNumCardClicked)
    {
        //RemoveCardInformation
        int lSlot = aNumCardClicked;

        bool lEmptyCard = false;
        // Shifts each following card down one slot until the next slot is inactive, then that last
        // occupied slot loses its valid flag. Example: with slots 0-4 filled, clicking 2 copies 3
        // into 2 and 4 into 3, and slot 4 is invalidated.
        for ( ; lSlot < mDeckList.Count - 1 && lEmptyCard == false; lSlot++)
        {
            if (mDeckList[lSlot + 1].gameObject.activeSelf == true)
            {
                mDeckList[lSlot].CopyCard(mDeckList[lSlot + 1]);
            }
            else
            {
                lEmptyCard = true;
                mDeckList[lSlot].SetValidCard(false);
            }
        }
        //if no empty card found, means it needs to be disactivated
        if (lEmptyCard == false)
        {
            // When every slot was filled, the shift ran to the end, so the final slot is the one
            // to clear.
            mDeckList[mDeckList.Count - 1].SetValidCard(false);
        }
    }


    /// <summary>
    /// Checks into the deck list for a card that is not active. If found, activates it and add it to the deck
    /// </summary>
    /// <param name="aCardGraphic">The card to add to the deck</param>
    /// <returns>True if found card -> Activates card in deck and applies the information and animates. False if card not found to add it and deactivate it</returns>
    public bool CheckIfPutCardInTheDeckAndDoAnimation(C_CardGraphic aCardGraphic, Dictionary<int, int> aCardsQuantity)
    {
        //Initialize deck graphic to add the deck card. return true or false if the card has been put in or not.

        bool lResult = false;
        int lSlot = 0;
        // Refuses the card with a warning when all owned copies are already placed. A full deck
        // returns false below with no message.
        if ( CheckIfHaveAllCardsOfIdInDeckAlready( aCardGraphic, aCardsQuantity ) == true )
        {
            StartCoroutine(MessageErrorAndFadeOut("Don't have enough copies of this card", 5f, EasingType.Linear));
            return false;
        }

        // Example: with slots 0-2 active, slot 3 is found, and lSlot is 4 when the loop exits.
        for (; lSlot < mDeckList.Count && lResult == false; lSlot++)
        {
            if (mDeckList[lSlot].gameObject.activeSelf == false)
                lResult = true;
        }

        lSlot--; //when found, loop added a unit 

        if (lResult == true)
        {
            // The slot gets the card at once; mMovingCard only provides the visual flight to a
            // fixed world position.
            mDeckList[lSlot].CopyCard(aCardGraphic);
            mDeckList[lSlot].SetValidCard(true);

            mMovingCard.CopyCard(aCardGraphic);
            mMovingCard.SetValidCard(true);
            mMovingCard.transform.position = aCardGraphic.transform.position;
            StartCoroutine(CardFromCollectionToDeck(mMovingCard, new Vector3(8f, -2.35f, 0f)));
            return true;
        }


        return false;
    }

    

    /// <summary>
    /// Cancels deck creation.
    /// </summary>
    public void CancelClicked()
    {
        mCancelClicked = true;
    }

    /// <summary>
    /// Messages error during deck creation if forbidden action is performed
    /// </summary>
    private IEnumerator MessageErrorAndFadeOut(string aMessageToShow, float time, EasingType ease = EasingType.Linear, System.Func<double, EasingType, float> easingFunction = null)
    {
        // Falls back to Easing.EaseInOut when no function is given; ease is passed through to it.
        easingFunction = easingFunction ?? Easing.EaseInOut;
        mWarnings.text = aMessageToShow;
        float t = 0;
        float lastTime = Time.realtimeSinceStartup;
        // Fades alpha from 1 to 0 while keeping the current RGB. t advances by elapsed real
        // seconds divided by time, so a time of 5 fades over about five seconds. The text stays
        // set after the fade.
        Color initialColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 1f);
        Color endColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 0);
        while (t < 1)
        {
            mWarnings.color = Color.Lerp(initialColor, endColor, easingFunction(t, ease));
            t += ((Time.realtimeSinceStartup - lastTime) / time);
            lastTime = Time.realtimeSinceStartup;

            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Parses the deck text made on Save back into the captain and slots. Empty text, or text
    /// starting with "L", shows no deck cards and defaults to Injros.
    /// </summary>
    public void SetStringToSideDeck( string aDeckPassed )
	{
		int currentCard = -1;
        int j = 0;
		bool first = true;
		if (aDeckPassed.Length <= 0)
        {
            AllCardsTo(false);
			SelectCaptain( ECaptain.Injros );
			mCaptain.gameObject.SetActive( true );
			
			return;
        }

        if ( (aDeckPassed[0]).ToString() == "L" )
        {
            AllCardsTo(false);
			SelectCaptain( ECaptain.Injros );
			mCaptain.gameObject.SetActive( true );
			
			return;
        }

       
        // Worked case "3*12*7*": the "*" at index 1 yields captain 3 and leaves "12*7*". The "*"
        // at index 2 puts card 12 into slot 0 and leaves "7*". Card 7 then goes into slot 1.
        for ( int i = 0; i < aDeckPassed.Length; i++ ) // aDeckPassed is the deck information in string form
        {
            if ( aDeckPassed[i].ToString() == "*" )
			{
                if ( first == true )
				{
                    string captain = aDeckPassed.Substring (0, i + 1);
                    captain = captain.Replace("*", string.Empty);

                    // A number outside 1-6 leaves the previous captain selected, and non-numeric
                    // text makes int.Parse throw FormatException.
                    switch ( int.Parse(captain) )
                    {
                        case 1:
                            SelectCaptain(ECaptain.Tyedan);
                            break;
                        case 2:
                            SelectCaptain(ECaptain.Vesth);
                            break;
                        case 3:
                            SelectCaptain(ECaptain.Injros);
                            break;
                        case 4:
                            SelectCaptain(ECaptain.Nuala);
                            break;
                        case 5:
                            SelectCaptain(ECaptain.Torgund);
                            break;
                        case 6:
                            SelectCaptain(ECaptain.Dagaar);
                            break;
                    }


					aDeckPassed = aDeckPassed.Remove(0, i + 1);
					first = false;
				}
				else
				{
					//Captain is set, start filling up deck cards
					string lIdText = aDeckPassed.Substring(0, i + 1);
					lIdText = lIdText.Replace("*", string.Empty);
					currentCard = int.Parse(lIdText);
					aDeckPassed = aDeckPassed.Remove(0, i + 1);
                    // j counts filled slots from 0, so the text may hold at most mDeckList.Count
                    // card ids.
                    mDeckList[j].SetCardValues(mCardsInformation.GetCard(currentCard));
					mDeckList[j].gameObject.SetActive( true );
                    mDeckList[j].SetValidCard(true);
                    j++;
				}
				// The loop's i++ runs next, so scanning resumes at index 1 of the shortened text,
				// past the first digit of the next id.
				i = 0; //Restart the cycle
            }
        }
    }
}
