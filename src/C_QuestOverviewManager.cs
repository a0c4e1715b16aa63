/*
 * Fills and shows a detail panel for one campaign quest. Initialize stores the quest data and the
 * controller, then hides the panel, and it must run before StartOverview. StartOverview finds the
 * quest under a key made of the quest number followed by the faction name, for example 3 and Kaar
 * give "3Kaar". From that quest it fills the captain portraits, title, description, the three
 * reward slots, the energy cost and a progress label. AssignRewards picks a slot, and
 * SetRewardSprite chooses each reward's sprite and scale. EndOverview hides the sprites and the
 * panel.
 */
using UnityEngine;

public class C_QuestOverviewManager : MonoBehaviour {


	public tk2dSprite mQuestBackground;
	public tk2dSprite mCaptainSprite;
	public tk2dSprite mSplitCaptain1;
	public tk2dSprite mSplitCaptain2;
	public tk2dSprite mCaptainSeparator;
	public tk2dTextMesh mTitleQuest;
	public tk2dTextMesh mQuestText;
	
	private C_QuestInformation mQuestInformation;
	
	public tk2dUIItem mStartQuestButton;
	public tk2dUIItem mCancelQuestButton;
	
	
	
	public tk2dSprite mEnergySprite;
	public tk2dTextMesh mEnergyCost;
	public tk2dTextMesh mQuestProgression;
	
	public tk2dSprite mQuestRewardSprite1;
	public tk2dSprite mQuestRewardSprite2;
	public tk2dSprite mQuestRewardSprite3;
	public tk2dTextMesh mQuestRewardTextMesh1;
	public tk2dTextMesh mQuestRewardTextMesh2;
	public tk2dTextMesh mQuestRewardTextMesh3;
	
	private C_MainGameController mMainGameController;
	
	
	public void Initialize (C_QuestInformation aQuestInformation, C_MainGameController aMainGameController)
	{
		mMainGameController = aMainGameController;
		mQuestInformation = aQuestInformation;
		EndOverview ();
	}
	
	public void StartOverview (ECardFaction aCardFaction, int aQuestNumber)
	{
		// This must come before AssignCaptainSprite. It turns on both the single portrait and the
		// split portraits, and AssignCaptainSprite then hides whichever layout is not used. In the
		// reverse order both layouts would stay visible.
		AllSpritesTo (true);
		AssignCaptainSprite (mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestUsableCaptain1 (), 
							mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestUsableCaptain2 ());
		mTitleQuest.text = mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestTitle ();
		mQuestText.text = mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestDescription ();
		// In the tutorial, only the description, captain and title are replaced by those of quest
		// "0Alenia". The tutorial captain is always shown as a single portrait. Rewards, energy
		// cost, progress and the start button still come from the requested quest.
		if (mMainGameController.IsTutorialRunning ()) {
			mQuestText.text = mQuestInformation.GetQuest ("0Alenia").GetQuestDescription ();
			AssignCaptainSprite (mQuestInformation.GetQuest ("0Alenia").GetQuestUsableCaptain1 (), ECaptain.None);
			mTitleQuest.text = mQuestInformation.GetQuest ("0Alenia").GetQuestTitle ();
		}
		gameObject.SetActive (true);
		
		AssignRewards (mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestReward(1), 1);
		AssignRewards (mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestReward(2), 2);
		AssignRewards (mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestReward(3), 3);
		mEnergyCost.text = mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetQuestEnergyCost ().ToString ();
		
		// Each faction has its own total, for example quest 3 of Kaar shows "3/9". For any faction
		// not listed here, the label keeps its previous text.
		switch (aCardFaction) {
		case ECardFaction.Alenia:
			mQuestProgression.text = aQuestNumber + "/10";
			break;
		case ECardFaction.Kaar:
			mQuestProgression.text = aQuestNumber + "/9";
			break;
		case ECardFaction.Mirya:
			mQuestProgression.text = aQuestNumber + "/12";
			break;
		}
		
		// The start button is hidden for a quest flagged as the last one and shown otherwise. The
		// cancel button is not changed here.
		if (mQuestInformation.GetQuest (aQuestNumber + aCardFaction.ToString ()).GetLastQuest ()) {
			mStartQuestButton.gameObject.SetActive(false);
		} else {
			mStartQuestButton.gameObject.SetActive(true);
		}
	}
	
