using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Small card preview: faction art, cost, rarity-coloured name and an optional foil overlay that
/// pulses while active.
/// </summary>
public class C_MiniCardGraphic : MonoBehaviour {
	//keeping Card ID
	private int mCardId;

	//namebox
	public tk2dTextMesh mCost;

	public tk2dTextMesh mCardName;

	private ECardFaction mCardFaction;


	//for the Card sprite
	public tk2dSprite mCardSprite;


	//foil sprite
	public tk2dSprite mFoilSprite;

	public ECardType mCardType;

	public Color mColor;

	private ECardRarity mCardRarity;

	private bool mIsFoil;

	//This is for the foil animation, makes the sprite go back and forth
	private bool mIncreasingAlpha;

	//shows if the Info card is valid or not, so it could be potentially valid but not assigned
	private bool mValidCard;

	//Game controller reference
	private C_MainGameController mMainGameController;

	public void InitializeGraphic(C_MainGameController aMainGameController)
	{
		mMainGameController = aMainGameController;
	}

	/// <summary>
	/// Sets the card values of the current card graphic
	/// </summary>
	/// <param name='aCardToSetValues'>
	/// The card to use to get copy the values to the current card graphic
	/// </param>
	public void SetCardValues(C_Card aCardToSetValues)
	{
	
		// The name argument is passed empty; only the last argument, the card's own name, reaches
		// the text mesh.
		SetCardValues(string.Empty, aCardToSetValues.GetCurrentCost().ToString(), aCardToSetValues.GetAbilities(), 
		              aCardToSetValues.GetCurrentDamage().ToString(),aCardToSetValues.GetCurrentLife().ToString(), 
		              aCardToSetValues.GetCardFaction(), aCardToSetValues.GetCardId(), aCardToSetValues.GetCardType(), 
		              aCardToSetValues.GetCardRarity(), aCardToSetValues.GetCardFoil(), aCardToSetValues.GetCardName());
	}

	/// <summary>
	/// The foil alpha moves 0.15 per second between 0.3 and 0.75, so one sweep takes 0.45 / 0.15 =
	/// 3 seconds and a full cycle about 6.
	/// </summary>
	void Update() 
	{
		if(mIsFoil)
		{
			if(mFoilSprite != null)
			{
				if(mIncreasingAlpha)
				{
					mFoilSprite.color = new Color(mFoilSprite.color.r, mFoilSprite.color.g, mFoilSprite.color.b, 
					                              mFoilSprite.color.a+(Time.deltaTime*0.15f));
					// Clamping back to exactly 0.75 keeps a long frame from overshooting before
					// the direction flips.
					if(mFoilSprite.color.a >= 0.75f)
					{
						mFoilSprite.color = new Color(mFoilSprite.color.r, mFoilSprite.color.g, mFoilSprite.color.b, 0.75f);
						mIncreasingAlpha = false;
					}

				} else {
					mFoilSprite.color = new Color(mFoilSprite.color.r, mFoilSprite.color.g, mFoilSprite.color.b, 
					                              mFoilSprite.color.a-(Time.deltaTime*0.15f));
					if(mFoilSprite.color.a <= 0.3f)
					{
						mFoilSprite.color = new Color(mFoilSprite.color.r, mFoilSprite.color.g, mFoilSprite.color.b, 0.3f);
						mIncreasingAlpha = true;
					}
				}


				// Each frame nudges every colour channel by up to ±0.005 and holds it in 0 to 0.5,
				// giving a slow random shimmer that never goes brighter than half intensity.
				mFoilSprite.color = new Color(Mathf.Clamp(mFoilSprite.color.r+UnityEngine.Random.Range(-0.005f,0.005f), 0f, 0.5f), 
				                              Mathf.Clamp(mFoilSprite.color.g+UnityEngine.Random.Range(-0.005f,0.005f), 0f, 0.5f), 
				                              Mathf.Clamp(mFoilSprite.color.b+UnityEngine.Random.Range(-0.005f,0.005f), 0f, 0.5f), mFoilSprite.color.a);
				                              
			}
		}
	}

	/// <summary>
	/// Sets the card values of this graphic
	/// </summary>
	public void SetCardValues(string aName, string aCost, List<EAbilityLevel> aAbilities,
	                          string aAttack, string aHealth, ECardFaction aCardFaction, int aCardId, ECardType aCardType,
	                          ECardRarity aCardRarity, bool aIsFoil, string aCardName)
	{
		mCardId = aCardId;
		mCost.text = aCost;
		mCardFaction = aCardFaction;
		mCardType = aCardType;
		mIsFoil = aIsFoil;
		// The foil sprite is optional, so both branches check for null before toggling it.
		if(mIsFoil)
		{
			if(mFoilSprite != null)
			{
				mFoilSprite.gameObject.SetActive(true);
			}
		} else if(mFoilSprite != null){
			mFoilSprite.gameObject.SetActive(false);
		}
		mCardRarity = aCardRarity;
		if(mCardName != null)
		{
			mCardName.text = aCardName;
		}
		if(mCardName != null)
		{
			// The name colour comes from the rarity stored just above, so rarity must be assigned
			// first.
			mCardName.color = GetColorFromRarity(mCardRarity);
		}

		//call the sprite function
		AssignSprite(mCardFaction);
	}

