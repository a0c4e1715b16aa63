/*
 * Runs the booster shop screen. A UI click either opens a purchase popup through the main game
 * controller or sets an exit flag, and UpdateShopController turns those flags into the next game
 * state. BuyBoosters sends a purchase as the "buybooster" Gamedonia script, and OnBuyFinished
 * handles the reply by adding the boosters and overwriting gold and essences with the server's
 * figures. StartState and EndState show or hide the background, buttons and text meshes together
 * and clear the exit flags, so each visit starts with no pending transition. Initialize leaves the
 * whole screen hidden until StartState is called.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public class C_ShopController : C_GenericController {

	public tk2dSprite mShopBackground;

	public tk2dUIItem mBoosterNovice;
	public tk2dUIItem mBoosterExpert;
	public tk2dUIItem mBoosterExpertAlenia;
	public tk2dUIItem mBoosterExpertMirya;
	public tk2dUIItem mBoosterExpertKaar;
	public tk2dUIItem mToBoosterOpening;
	public tk2dUIItem mToMainMenu;

	public tk2dTextMesh mTextBoosterNovice;
	public tk2dTextMesh mTextBoosterAdvanced;
	public tk2dTextMesh mTextBoosterExpert;
	public tk2dTextMesh mTextBoosterAlenia;
	public tk2dTextMesh mTextBoosterKaar;
	public tk2dTextMesh mTextBoosterMirya;

	public tk2dTextMesh mCostAlenia;
	public tk2dTextMesh mCostMirya;
	public tk2dTextMesh mCostKaar;
	public tk2dTextMesh mCostNovice;
	public tk2dTextMesh mCostAdvanced;
	public tk2dTextMesh mCostExpert;

	/// <summary>
	/// Set by Clicked and read by UpdateShopController; they stay set until BooleansTo clears them
	/// in StartState or EndState.
	/// </summary>
	private bool mClickedMainMenu;
	private bool mClickedToBoosterOpening; 

	public override void Initialize(	C_MainGameController aMainGameController,
									C_CardsInformation aCardsInformation,
									C_TutorialInformation aTutorialInformation,
									C_QuestInformation aQuestInformation,
									C_Database aDatabase)
	{
		base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation,aDatabase);	
		AllButtonsTo(false);
		mShopBackground.gameObject.SetActive(false);
		MeshesTo(false);
		// Deactivating the shop's own object last keeps the screen hidden until StartState turns
		// it back on.
		this.gameObject.SetActive(false);
	}

	public override void Clicked(tk2dUIItem clickedUIItem)
	{
		base.Clicked(clickedUIItem);

		// Clicks are told apart only by the UI item's object name, so these strings must match the
		// names of the scene objects exactly.
		if(clickedUIItem.name == "BoosterNovice" ||
			clickedUIItem.name == "BoosterAdvanced" ||
			clickedUIItem.name == "BoosterExpert" ||
			clickedUIItem.name == "BoosterAlenia" ||
			clickedUIItem.name == "BoosterMirya" ||
			clickedUIItem.name == "BoosterKaar")
		{
			if(clickedUIItem.name == "BoosterNovice")
			{
				// The two numbers go to the popup unchanged; the three faction boosters below all
				// pass the same pair, 2000 and 110.
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterNovice, 250, 10);
			}
			else if(clickedUIItem.name == "BoosterAdvanced")
			{
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterAdvanced, 750, 40);
			}
			else if(clickedUIItem.name == "BoosterExpert")
			{
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterExpert, 1750, 100);
			}	
			else if(clickedUIItem.name == "BoosterAlenia")
			{
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterAlenia, 2000, 110);
			}	
			else if(clickedUIItem.name == "BoosterMirya")
			{
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterMirya, 2000, 110);
			}	
			else if(clickedUIItem.name == "BoosterKaar")
			{
				mMainGameController.ShowShopPopupWindow(EBoosterType.BoosterKaar, 2000, 110);
			}								
		}
		
		// Neither flag changes the state here; the change happens on the next UpdateShopController
		// call.
		if(clickedUIItem.name == "ToOpenBoosters")
		{
			mClickedToBoosterOpening = true;
		}

		if(clickedUIItem.name == "ToMainMenu")
		{
			mClickedMainMenu = true;
		}			

		if(clickedUIItem.name == "ToBuyEssences")
		{
			mMainGameController.ShowBuyEssencePopupWindow();	
		}

		

	}

	public void BuyBoosters(EBoosterType aBoosterType, int aQty, ERewardType aCurrency)
	{
		Dictionary<string, object> lParameters = new Dictionary<string, object>();
	
		// Server booster codes are Novice 0, Advanced 1, Expert 2, Alenia 3, Mirya 4 and Kaar 5. A
		// type not listed sends only the currency, with no boosterType or boosterQty.
		switch(aBoosterType)
		{
			case EBoosterType.BoosterAdvanced:
				lParameters.Add("boosterType",1);
				lParameters.Add("boosterQty",aQty);
				break;

			case EBoosterType.BoosterAlenia:
				lParameters.Add("boosterType", 3);
				lParameters.Add("boosterQty", aQty);
				break;

			case EBoosterType.BoosterExpert:
				lParameters.Add("boosterType",2);
				lParameters.Add("boosterQty",aQty);
				break;

			case EBoosterType.BoosterKaar:
				lParameters.Add("boosterType", 5);
				lParameters.Add("boosterQty", aQty);
				break;

			case EBoosterType.BoosterMirya:
				lParameters.Add("boosterType", 4);
				lParameters.Add("boosterQty", aQty);
				break;

			case EBoosterType.BoosterNovice:
				lParameters.Add("boosterType",0);
				lParameters.Add("boosterQty",aQty);
				break;
		}

		// Any currency other than Gold is sent as "essence".
		if(aCurrency == ERewardType.Gold)
		{
			lParameters.Add("currency","gold");		
		}
		else
		{
			lParameters.Add("currency","essence");
		}

		// The purchase is not done when this returns; its outcome is handled in OnBuyFinished.
		GamedoniaScripts.Run("buybooster",lParameters,OnBuyFinished);
		
	}
	
	public void OnBuyFinished(

		bool aSuccess,

		object aResponseObject)
	{
		// A failed call leaves the local boosters, gold and essences unchanged.
		if(aSuccess)
		{
			//Servicio Terminado Exitoso
			Dictionary<string, object> lResult = aResponseObject as Dictionary<string, object>;
			
			// VALORES OBTENIDOS DEL SERVIDOR
			bool lBuySucceed = bool.Parse(lResult["buySucceed"].ToString());

			// A refused purchase returns before any local value is touched.
			if(!lBuySucceed)
			{
				//Don't have enough credit
				return;
			}
			
			int lBuyQty = int.Parse(lResult["buyQty"].ToString());
			int lBuyPackNumber = int.Parse(lResult["buyPackNumber"].ToString());

			// The remaining totals replace the local values instead of having a cost subtracted
			// here. For example, if the player had 1000 gold and the server deducted 250, gold is
			// set to the reported 750.
			int lGoldRemaining = int.Parse(lResult["goldRemaining"].ToString());
			int lEssenceRemaining = int.Parse(lResult["essencesRemaining"].ToString());
			


			mMainGameController.AddBooster(lBuyPackNumber, lBuyQty);
			mMainGameController.SetGolds(lGoldRemaining);
			mMainGameController.SetEssences(lEssenceRemaining);
		}
	}

	public EGameState UpdateShopController()
	{
		// Booster opening is checked first, so if both flags were set in one visit the game goes
		// to OpeningBoosters.
		if(mClickedToBoosterOpening)
		{
			return EGameState.OpeningBoosters; 
		}
		else if(mClickedMainMenu)
		{
			return EGameState.Lobby;
		}

		// With no flag set, the shop stays the current state on every update.
		return EGameState.Shop;
	}

	public void  EndState()
	{	
		this.gameObject.SetActive(false);
		mShopBackground.gameObject.SetActive(false);
		AllButtonsTo(false);
		BooleansTo(false);
		MeshesTo(false);
	}

	public void StartState()
	{	
		this.gameObject.SetActive(true);
		mShopBackground.gameObject.SetActive(true);
		AllButtonsTo(true);
		// Clearing the flags on entry keeps a click from the previous visit from making the shop
		// exit at once.
		BooleansTo(false);
		MeshesTo(true);
	}

	public void MeshesTo(bool aValue)
	{
		mTextBoosterNovice.gameObject.SetActive(aValue);
		mTextBoosterAdvanced.gameObject.SetActive(aValue);
		mTextBoosterExpert.gameObject.SetActive(aValue);
		mTextBoosterAlenia.gameObject.SetActive(aValue);
		mTextBoosterKaar.gameObject.SetActive(aValue);
		mTextBoosterMirya.gameObject.SetActive(aValue);
		mCostAlenia.gameObject.SetActive(aValue);
		mCostMirya.gameObject.SetActive(aValue);
		mCostKaar.gameObject.SetActive(aValue);
		mCostNovice.gameObject.SetActive(aValue);
		mCostAdvanced.gameObject.SetActive(aValue);
		mCostExpert.gameObject.SetActive(aValue);
	}

	public void BooleansTo(bool aValue)
	{
		mClickedMainMenu = false;
		mClickedToBoosterOpening = false; 
	}

	public void AllButtonsTo(bool aValue)
	{
		mBoosterNovice.gameObject.SetActive(aValue);		
		mBoosterExpert.gameObject.SetActive(aValue);
		mBoosterExpertAlenia.gameObject.SetActive(aValue);
		mBoosterExpertKaar.gameObject.SetActive(aValue);
		mBoosterExpertMirya.gameObject.SetActive(aValue);
		mToBoosterOpening.gameObject.SetActive(aValue);	
		mToMainMenu.gameObject.SetActive(aValue);
	}
}