	public void EndOverview ()
	{
		AllSpritesTo (false);
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Covers the background, title, description, reward sprites and texts, and all three captain
	/// portraits. The separator, energy sprite, energy cost, progress label and buttons are left as
	/// they are.
	/// </summary>
	private void AllSpritesTo (bool aValue)
	{
		mQuestBackground.gameObject.SetActive (aValue);
		mTitleQuest.gameObject.SetActive (aValue);
		mQuestText.gameObject.SetActive (aValue);
		mQuestRewardSprite1.gameObject.SetActive (aValue);
		mQuestRewardSprite2.gameObject.SetActive (aValue);
		mQuestRewardSprite3.gameObject.SetActive (aValue);
		mQuestRewardTextMesh1.gameObject.SetActive (aValue);
		mQuestRewardTextMesh2.gameObject.SetActive (aValue);
		mQuestRewardTextMesh3.gameObject.SetActive (aValue);
		mCaptainSprite.gameObject.SetActive (aValue);
		mSplitCaptain1.gameObject.SetActive (aValue);
		mSplitCaptain2.gameObject.SetActive (aValue);
	}
	
	/// <summary>
	/// A second captain of ECaptain.None selects the single portrait, using the first captain's
	/// enum name as the sprite name. Otherwise the two split portraits use each enum name with
	/// "Face" appended, and the separator is shown between them.
	/// </summary>
	public void AssignCaptainSprite (ECaptain aCaptain1, ECaptain aCaptain2)
	{
		if (aCaptain2 == ECaptain.None) {
			mCaptainSprite.SetSprite (aCaptain1.ToString ());
			mSplitCaptain1.gameObject.SetActive(false);
			mSplitCaptain2.gameObject.SetActive(false);
			mCaptainSeparator.gameObject.SetActive(false);
			mCaptainSprite.gameObject.SetActive(true);
		} else {
			mSplitCaptain1.SetSprite(aCaptain1.ToString () + "Face");
			mSplitCaptain2.SetSprite (aCaptain2.ToString () + "Face");
			mSplitCaptain1.gameObject.SetActive(true);
			mSplitCaptain2.gameObject.SetActive(true);
			mCaptainSeparator.gameObject.SetActive(true);
			mCaptainSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Positions 1 and 2 go to their own slots, and any other value falls through to slot 3. The
	/// label joins level, reward type and card-name field with spaces, so the card-name field is
	/// added even for rewards that are not cards.
	/// </summary>
	public void AssignRewards (EQuestReward aQuestReward, int aRewardPosition) {
		if (aRewardPosition == 1) {
			SetRewardSprite (aQuestReward.sQuestReward, mQuestRewardSprite1, aQuestReward.sQuestRewardName_OnlyForCards);
			mQuestRewardTextMesh1.text = aQuestReward.sRewardLevel + " " + aQuestReward.sQuestReward + " " + aQuestReward.sQuestRewardName_OnlyForCards;
		} else if (aRewardPosition == 2) {
			SetRewardSprite (aQuestReward.sQuestReward, mQuestRewardSprite2, aQuestReward.sQuestRewardName_OnlyForCards);
			mQuestRewardTextMesh2.text = aQuestReward.sRewardLevel + " " + aQuestReward.sQuestReward + " " + aQuestReward.sQuestRewardName_OnlyForCards;
		} else {
			SetRewardSprite (aQuestReward.sQuestReward, mQuestRewardSprite3, aQuestReward.sQuestRewardName_OnlyForCards);
			mQuestRewardTextMesh3.text = aQuestReward.sRewardLevel + " " + aQuestReward.sQuestReward + " " + aQuestReward.sQuestRewardName_OnlyForCards;
		}
	}
	
	/// <summary>
	/// Each reward type picks a sprite collection and sprite name and then sets a scale. Booster
	/// packs use 0.5, cards 0.15, gold 1.2, and essence and experience 1. A reward type not listed
	/// keeps the sprite and scale from the last use of that slot.
	/// </summary>
	private void SetRewardSprite (ERewardType aRewardToAssign, tk2dSprite aRewardToAssignSprite_and_Collection, string aCardName)
	{	
		switch (aRewardToAssign) {
		case ERewardType.BoosterAlenia:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "AleniaPack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.Card:
		{
			// The collection is found from the card name, and the same name is used as the sprite
			// name. The card name therefore has to match a sprite in that collection.
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetCardCollectionFromName(aCardName), aCardName);
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.15f, 0.15f, 1);
			break;
		}
		case ERewardType.Essence:
		{	
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetCampaignCollection(), "QuestRewardEssences");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (1, 1, 1);
			break;
		}
		case ERewardType.BoosterExpert:
		{	
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "ExpertPack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.Gold:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetCampaignCollection(), "QuestGoldReward");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (1.2f, 1.2f, 1);
			break;
		}
		case ERewardType.BoosterKaar:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "KaarPack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.BoosterMirya:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "MiryaPack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.BoosterNovice:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "NovicePack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.BoosterAdvanced:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetShopCollection(), "AdvancedPack");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (0.5f, 0.5f, 1);
			break;
		}
		case ERewardType.Experience:
		{
			aRewardToAssignSprite_and_Collection.SetSprite (mMainGameController.GetCampaignCollection(), "ExpReward");
			aRewardToAssignSprite_and_Collection.scale = new Vector3 (1, 1, 1);
			break;
		}
		}
	}
}