	/// <summary>
	/// Assigns the sprite to the current card
	/// </summary>
	/// <param name="aCardFaction">The card faction sent in</param>
	public void AssignSprite(ECardFaction aCardFaction)
	{
		// Without a card sprite there is nothing to change, so the call does nothing.
		if(mCardSprite == null)
		{
			return;
		}

		switch(aCardFaction)
		{
		case(ECardFaction.Alenia): {
			mCardSprite.SetSprite("AleniaMinicard");
		}break;
		case(ECardFaction.Kaar): {
			mCardSprite.SetSprite("KaarMinicard");
		}break;
		case(ECardFaction.Mirya): {
			mCardSprite.SetSprite("MiryaMinicard");
		}break;
		// Any faction without its own art falls back to the Alenia preview.
		default: {
			mCardSprite.SetSprite("AleniaMinicard");
		}break;
		}
	}

	/// <summary>
	/// Maps each rarity to a fixed name colour; any rarity not listed gets white.
	/// </summary>
	public Color GetColorFromRarity(ECardRarity aCardRarity)
	{
		switch(aCardRarity)
		{
		case ECardRarity.Artifact: {
			return new Color(1f, 0.71f, 0.09f, 1f);
		}
		case ECardRarity.Basic: {
			return new Color(1f, 1f, 1f, 1f);
		}
		case ECardRarity.Common: {
			return new Color(0.89f, 0.96f, 0.7f, 1f);
		}
		case ECardRarity.Epic: {
			return new Color(0.17f, 1f, 0.17f, 1f);
		}
		case ECardRarity.Legendary: {
			return new Color(0.97f, 0.15f, 0.15f, 1f);
		}
		case ECardRarity.Rare: {
			return new Color(0.86f, 0.31f, 0.85f, 1f);
		}
		case ECardRarity.Uncommon: {
			return new Color(0.19f, 0.21f, 1f, 1f);
		}
		}
		return Color.white;
	}

	/// <summary>
	/// Gets the card identifier.
	/// </summary>
	/// <returns>The card id </returns>
	public int GetCardId()
	{
		return mCardId;
	}

	/// <summary>
	/// Copies a card to this minicard graphic
	/// </summary>
	/// <param name='aCardToCopy'>
	/// A card to copy, from here we will copy the neccessary stuff
	/// </param>
	public void CopyCard(C_CardGraphic aCardToCopy)
	{
		mCardId = aCardToCopy.GetCardId();
		mCost.text = aCardToCopy.mCost.text;
		mCardFaction = aCardToCopy.GetCardFaction();
		mCardType = aCardToCopy.mCardType;
		// The card graphic shows its foil overlay only for a foil card.
		mIsFoil = aCardToCopy.mFoilSprite != null && aCardToCopy.mFoilSprite.gameObject.activeSelf;
		if(mFoilSprite != null)
		{
			mFoilSprite.gameObject.SetActive(mIsFoil);
		}
		if(mCardName != null)
		{
			// This uses the rarity already held by this graphic, and the name colour copied below
			// overrides it.
			mCardName.color = GetColorFromRarity(mCardRarity);
		}
		AssignSprite(mCardFaction);

		// Unlike the null check above, this assumes both name meshes exist.
		mCardName.text = aCardToCopy.mCardName.text;
		mCardName.color = aCardToCopy.mCardName.color;
	}	

	/// <summary>
	/// Copies a card to this minicard graphic
	/// </summary>
	/// <param name='aCardToCopy'>
	/// A card to copy, from here we will copy the neccessary stuff
	/// </param>
	public void CopyCard(C_MiniCardGraphic aCardToCopy)
	{
		mCardId = aCardToCopy.GetCardId();
		mCost.text = aCardToCopy.mCost.text;
		mCardFaction = aCardToCopy.GetCardFaction();
		mCardType = aCardToCopy.mCardType;
		mCardRarity = aCardToCopy.mCardRarity;
		mIsFoil = aCardToCopy.mIsFoil;
		if(mFoilSprite != null)
		{
			mFoilSprite.gameObject.SetActive(mIsFoil);
		}
		if(mCardName != null)
		{
			mCardName.color = GetColorFromRarity(mCardRarity);
		}
		AssignSprite(mCardFaction);
		
		mCardName.text = aCardToCopy.mCardName.text;
		mCardName.color = aCardToCopy.mCardName.color;
	}

	/// <summary>
	/// Sets the card valid or not
	/// </summary>
	/// <param name="aValueToSet">If set to <c>true</c> a value to set.</param>
	public void SetValidCard(bool aValueToSet)
	{
		mValidCard = aValueToSet;

		// An invalid card hides its whole GameObject, which also stops Update and the foil
		// animation.
		if(!mValidCard)
		{
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Gets if the card is valid or not
	/// </summary>
	/// <returns><c>true</c>, if valid card was gotten, <c>false</c> otherwise.</returns>
	public bool GetValidCard()
	{
		return mValidCard;
	}

	public void SetCardFaction(ECardFaction aCardFactionToSet)
	{
		mCardFaction = aCardFactionToSet;
	}

	public ECardFaction GetCardFaction()
	{
		return mCardFaction;
	}
}
