/*
 * Runs the booster-opening screen. The player picks one of six booster types, which swaps the pack
 * sprite and moves a selection circle, then presses the open button, which checks the owned count
 * and sends the chosen type to the "openbooster" server script. When the reply arrives,
 * OnBoosterOpened updates the owned counts, fills in the received cards and records them, and
 * starts OpenBooster. OpenBooster darkens the screen, locks the other buttons and flies three to
 * five cards out from a shared origin. Clicking a card plays a reveal that fades its back away and
 * shows its rarity, and per-card flags track which cards are revealed. UpdateOpeningBoosters
 * closes the spread on a click once every shown card is revealed and landed, then returns the next
 * game state from the shop and main menu flags.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Initialize and Clicked override C_GenericController and call the base first. mMainGameController
/// and mCardsInformation are not declared in this class, so they come from the base.
/// </summary>
public class C_OpenBoostersController : C_GenericController
{
	// The boosters you can choose to open
	public tk2dUIItem		mBoosterNovice;
	public tk2dUIItem		mBoosterAdvanced;
	public tk2dUIItem		mBoosterExpert;
	public tk2dUIItem		mBoosterExpertAlenia;
	public tk2dUIItem		mBoosterExpertMirya;
	public tk2dUIItem		mBoosterExpertKaar;
	
	// Top meshes blue buttons
	public tk2dUIItem		mGoHome;
	public tk2dUIItem		mGoShop;
	
	// The button to start the opening action
	public tk2dUIItem		mOpenBooster;
	
	//type of the booster the user chooses. By default is the cheaper one
	private			EBoosterType	mCurrentBooster;
	
	// The face that will be changed depending on the booster chosen
	public tk2dSprite		mOpenBoosterBackground;
	/// <summary>
	/// Shows the selected pack's image; Clicked swaps its sprite by name.
	/// </summary>
	public tk2dSprite		mSpriteToOpen;
	public tk2dTextMesh		mMesh0;
	public tk2dTextMesh		mMesh1;
	public tk2dTextMesh		mMesh2;
	public tk2dTextMesh		mMesh3;
	public tk2dTextMesh		mMesh4;
	public tk2dTextMesh		mMesh5;
	
	// The cards the booster will have
	public C_CardGraphic	mCard0;
	public C_CardGraphic	mCard1;
	public C_CardGraphic	mCard2;
	public C_CardGraphic	mCard3;
	public C_CardGraphic	mCard4;
	/// <summary>
	/// Each back moves with its card during flight and is faded out by DoSpriteRevealFX when that
	/// card is clicked.
	/// </summary>
	public tk2dSprite		mCardBack0;
	public tk2dSprite		mCardBack1;
	public tk2dSprite		mCardBack2;
	public tk2dSprite		mCardBack3;
	public tk2dSprite		mCardBack4;
	
	// Rarity of the card texts, at the bottom
	public tk2dTextMesh		mRarity0;
	public tk2dTextMesh		mRarity1;
	public tk2dTextMesh		mRarity2;
	public tk2dTextMesh		mRarity3;
	public tk2dTextMesh		mRarity4;
	
	// Sprites that recognize which booster you have to press in
	public 	tk2dSprite		mBoosterNoviceBuyCircle;
	public 	tk2dSprite		mBoosterAdvancedBuyCircle;
	public 	tk2dSprite		mBoosterExpertBuyCircle;
	public 	tk2dSprite		mBoosterExpertAleniaBuyCircle;
	public 	tk2dSprite		mBoosterExpertMiryaBuyCircle;
	public 	tk2dSprite		mBoosterExpertKaarBuyCircle;

	// The node used to make the deck disappear Fade Out and Fade In
	public tk2dSprite		mFader;
	
	/// <summary>
	/// Set by Clicked for the ToMainMenu and ToShop items and read by UpdateOpeningBoosters to pick
	/// the next state; AllClicksTo clears them.
	/// </summary>
	private	bool			mClickedMainMenu;
	private	bool			mClickedGoShop;
	
	/// <summary>
	/// Per-card reveal flags. A set flag blocks a second reveal of that card, and AllCardsClicked
	/// needs the flag of every active card.
	/// </summary>
	private	bool			mClickedCard0;
	private	bool			mClickedCard1;
	private	bool			mClickedCard2;
	private	bool			mClickedCard3;
	private	bool			mClickedCard4;
	/// <summary>
	/// Set only when OpenBooster's flight loop ends, so the closing click is ignored while cards
	/// are still moving.
	/// </summary>
	private bool			mCardsLanded;

	// The initial position of the cards
	private Vector3			mCardsStartingPosition;
	
	/// <summary>
	/// Hides all buttons, labels and the fader, clears the flags and selects the novice booster.
	/// mCard0's position in the scene becomes the shared origin that every card flies from and is
	/// reset to. The object deactivates itself at the end, so it stays hidden until StartState.
	/// </summary>
	public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase )
	{
		base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);

		AllButtonsTo(false);
		AllClicksTo(false);
		AllMeshesTo(false);
		
		mFader.gameObject.SetActive(false);
		mOpenBoosterBackground.gameObject.SetActive(false);
		
		mCurrentBooster = EBoosterType.BoosterNovice;
		mCardsStartingPosition = mCard0.gameObject.transform.position;
		mCard0.GetComponent<tk2dUIItem>().OnHoverOver += HoveringCard;
		mCard0.GetComponent<tk2dUIItem>().OnHoverOut += DisHoveringCard;
		
		this.gameObject.SetActive(false);

	}	
	
	public void HoveringCard()
	{
			
	}
	
	public void DisHoveringCard()
	{
				
	}
	
	/// <summary>
	/// Clicked calls this before turning one circle on, so only one selection circle stays visible.
	/// </summary>
	public void DeactivateAllCircles()
	{
		mBoosterNoviceBuyCircle.gameObject.SetActive(false);
		mBoosterAdvancedBuyCircle.gameObject.SetActive(false);
		mBoosterExpertBuyCircle.gameObject.SetActive(false);
		mBoosterExpertAleniaBuyCircle.gameObject.SetActive(false);
		mBoosterExpertMiryaBuyCircle.gameObject.SetActive(false);
		mBoosterExpertKaarBuyCircle.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Dispatches on the clicked item's GameObject name. The checks are separate ifs rather than
	/// else-ifs, so every name is compared on each click. Booster names change the sprite, the
	/// current type and the circle; the navigation names only raise flags that
	/// UpdateOpeningBoosters reads.
	/// </summary>
	public override void Clicked(tk2dUIItem clickedUIItem)
	{
		base.Clicked(clickedUIItem);

		if(clickedUIItem.name == "BoosterNovice")
		{
			mSpriteToOpen.SetSprite("NovicePack");
			mCurrentBooster = EBoosterType.BoosterNovice;
			DeactivateAllCircles();
			mBoosterNoviceBuyCircle.gameObject.SetActive(true);
		}
		
		if(clickedUIItem.name == "BoosterAdvanced")
		{
			mSpriteToOpen.SetSprite("AdvancedPack");
			mCurrentBooster = EBoosterType.BoosterAdvanced;	
			DeactivateAllCircles();
			mBoosterAdvancedBuyCircle.gameObject.SetActive(true);
		}
		
		if(clickedUIItem.name == "BoosterExpert")
		{
			mSpriteToOpen.SetSprite("ExpertPack");
			mCurrentBooster = EBoosterType.BoosterExpert;	
			DeactivateAllCircles();
			mBoosterExpertBuyCircle.gameObject.SetActive(true);
		}
		
		
		// These items are matched by the names BoosterAlenia, BoosterKaar and BoosterMirya, while
		// their fields and circles use the Expert prefix.
		if(clickedUIItem.name == "BoosterAlenia")
		{
			mSpriteToOpen.SetSprite("AleniaPack");
			mCurrentBooster = EBoosterType.BoosterAlenia;	
			DeactivateAllCircles();
			mBoosterExpertAleniaBuyCircle.gameObject.SetActive(true);
		}
		
		if(clickedUIItem.name == "BoosterKaar")
		{
			mSpriteToOpen.SetSprite("KaarPack");
			mCurrentBooster = EBoosterType.BoosterKaar;	
			DeactivateAllCircles();
			mBoosterExpertKaarBuyCircle.gameObject.SetActive(true);
		}
		
		if(clickedUIItem.name == "BoosterMirya")
		{
			mSpriteToOpen.SetSprite("MiryaPack");
			mCurrentBooster = EBoosterType.BoosterMirya;	
			DeactivateAllCircles();
			mBoosterExpertMiryaBuyCircle.gameObject.SetActive(true);
		}
		
		if(clickedUIItem.name == "ToShop")
		{
			mClickedGoShop = true;
		}
		
		if(clickedUIItem.name == "ToMainMenu")
		{
			mClickedMainMenu = true;
		}
		
		// No cards or counts change here; those updates wait for OnBoosterOpened.
		if(clickedUIItem.name == "BoosterToOpen")
		{
			//if the user doesn't have enough boosters to open, can't proceed
			if(!CanOpenBooster())
				return;
			
			// Each type maps to the lowercase value sent as BoosterType; for example, BoosterMirya
			// sends "mirya".
			Dictionary<string,object> lPayload = new Dictionary<string,object>();
			if(mCurrentBooster == EBoosterType.BoosterNovice)
			{
				lPayload.Add("BoosterType","novice");
			}
			else if(mCurrentBooster == EBoosterType.BoosterAdvanced)
			{
				lPayload.Add("BoosterType","advanced");
			}
			else if(mCurrentBooster == EBoosterType.BoosterExpert)
			{
				lPayload.Add("BoosterType","expert");
			}
			else if(mCurrentBooster == EBoosterType.BoosterAlenia)
			{
				lPayload.Add("BoosterType","alenia");
			}
			else if(mCurrentBooster == EBoosterType.BoosterMirya)
			{
				lPayload.Add("BoosterType","mirya");
			}
			else if(mCurrentBooster == EBoosterType.BoosterKaar)
			{
				lPayload.Add("BoosterType","kaar");
			}
			// The success flag and the returned object are handed to OnBoosterOpened through the
			// callback.
			GamedoniaScripts.Run("openbooster",lPayload,OnBoosterOpened);
		}
		
		// Card items are named Card0 to Card4. The loop builds each name, and the switch picks the
		// matching flag, back and rarity label. The flag is set before the coroutine starts, so
		// repeat clicks on a revealed card do nothing until the flags are flushed.
		for(int i = 0; i < 5; i++)
		{
			if(clickedUIItem.name == "Card"+i.ToString())
			{
				switch(i)
				{
				case 0:
					if(!mClickedCard0)
					{
						mClickedCard0 = true;
						StartCoroutine(DoSpriteRevealFX(mCardBack0, mRarity0));
					}
					break;
					
				case 1:
					if(!mClickedCard1)
					{
						mClickedCard1 = true;
						StartCoroutine(DoSpriteRevealFX(mCardBack1, mRarity1));
					}
					break;
					
				case 2:
					if(!mClickedCard2)
					{
						mClickedCard2 = true;
						StartCoroutine(DoSpriteRevealFX(mCardBack2, mRarity2));
					}
					break;
					
				case 3:
					if(!mClickedCard3)
					{
						mClickedCard3 = true;
						StartCoroutine(DoSpriteRevealFX(mCardBack3, mRarity3));
					}
					break;
					
				case 4:
					if(!mClickedCard4)
					{
						mClickedCard4 = true;
						StartCoroutine(DoSpriteRevealFX(mCardBack4, mRarity4));
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Expects a list of at least eight entries whose string forms parse as int. Entries 0 to 4 are
	/// card ids, 5 is the number of cards to show, and 6 and 7 go to SetOwnedBoosters. Card ids 3
	/// and 4 may be -1, which SetCardValues skips. SetMeshValues runs after SetOwnedBoosters so the
	/// labels show the new counts. On failure only the last error is logged.
	/// </summary>
	public void OnBoosterOpened(bool aSuccess, object aReturnedObject)
	{
		if(aSuccess)
		{
			List<object> lCardsObtained = aReturnedObject as List<object>;
		
			//we (try to) add the boosters
			mMainGameController.SetOwnedBoosters(int.Parse(lCardsObtained[6].ToString()), int.Parse(lCardsObtained[7].ToString()));
			SetMeshValues();
			
			//We (try to) add cards
			StartCoroutine(OpenBooster(int.Parse(lCardsObtained[0].ToString()), int.Parse(lCardsObtained[1].ToString()), int.Parse(lCardsObtained[2].ToString()), int.Parse(lCardsObtained[3].ToString()), int.Parse(lCardsObtained[4].ToString()), int.Parse(lCardsObtained[5].ToString())));
		}
		else //dang.. .something went wrong.
		{
			Debug.Log(Gamedonia.Gamedonia.getLastError().ToString());
		}
	}

	/// <summary>
	/// Toggles the colliders of the booster, open and navigation buttons but leaves the card
	/// colliders alone, so the cards stay clickable while the rest is locked.
	/// </summary>
	private void PhysicsOfAllElementsExceptCardsTo(bool aValue)
	{
		mOpenBooster.GetComponent<Collider>().enabled = aValue;
		mBoosterNovice.GetComponent<Collider>().enabled = aValue;
		mBoosterAdvanced.GetComponent<Collider>().enabled = aValue;
		mBoosterExpert.GetComponent<Collider>().enabled = aValue;
		mBoosterExpertAlenia.GetComponent<Collider>().enabled = aValue;
		mBoosterExpertMirya.GetComponent<Collider>().enabled = aValue;
		mBoosterExpertKaar.GetComponent<Collider>().enabled = aValue;
		mGoHome.GetComponent<Collider>().enabled = aValue;
		mGoShop.GetComponent<Collider>().enabled = aValue;
	}
	
	/// <summary>
	/// Hides the rarity labels, locks the other buttons, fills the card faces (which also adds the
	/// cards to the collection), starts the fade to black alongside, and moves every card to the
	/// origin before activating them. Each branch then lerps the active cards to fixed offsets.
	/// lCounter grows by frame time and Vector3.Lerp clamps t at 1, so the last frame lands exactly
	/// on the target after about one second, roughly 60 frames at 60 frames per second.
	/// </summary>
	private IEnumerator OpenBooster(int aCard1, int aCard2, int aCard3, int aCard4, int aCard5, int aValidCards)
	{
		RarityMeshesTo(false);
		PhysicsOfAllElementsExceptCardsTo(false);

		// The fader starts fully transparent so the fade in BlackenerScreen begins from clear.
		mFader.color = Color.clear;
		
		SetCardValues(aCard1, aCard2, aCard3, aCard4, aCard5);
		StartCoroutine(BlackenerScreen());
		
		InitializeCardsAndGetValuesOfBooster();
		
		AllCardsTo(true);

		float lCounter = 0;
		
		//Depending on how many cards have being created, will get a position assigned
		if(aValidCards == 5)
		{
			// Five-card layout: two cards upper left and upper right, two lower at the sides and
			// one straight below. For example, mCard0 ends at x - 4.5, y + 5.
			while(lCounter < 1.0f)
			{
				lCounter += Time.deltaTime;

				mCard0.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x - 4.5f, mCardsStartingPosition.y + 5f, mCardsStartingPosition.z), lCounter);
				mCard1.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x + 9.5f, mCardsStartingPosition.y - 1f, mCardsStartingPosition.z), lCounter);
				mCard2.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x + 4.5f, mCardsStartingPosition.y + 5f, mCardsStartingPosition.z), lCounter);
				mCard3.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x - 9.5f, mCardsStartingPosition.y - 1f, mCardsStartingPosition.z), lCounter);
				mCard4.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x, mCardsStartingPosition.y - 5f, mCardsStartingPosition.z), lCounter);

				mCardBack0.transform.position = mCard0.transform.position;
				mCardBack1.transform.position = mCard1.transform.position;
				mCardBack2.transform.position = mCard2.transform.position;
				mCardBack3.transform.position = mCard3.transform.position;
				mCardBack4.transform.position = mCard4.transform.position;
	
				yield return null;
			}
		}
		else if(aValidCards == 4)
		{
			// The spare fifth card and its back are hidden. AllCardsClicked treats inactive cards
			// as clicked, so four clicks finish the reveal.
			mCard4.gameObject.SetActive(false);
			mCardBack4.gameObject.SetActive(false);
			
			while(lCounter < 1.0f)
			{
				lCounter += Time.deltaTime;
				
				mCard0.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x, mCardsStartingPosition.y - 6f, mCardsStartingPosition.z), lCounter);
				mCard1.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x, mCardsStartingPosition.y + 5f, mCardsStartingPosition.z), lCounter);
				mCard2.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x + 7.5f, mCardsStartingPosition.y - 0.5f, mCardsStartingPosition.z), lCounter);
				mCard3.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x - 7.5f, mCardsStartingPosition.y - 0.5f, mCardsStartingPosition.z), lCounter);
				
				mCardBack0.transform.position = mCard0.transform.position;
				mCardBack1.transform.position = mCard1.transform.position;
				mCardBack2.transform.position = mCard2.transform.position;
				mCardBack3.transform.position = mCard3.transform.position;
				
				yield return null;
			}
		}
		else // aValidCards == 3
		{
			// Any count other than 5 or 4 lands here and shows three cards.
			mCard3.gameObject.SetActive(false);
			mCard4.gameObject.SetActive(false);
			
			mCardBack3.gameObject.SetActive(false);
			mCardBack4.gameObject.SetActive(false);
			
			while(lCounter < 1.0f)
			{
				lCounter += Time.deltaTime;
				
				mCard0.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x - 7.5f, mCardsStartingPosition.y - 5f, mCardsStartingPosition.z), lCounter);
				mCard1.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x, mCardsStartingPosition.y + 5f, mCardsStartingPosition.z), lCounter);
				mCard2.transform.position = Vector3.Lerp(mCardsStartingPosition, new Vector3(mCardsStartingPosition.x + 7.5f, mCardsStartingPosition.y - 5f, mCardsStartingPosition.z), lCounter);
				
				mCardBack0.transform.position = mCard0.transform.position;
				mCardBack1.transform.position = mCard1.transform.position;
				mCardBack2.transform.position = mCard2.transform.position;
				
				yield return null;
			}
		}
		// From here on UpdateOpeningBoosters may accept the closing click.
		mCardsLanded = true;
	}
	
	/// <summary>
	/// Fades the fader from transparent toward black. t equals lCounter and the loop stops once
	/// lCounter passes 0.8, so the fader ends near 80 percent black rather than fully opaque.
	/// </summary>
	private  IEnumerator BlackenerScreen()
	{
		mFader.gameObject.SetActive(true);
		float lCounter = 0f;
		while(lCounter < 0.8f)
		{
			lCounter += Time.deltaTime;
			mFader.color = Color.Lerp(Color.clear, Color.black, lCounter);
			yield return null;
		}
	}
	
	/// <summary>
	/// Lerps from the current color toward clear with t = 2 * lCounter, so t reaches 1 as the 0.5
	/// second loop ends, and any alpha at or below 0.05 snaps to clear. The buttons' colliders are
	/// re-enabled and the fader hidden only after the fade finishes.
	/// </summary>
	private IEnumerator ClearScreen()
	{
		float lCounter = 0f;
		while(lCounter < 0.5f)
		{
			lCounter += Time.deltaTime;
			mFader.color = Color.Lerp(mFader.color, Color.clear, 2f*lCounter);
			if(mFader.color.a <= 0.05f)
			{
				mFader.color = Color.clear;

			}
			yield return null;
		}
		
		PhysicsOfAllElementsExceptCardsTo(true);
		
		mFader.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs for about two seconds. In the first second the back is lerped from its current color
	/// toward opaque black. In the second second it is lerped toward transparent while the rarity
	/// text fades from clear to its original RGB at full alpha. Because each step starts from the
	/// current color, the change is quick at first. The final line forces the back fully
	/// transparent.
	/// </summary>
	private IEnumerator DoSpriteRevealFX(tk2dSprite aSpriteToModify, tk2dTextMesh aMeshRarity)
	{
		Color lInitialColor = aSpriteToModify.color;
		Color lInitialMeshRarityColor = aMeshRarity.color;
		
		// The label is made active with alpha 0 so it stays invisible until the second phase.
		aMeshRarity.gameObject.SetActive(true);
		aMeshRarity.color = new Color(aMeshRarity.color.r, aMeshRarity.color.g, aMeshRarity.color.b, 0);
		float lCounter = 0f;
		while(lCounter < 2f)
		{
			lCounter += Time.deltaTime;
			
			if(lCounter < 1f)
			{
				aSpriteToModify.color = Color.Lerp(aSpriteToModify.color, new Color(0f, 0f, 0f, 1f), lCounter);
			}
			else
			{
				aSpriteToModify.color = Color.Lerp(aSpriteToModify.color, new Color(0f,0f,0f,0f), lCounter-1f);
				aMeshRarity.color = Color.Lerp(Color.clear, new Color(lInitialMeshRarityColor.r,lInitialMeshRarityColor.g,lInitialMeshRarityColor.b, 1.0f), lCounter-1f);
			}
			
			yield return null;
		}
		aSpriteToModify.color = new Color(0f, 0f, 0f, 0f);

		
	}
	/// <summary>
	/// Reset the cards into the center of the screen.
	/// </summary>
	private void InitializeCardsAndGetValuesOfBooster()
	{
		// Only the cards move here; the backs catch up on the first frame of OpenBooster's flight
		// loop.
		mCard0.transform.position = mCardsStartingPosition;
		mCard1.transform.position = mCardsStartingPosition;
		mCard2.transform.position = mCardsStartingPosition;
		mCard3.transform.position = mCardsStartingPosition;
		mCard4.transform.position = mCardsStartingPosition;
	}
	
	/// <summary>
	/// Sets the internal values according to the cards Ids
	/// </summary>
	/// <param name="aCard1">A card1.</param>
	/// <param name="aCard2">A card2.</param>
	/// <param name="aCard3">A card3.</param>
	private void SetCardValues(int aCard1, int aCard2, int aCard3, int aCard4, int aCard5)
	{
		// The first three ids are always filled. Ids four and five are used only when not -1, so
		// in smaller boosters the spare cards keep their previous values and OpenBooster hides
		// them. The rarity text is the rarity's ToString, with " (Foil)" added for foil cards, and
		// its color comes from the card graphic.
		mCard0.SetCardValues(mCardsInformation.GetCard(aCard1));
		mRarity0.text = mCardsInformation.GetCard(aCard1).GetCardRarity().ToString();
		if( mCardsInformation.GetCard(aCard1).GetCardFoil())
		{
			mRarity0.text = mRarity0.text + " (Foil)";
		}
		mRarity0.color = mCard0.GetColorFromRarity(mCardsInformation.GetCard(aCard1).GetCardRarity());
		
		mCard1.SetCardValues(mCardsInformation.GetCard(aCard2));
		mRarity1.text = mCardsInformation.GetCard(aCard2).GetCardRarity().ToString();		
		if( mCardsInformation.GetCard(aCard2).GetCardFoil())
		{
			mRarity1.text = mRarity1.text + " (Foil)";
		}
		
		mRarity1.color = mCard1.GetColorFromRarity(mCardsInformation.GetCard(aCard2).GetCardRarity());
		
		mCard2.SetCardValues(mCardsInformation.GetCard(aCard3));
		mRarity2.text = mCardsInformation.GetCard(aCard3).GetCardRarity().ToString();
		if( mCardsInformation.GetCard(aCard3).GetCardFoil())
		{
			mRarity2.text = mRarity2.text + " (Foil)";
		}
		mRarity2.color = mCard2.GetColorFromRarity(mCardsInformation.GetCard(aCard3).GetCardRarity());
		
		if( aCard4 != -1)
		{
			mCard3.SetCardValues(mCardsInformation.GetCard(aCard4));
			mRarity3.text = mCardsInformation.GetCard(aCard4).GetCardRarity().ToString();
			if( mCardsInformation.GetCard(aCard4).GetCardFoil())
			{
				mRarity3.text = mRarity3.text + " (Foil)";
			}
			mRarity3.color = mCard3.GetColorFromRarity(mCardsInformation.GetCard(aCard4).GetCardRarity());
		}
		if( aCard5 != -1)
		{
			mCard4.SetCardValues(mCardsInformation.GetCard(aCard5));
			mRarity4.text = mCardsInformation.GetCard(aCard5).GetCardRarity().ToString();
			
			if( mCardsInformation.GetCard(aCard5).GetCardFoil())
			{
				mRarity4.text = mRarity4.text + " (Foil)";
			}
			mRarity4.color = mCard4.GetColorFromRarity(mCardsInformation.GetCard(aCard5).GetCardRarity());
		}
		
		// Each received card is added to the collection once, here, before any animation runs.
		mMainGameController.AddCardToCollection(aCard1, 1);
		mMainGameController.AddCardToCollection(aCard2, 1);
		mMainGameController.AddCardToCollection(aCard3, 1);
		//booster expert
		if(aCard4 != -1)
		{
			mMainGameController.AddCardToCollection(aCard4, 1);
		}
		
		//alenia, kaar or mirya
		if(aCard5 != -1)
		{
			mMainGameController.AddCardToCollection(aCard5, 1);
		}
	}
	
	/// <summary>
	/// Shows the screen with the buttons and refreshed owned labels and the cards hidden.
	/// AllClicksTo clears mCardsLanded as well, so a value left from an earlier visit cannot close
	/// the next opening early. StopAllCoroutines ends any fade, flight or reveal still running.
	/// </summary>
	public void StartState()
	{
		this.gameObject.SetActive(true);
		
		mOpenBoosterBackground.gameObject.SetActive(true);
		AllButtonsTo(true);
		AllMeshesTo(true);
		AllClicksTo(false);
		SetMeshValues();
		AllCardsTo(false);
		StopAllCoroutines();
		
		RarityMeshesTo(false);
	}
	
	/// <summary>
	/// Re-enables the button colliders, because OpenBooster may have left them disabled, and hides
	/// the fader and the labels.
	/// </summary>
	public void EndState()
	{
		this.gameObject.SetActive(false);
		
		mOpenBoosterBackground.gameObject.SetActive(false);
		AllButtonsTo(false);
		AllMeshesTo(false);
		AllClicksTo(false);
		PhysicsOfAllElementsExceptCardsTo(true);
		
		mFader.gameObject.SetActive(false);
		
		RarityMeshesTo(false);
	}
	
	public void AllButtonsTo(bool aValue)
	{
		mBoosterNovice.gameObject.SetActive(aValue);
		mBoosterAdvanced.gameObject.SetActive(aValue);
		mBoosterExpert.gameObject.SetActive(aValue);
		mBoosterExpertAlenia.gameObject.SetActive(aValue);
		mBoosterExpertKaar.gameObject.SetActive(aValue);
		mBoosterExpertMirya.gameObject.SetActive(aValue);
		mGoShop.gameObject.SetActive(aValue);
		mGoHome.gameObject.SetActive(aValue);
		mOpenBooster.gameObject.SetActive(aValue);
	}
	
	public void AllMeshesTo(bool aValue)
	{
		mMesh0.gameObject.SetActive(aValue);
		mMesh1.gameObject.SetActive(aValue);
		mMesh2.gameObject.SetActive(aValue);
		mMesh3.gameObject.SetActive(aValue);
		mMesh4.gameObject.SetActive(aValue);
		mMesh5.gameObject.SetActive(aValue);
	}
	
	/// <summary>
	/// Besides setting visibility, this always resets every back to opaque white, which undoes the
	/// transparent end color left by DoSpriteRevealFX.
	/// </summary>
	public void AllCardsTo(bool aValue)
	{
		mCard0.gameObject.SetActive(aValue);
		mCard1.gameObject.SetActive(aValue);
		mCard2.gameObject.SetActive(aValue);
		mCard3.gameObject.SetActive(aValue);
		mCard4.gameObject.SetActive(aValue);
		
		mCardBack0.gameObject.SetActive(aValue);
		mCardBack1.gameObject.SetActive(aValue);
		mCardBack2.gameObject.SetActive(aValue);
		mCardBack3.gameObject.SetActive(aValue);
		mCardBack4.gameObject.SetActive(aValue);
		
		mCardBack0.color = new Color(1f,1f,1f, 1.0f);
		mCardBack1.color = new Color(1f,1f,1f, 1.0f);
		mCardBack2.color = new Color(1f,1f,1f, 1.0f);
		mCardBack3.color = new Color(1f,1f,1f, 1.0f);
		mCardBack4.color = new Color(1f,1f,1f, 1.0f);
	}
	
	/// <summary>
	/// mMeshN shows GetOwnedBoosters(N) for N from 0 to 5, the same index order that CanOpenBooster
	/// uses.
	/// </summary>
	public void SetMeshValues()
	{
		mMesh0.text = "Owned: " + mMainGameController.GetOwnedBoosters(0);
		mMesh1.text = "Owned: " + mMainGameController.GetOwnedBoosters(1);
		mMesh2.text = "Owned: " + mMainGameController.GetOwnedBoosters(2);
		mMesh3.text = "Owned: " + mMainGameController.GetOwnedBoosters(3);
		mMesh4.text = "Owned: " + mMainGameController.GetOwnedBoosters(4);
		mMesh5.text = "Owned: " + mMainGameController.GetOwnedBoosters(5);		
	}
	/// <summary>
	/// Sets the navigation flags, every card flag and mCardsLanded to the same value; every call in
	/// this class passes false.
	/// </summary>
	public void AllClicksTo(bool aValue)
	{
		mClickedGoShop = aValue;
		mClickedMainMenu = aValue;
		FlushCardClicks(aValue);
		mCardsLanded = aValue;
	}
	
	public void FlushCardClicks(bool aValue)
	{
		mClickedCard0 = aValue;
		mClickedCard1 = aValue;
		mClickedCard2 = aValue;
		mClickedCard3 = aValue;
		mClickedCard4 = aValue;
	}
	
	public bool IsAnyCardClicked()
	{
		return mClickedCard0 || mClickedCard1 || mClickedCard2 || mClickedCard3 || mClickedCard4;
	}
	
	/// <summary>
	/// An inactive card counts as clicked, so when three cards are shown, clicks on Card0 to Card2
	/// make this true.
	/// </summary>
	public bool AllCardsClicked()
	{
		//condition is true if card is clicked or card is not active (may happen you open only 3, 3 and 4 cards boosters)
		bool value1 = mClickedCard0 || !mCard0.gameObject.activeSelf;
		bool value2 = mClickedCard1 || !mCard1.gameObject.activeSelf;
		bool value3 = mClickedCard2 || !mCard2.gameObject.activeSelf;
		bool value4 = mClickedCard3 || !mCard3.gameObject.activeSelf;
		bool value5 = mClickedCard4 || !mCard4.gameObject.activeSelf;
		
		return value1 && value2 && value3 && value4 && value5;
	}
	
	
	/// <summary>
	/// Hides the cards and rarity labels, stops every coroutine and resets the landing and card
	/// flags, ready for the next opening.
	/// </summary>
	private void StopCoroutines()
	{
		AllCardsTo(false);
		StopAllCoroutines();
		mCardsLanded = false;
		FlushCardClicks(false);
		
		RarityMeshesTo(false);
	}
	
	public void RarityMeshesTo(bool aValue)
	{
		mRarity0.gameObject.SetActive(aValue);
		mRarity1.gameObject.SetActive(aValue);
		mRarity2.gameObject.SetActive(aValue);
		mRarity3.gameObject.SetActive(aValue);
		mRarity4.gameObject.SetActive(aValue);
	}
	
	/// <summary>
	/// Once the reveal is finished, a left mouse press anywhere closes the spread. StopCoroutines
	/// must run before ClearScreen starts, because its StopAllCoroutines would otherwise stop the
	/// fade too. The shop flag wins over the main menu flag; if neither is set, the state stays
	/// OpeningBoosters.
	/// </summary>
	public EGameState UpdateOpeningBoosters()
	{
		//if clicked and all cards are already revealed
		if(Input.GetMouseButtonDown(0) && AllCardsClicked() && mCardsLanded)
		{
			StopCoroutines();
			StartCoroutine(ClearScreen());
		}
	
		if(mClickedGoShop)
		{
			return EGameState.Shop;
		}
		else if(mClickedMainMenu)
		{
			return EGameState.Lobby;
		}
		
		return EGameState.OpeningBoosters;
	}
	
	/// <summary>
	/// Owned-count index per type: novice 0, advanced 1, expert 2, Alenia 3, Mirya 4, Kaar 5. A
	/// count of zero or less blocks the opening, and a type not listed falls through to true.
	/// </summary>
	public bool CanOpenBooster()
	{
		switch(mCurrentBooster)
		{
			case EBoosterType.BoosterNovice:
			if(mMainGameController.GetOwnedBoosters(0) <= 0)
				return false;
			break;
			
			case EBoosterType.BoosterAdvanced:
			if(mMainGameController.GetOwnedBoosters(1) <= 0)
				return false;
			break;
			
			case EBoosterType.BoosterExpert:
			if(mMainGameController.GetOwnedBoosters(2) <= 0)
				return false;
			break;
			
			case EBoosterType.BoosterAlenia:
			if(mMainGameController.GetOwnedBoosters(3) <= 0)
				return false;
			break;
			
			case EBoosterType.BoosterMirya:
			if(mMainGameController.GetOwnedBoosters(4) <= 0)
				return false;
			break;
			
			case EBoosterType.BoosterKaar:
			if(mMainGameController.GetOwnedBoosters(5) <= 0)
				return false;
			break;
		}
		
		return true;
	}
}
