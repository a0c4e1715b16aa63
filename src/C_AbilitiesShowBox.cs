/*
 * Shows up to four ability lines for one card or captain, each with its own text and background.
 * Initialize must run first because Activate reads the stored card information. Activate hides
 * every slot first. It then fills and reveals only as many slots as the card has abilities.
 * Captains are looked up through GetCaptain, and every other card type through GetCard. Deactivate
 * hides the slots and then the box itself.
 */
using UnityEngine;


public class C_AbilitiesShowBox : MonoBehaviour {

	public tk2dTextMesh mAbilitiesText1 = null;
	public tk2dSprite mAbilitiesBackground1 = null;
	
	public tk2dTextMesh mAbilitiesText2 = null;
	public tk2dSprite mAbilitiesBackground2 = null;
	
	public tk2dTextMesh mAbilitiesText3 = null;
	public tk2dSprite mAbilitiesBackground3 = null;
	
	public tk2dTextMesh mAbilitiesText4 = null;
	public tk2dSprite mAbilitiesBackground4 = null;
	
	private int mIdCardDoingAbilities;
	
	private C_MainGameController mMainGameController;
	private C_CardsInformation mCardsInformation;
	
	public void Initialize (C_MainGameController aMainGameController, C_CardsInformation aCardsInformation)
	{
		mMainGameController = aMainGameController;
		mCardsInformation = aCardsInformation;
	}
	
	/// <summary>
	/// An id of zero or below returns at once, before the box is activated, so an earlier display
	/// is left as it was. Otherwise the call to AbilitiesAndBackgroundsTo(false) below clears all
	/// four slots first. For example, a card with two abilities after one with four shows slots 1
	/// and 2, while slots 3 and 4 stay hidden.
	/// </summary>
	public void Activate (int aIdCardDoingAbilities, ECardType aCardType)
	{
		if (aIdCardDoingAbilities <= 0)
			return;
		gameObject.SetActive (true);
		AbilitiesAndBackgroundsTo (false);
		// Both lookups give an object with GetAbilities and GetTextFromAbility. Ability text is
		// asked for by a 1-based position, so slot n reads ability n.
		if (aCardType != ECardType.Captain) 
		{
			// Slot n is filled only when the ability count is greater than n − 1. A card with more
			// than four abilities still shows only the first four.
			if (mCardsInformation.GetCard(aIdCardDoingAbilities).GetAbilities().Count > 0) 
			{
				mAbilitiesText1.text = mCardsInformation.GetCard(aIdCardDoingAbilities).GetTextFromAbility(1);
				mAbilitiesText1.gameObject.SetActive (true);
				mAbilitiesBackground1.gameObject.SetActive (true);
			}	
			if (mCardsInformation.GetCard(aIdCardDoingAbilities).GetAbilities().Count > 1) 
			{
				mAbilitiesText2.text = mCardsInformation.GetCard(aIdCardDoingAbilities).GetTextFromAbility(2);
				mAbilitiesText2.gameObject.SetActive (true);
				mAbilitiesBackground2.gameObject.SetActive (true);
			}
			if (mCardsInformation.GetCard(aIdCardDoingAbilities).GetAbilities().Count > 2) 
			{
				mAbilitiesText3.text = mCardsInformation.GetCard(aIdCardDoingAbilities).GetTextFromAbility(3);
				mAbilitiesText3.gameObject.SetActive (true);
				mAbilitiesBackground3.gameObject.SetActive (true);
			}
			if (mCardsInformation.GetCard(aIdCardDoingAbilities).GetAbilities().Count > 3) 
			{
				mAbilitiesText4.text = mCardsInformation.GetCard(aIdCardDoingAbilities).GetTextFromAbility(4);
				mAbilitiesText4.gameObject.SetActive (true);
				mAbilitiesBackground4.gameObject.SetActive (true);
			}
		} 
		else 
		{
			if (mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetAbilities().Count > 0) 
			{
				mAbilitiesText1.text = mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetTextFromAbility(1);
				mAbilitiesText1.gameObject.SetActive (true);
				mAbilitiesBackground1.gameObject.SetActive (true);
			}	
			if (mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetAbilities().Count > 1) 
			{
				mAbilitiesText2.text = mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetTextFromAbility(2);
				mAbilitiesText2.gameObject.SetActive (true);
				mAbilitiesBackground2.gameObject.SetActive (true);
			}
			if (mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetAbilities().Count > 2) 
			{
				mAbilitiesText3.text = mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetTextFromAbility(3);
				mAbilitiesText3.gameObject.SetActive (true);
				mAbilitiesBackground3.gameObject.SetActive (true);
			}
			if (mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetAbilities().Count > 3) 
			{
				mAbilitiesText4.text = mCardsInformation.GetCaptain(aIdCardDoingAbilities).GetTextFromAbility(4);
				mAbilitiesText4.gameObject.SetActive (true);
				mAbilitiesBackground4.gameObject.SetActive (true);
			}
		}
	}
	
	/// <summary>
	/// The slots are hidden before the whole box, so the next Activate starts from empty slots even
	/// if it only shows some of them.
	/// </summary>
	public void Deactivate ()
	{
		AbilitiesAndBackgroundsTo (false);
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Switches all eight text and background objects on or off together. It leaves their text and
	/// the box's own active state unchanged.
	/// </summary>
	public void AbilitiesAndBackgroundsTo (bool aValue)
	{
		mAbilitiesText1.gameObject.SetActive (aValue);
		mAbilitiesBackground1.gameObject.SetActive (aValue);
		
		mAbilitiesText2.gameObject.SetActive (aValue);
		mAbilitiesBackground2.gameObject.SetActive (aValue);
		
		mAbilitiesText3.gameObject.SetActive (aValue);
		mAbilitiesBackground3.gameObject.SetActive (aValue);
		
		mAbilitiesText4.gameObject.SetActive (aValue);
		mAbilitiesBackground4.gameObject.SetActive (aValue);
	}
}
