/*
 * Renders one trading card from tk2d sprites and text meshes. The parts are the stat texts, up to
 * four ability icons and two status icons, a faction outline, a card image, a name tinted by
 * rarity and an optional pulsing foil layer. InitializeGraphic must run first: it stores the game
 * controller that hover callbacks, image lookup and the abilities box all go through, and it fixes
 * each part's sorting order. A card's data then arrives through a SetCardValues overload or
 * CopyCard. Both end in DoCommonThings, which picks the outline and image, blanks the stats the
 * card type does not show and tints the name. Update animates the foil every frame while the card
 * is marked foil.
 */
using System;
using UnityEngine;

public class C_CardGraphic : MonoBehaviour {

	/// <summary>
	/// Sorting offsets added to the card's layer base. Within one card the image is lowest, then
	/// foil, ability background, outline, and texts and icons on top. Offsets run from 2 to 10, so
	/// cards whose bases differ by 10 never share an order: a base of 30 tops out at 40, while the
	/// next base of 40 starts at 42.
	/// </summary>
	private int cCardSpriteOrder = 2;
	private int cCardSpriteFoilOrder = 4;
	private int cCardSpriteAbilityBackgroundOrder = 6;
	private int cCardSpriteOutlineOrder = 8;
	private int cCardSpriteAbilitiesOrder = 10;

	//valuables que son usualres en tcg
	private int mCardId;
	public tk2dTextMesh mCost;
	public tk2dTextMesh mAbilities;
	public tk2dTextMesh mAttack;
	public tk2dTextMesh mHealth;
	/// <summary>
	/// Optional overlay text; DoCommonThings clears it every time card values are applied.
	/// </summary>
	public tk2dTextMesh mNumberOverCard;
	private ECardFaction mCardFaction;
	public tk2dSprite mCardSprite;
	public tk2dSprite mOutlineSprite;
	public tk2dSprite mFoilSprite;


	//Othah Graphic
	public tk2dTextMesh mCardName;
	public tk2dSprite mAbilityIcon1;
	public tk2dSprite mAbilityIcon2;
	public tk2dSprite mAbilityIcon3;
	public tk2dSprite mAbilityIcon4;
	public tk2dSprite mAbilityIconMalus1;
	public tk2dSprite mAbilityIconMalus2;
	public tk2dSprite mAbilityBackground;
	/// <summary>
	/// Public so that HoveringCard can read it from another object's component; written by
	/// SetCardValues and CopyCard.
	/// </summary>
	public ECardType mCardType;
	public Color mColor;
	private ECardRarity mCardRarity;
	private bool mValidCard;
	private bool mIsFoil;
	/// <summary>
	/// Direction of the foil alpha pulse; Update flips it at 0.75 and at 0.3.
	/// </summary>
	private bool mIncreasingAlpha;
	/// <summary>
	/// Holds a small layer index until InitializeGraphic multiplies it by 10 into a band base, e.g.
	/// 3 becomes 30, giving orders 32 through 40.
	/// </summary>
	public int mCardLayerPlus;
	/// <summary>
	/// When false, SetCardValues disables the card's collider, so the card no longer receives input
	/// through it.
	/// </summary>
	public bool mIsPressable = true;
	/// <summary>
	/// Set only by AssignCaptainSprite for captain ids 1 to 6, and emptied by DoCommonThings before
	/// each image assignment.
	/// </summary>
	private String mCaptainName;

	//para poder aactivar el abilities box
	private C_MainGameController mMainGameController;
	/// <summary>
	/// Text the abilities box can show for this card; set at the end of SetCardValues or through
	/// SetAbilitiesText.
	/// </summary>
	private String mAbilitiesText=String.Empty;
	
	
	//################################
	// INITIALIZE THE CARD GRAPHIC 
	//################################
	public void InitializeGraphic(C_MainGameController aMainGameController){
		// Turns the layer index into a band base. Call this once per instance, because each call
		// multiplies the stored value by 10 again.
		mCardLayerPlus = 10 * mCardLayerPlus;
		//asign controller	
		mMainGameController = aMainGameController;

		//assign hovering actions
		GetComponent<tk2dUIItem>().OnHoverOut += DisHoveringCard;
		GetComponent<tk2dUIItem>().OnHoverOverUIItem += HoveringCard;
		// Applies the new base right away, so sorting is correct even before any card values are
		// set.
		ApplyCardLayerChanges();

	}
	
	
	/// <summary>
	/// Reads the type and id from the hovered object's own C_CardGraphic, not from this instance.
	/// Only Captain is passed on as such; every other type, spells and tokens included, is passed
	/// as Creature.
	/// </summary>
	public void HoveringCard (tk2dUIItem aHoveredItem)
	{
		if (aHoveredItem.gameObject.GetComponent<C_CardGraphic>().mCardType == ECardType.Captain) {
			mMainGameController.ActivateAbilitiesBox (aHoveredItem.gameObject.GetComponent<C_CardGraphic>().GetCardId (),ECardType.Captain);
		} else {
			mMainGameController.ActivateAbilitiesBox (aHoveredItem.gameObject.GetComponent<C_CardGraphic>().GetCardId (),ECardType.Creature);
		}

	}
	
	public void DisHoveringCard ()
	{
		// Runs on any hover-out, with no check of which card was left.
		mMainGameController.DeactivateAbilitiesBox ();
	}

	/// <summary>
	/// Converts the card's cost, damage and life figures to strings and forwards them, with the
	/// rest of its data, to the full overload.
	/// </summary>
	public void SetCardValues(C_Card aCardToSetValues){
		SetCardValues(string.Empty, aCardToSetValues.GetCurrentCost().ToString(), aCardToSetValues.GetAbilities(), aCardToSetValues.GetCurrentDamage().ToString(), aCardToSetValues.GetCurrentLife().ToString(), aCardToSetValues.GetCardFaction(),aCardToSetValues.GetCardId(),aCardToSetValues.GetCardType(),aCardToSetValues.GetCardRarity(),aCardToSetValues.GetCardFoil(),aCardToSetValues.GetCardName(),aCardToSetValues.GetTextFromAbilities());
	}

	/// <summary>
	/// Same as the one-argument overload, then blanks further fields for the board zone. The zone
	/// step must run second, because the forwarded call rewrites the cost, attack and health texts
	/// and would undo the blanking.
	/// </summary>
	public void SetCardValues(C_Card aCardToSetValues, EBoardZone aBoardZone){
		this.SetCardValues(string.Empty, aCardToSetValues.GetCurrentCost().ToString(), aCardToSetValues.GetAbilities(), aCardToSetValues.GetCurrentDamage().ToString(), aCardToSetValues.GetCurrentLife().ToString(), aCardToSetValues.GetCardFaction(),aCardToSetValues.GetCardId(),aCardToSetValues.GetCardType(),aCardToSetValues.GetCardRarity(),aCardToSetValues.GetCardFoil(),aCardToSetValues.GetCardName(),aCardToSetValues.GetTextFromAbilities());
		RemoveUselessInformationZone (aBoardZone);
	}

	/// <summary>
	/// Each assigned part gets base plus its offset, and unassigned parts are skipped, so cards
	/// lacking a name, number or foil still sort correctly. With a base of 20: image 22, foil 24,
	/// ability background 26, outline 28, texts and icons 30.
	/// </summary>
	public void ApplyCardLayerChanges(){
		if (mCost!=null) {
			mCost.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAttack!=null) {
			mAttack.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mCardName!=null) {
			mCardName.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mHealth!=null) {
			mHealth.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}

		if (mAbilityIcon1!=null) {
			mAbilityIcon1.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAbilityIcon2!=null) {
			mAbilityIcon2.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAbilityIcon3!=null) {
			mAbilityIcon3.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAbilityIcon4!=null) {
			mAbilityIcon4.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAbilityIconMalus1!=null) {
			mAbilityIconMalus1.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mAbilityIconMalus2!=null) {
			mAbilityIconMalus2.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}
		if (mNumberOverCard!=null) {
			mNumberOverCard.SortingOrder=mCardLayerPlus+cCardSpriteAbilitiesOrder;
		}

		if (mAbilityBackground!=null) {
			mAbilityBackground.SortingOrder=mCardLayerPlus+cCardSpriteAbilityBackgroundOrder;
		}
		if (mOutlineSprite!=null) {
			mOutlineSprite.SortingOrder=mCardLayerPlus+cCardSpriteOutlineOrder;
		}
		if (mFoilSprite!=null) {
			mFoilSprite.SortingOrder=mCardLayerPlus+cCardSpriteFoilOrder;
		}
		if (mCardSprite!=null) {
			mCardSprite.SortingOrder=mCardLayerPlus+cCardSpriteOrder;
		}

	}
	
	private void Update(){
		// Foil pulse: alpha moves 0.25 per second between 0.3 and 0.75, so one sweep takes 0.45 /
		// 0.25 = 1.8 seconds. Reaching a limit clamps alpha to it and reverses the direction.
		if (mIsFoil && mFoilSprite!=null) {

			//fading de la foil card
			if(mIncreasingAlpha){
				mFoilSprite.color=new Color(mFoilSprite.color.r,mFoilSprite.color.g,mFoilSprite.color.b,(mFoilSprite.color.a+Time.deltaTime*0.25f));
				if(mFoilSprite.color.a>=0.75f){
					mFoilSprite.color=new Color(mFoilSprite.color.r,mFoilSprite.color.g,mFoilSprite.color.b,0.75f);
					mIncreasingAlpha=false;
				}
			}else{
				mFoilSprite.color=new Color(mFoilSprite.color.r,mFoilSprite.color.g,mFoilSprite.color.b,(mFoilSprite.color.a-Time.deltaTime*0.25f));
				if(mFoilSprite.color.a<=0.3f){
					mFoilSprite.color=new Color(mFoilSprite.color.r,mFoilSprite.color.g,mFoilSprite.color.b,0.3f);
					mIncreasingAlpha=true;
				}
			}
			
			
			// Every frame each colour channel drifts by a random step of at most 0.005 and is
			// clamped to 0..0.5, giving a slow shimmer at no more than half intensity per channel;
			// alpha keeps the value from the pulse above.
			mFoilSprite.color=new Color(Mathf.Clamp(mFoilSprite.color.r+UnityEngine.Random.Range(-0.005f,0.005f),0f,0.5f),
			                            Mathf.Clamp(mFoilSprite.color.g+UnityEngine.Random.Range(-0.005f,0.005f),0f,0.5f),
			                            Mathf.Clamp(mFoilSprite.color.b+UnityEngine.Random.Range(-0.005f,0.005f),0f,0.5f),mFoilSprite.color.a);
		}
	}


	/// <summary>
	/// Requires the cost, attack and health texts, every ability slot and the ability background to
	/// be assigned; the name text and the foil sprite may be missing.
	/// </summary>
	public void SetCardValues(string aName, string aCost, System.Collections.Generic.List<EAbilityLevel> aAbilities, string aAttack, string aHealth, ECardFaction aCardFaction, int aCardId,ECardType aCardType, ECardRarity aCardRarity, bool aIsFoil, string aCardName, String aAbilitiesText){
		//si no es pulsable no se activa el collider
		if (!mIsPressable) {
			// This method only disables the collider and never turns it back on, so a card made
			// non-pressable stays so until other code enables it.
			this.gameObject.GetComponent<Collider>().enabled=false;	
		}

		// Every slot is hidden first because SetAbilityIcons only turns slots on; without this
		// step, icons from a previously shown card would remain. The background is shown here and
		// hidden again by SetAbilityIcons when the list is empty.
		mAbilityIcon1.gameObject.SetActive(false);
		mAbilityIcon2.gameObject.SetActive(false);
		mAbilityIcon3.gameObject.SetActive(false);
		mAbilityIcon4.gameObject.SetActive(false);
		mAbilityIconMalus1.gameObject.SetActive(false);
		mAbilityIconMalus2.gameObject.SetActive(false);
		
		mAbilityBackground.gameObject.SetActive(true);


		SetAbilityIcons (aAbilities);

		//darle valores en caso de que los tenga
		mCardId = aCardId;
		mCost.text = aCost;	
		mAttack.text = aAttack;
		mHealth.text = aHealth;
		mCardFaction = aCardFaction;

		mCardType = aCardType;
		mIsFoil = aIsFoil;
		// The foil flag also drives the pulse in Update, which runs only while a foil sprite is
		// assigned.
		if (mIsFoil) {
			if(mFoilSprite!=null){
				mFoilSprite.gameObject.SetActive(true);
			}		
		} else {
			if(mFoilSprite!=null){
				mFoilSprite.gameObject.SetActive(false);
			}	
		}
		
		mCardRarity = aCardRarity;

		if (mCardName != null) {
			mCardName.text=aCardName;
		}

		// Runs after every field it reads (id, type, faction and rarity) has been stored.
		DoCommonThings ();
		
		//por si se tiene que activar el ability box
		mAbilitiesText=aAbilitiesText;
	}


	/// <summary>
	/// Sorts abilities into two slot groups in list order: Poisoned and Stunned go to the two
	/// status slots, and everything else goes to the four ability slots. Entries past a group's
	/// capacity are counted but not shown. Example: [Haste, Poisoned, Protect, Stunned] puts haste
	/// in icon 1, poison in status 1, protect in icon 2 and stunned in status 2.
	/// </summary>
	public void SetAbilityIcons(System.Collections.Generic.List<EAbilityLevel> aAbilities){
		int i = 0;
		int j = 0;
		for (int k = 0; k < aAbilities.Count; k++) {
			if(aAbilities[k].sAbility==EAbilities.Poisoned || aAbilities[k].sAbility==EAbilities.Stunned){
				j++;
				switch(j){
				case 1:
					mAbilityIconMalus1.gameObject.SetActive(true);
					mAbilityIconMalus1.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				case 2:
					mAbilityIconMalus2.gameObject.SetActive(true);
					mAbilityIconMalus2.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				}
			}else{
				i++;
				switch(i){
				case 1:
					mAbilityIcon1.gameObject.SetActive(true);
					mAbilityIcon1.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				case 2:
					mAbilityIcon2.gameObject.SetActive(true);
					mAbilityIcon2.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				case 3:
					mAbilityIcon3.gameObject.SetActive(true);
					mAbilityIcon3.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				case 4:
					mAbilityIcon4.gameObject.SetActive(true);
					mAbilityIcon4.SetSprite(GetSpriteFromAbility(aAbilities[k]));
					break;
				default:
					break;
				}
			}
		}

		// i and j count every entry, shown or not, so the background stays visible whenever the
		// list has any entry at all.
		if (i == 0 && j == 0) {
			mAbilityBackground.gameObject.SetActive(false);
		}

	}
	
	
	public String GetAbilitiesText(){
		return mAbilitiesText;
	}

	public void SetAbilitiesText(String aTextToset){
		mAbilitiesText=aTextToset;
	}

	/// <summary>
	/// Returns a sprite name that is looked up in the icon's current collection. Several abilities
	/// share one image: both random heals use heal, and all three poison abilities use poison. Any
	/// ability not listed falls back to the stunned image.
	/// </summary>
	public String GetSpriteFromAbility(EAbilityLevel aAbility){
		switch (aAbility.sAbility) {
		case EAbilities.Aim:
			return "aim";
		case EAbilities.AllProtect:
			return "allprotect";
		case EAbilities.Protect:
			return "protect";
		case EAbilities.DoDamageRandomEnemy:
			return "damagerandomenemy";
		case EAbilities.DamageAllEnemies:
			return "dmgEnemy";
		case EAbilities.DrawCards:
			return "drawcards";
		case EAbilities.GiveAttackRandomAlly:
			return "giveattackally";
		case EAbilities.GiveAttackAllies:
			return "giveattackallies";
		case EAbilities.DoHealRandomCharacter:
			return "heal";
		case EAbilities.DoHealRandomAlly:
			return "heal";
		case EAbilities.Haste:
			return "haste";
		case EAbilities.MagicProtect:
			return "magicprotect";
		case EAbilities.Poisoned:
			return "poison";
		case EAbilities.PoisonFrontEnemy:
			return "poison";
		case EAbilities.PoisonAllEnemies:
			return "poison";
		case EAbilities.CardsFromDiscardToDeck:
			return "reciclate";
		case EAbilities.Resurrect:
			return "resurrect";
		case EAbilities.Stunned:
			return "stunned";	
		case EAbilities.GiveAttackWhenTakesDamage:
			return "berserk";
		case EAbilities.Regenerate:
			return "regenerate";
		case EAbilities.GiveAttackEnemies:
			return "reduceAtkEnemy";
		case EAbilities.GiveStaticHealthAllies:
			return "givehealthally";
		case EAbilities.GiveHealthAllies:
			return "givehealthally";
		default:
			return "stunned";
		}
	}

	/// <summary>
	/// Short label for an ability. An unlisted ability gets the enum member's own name through
	/// ToString, e.g. Haste gives "Haste".
	/// </summary>
	public string GetAbilitySimplifiedName(EAbilities aAbility){
		switch (aAbility) {
			case EAbilities.Regenerate:
				return "Regenerate";
			case EAbilities.DoDamageRandomAlly:
				return "Dmg Ally";
			case EAbilities.DoDamageRandomCharacter:
				return "Dmg Char";
			case EAbilities.DoDamageRandomEnemy:
				return "Dmg Enemy";
			case EAbilities.DoHealRandomAlly:
				return "Heal Ally";
			case EAbilities.DoHealRandomCharacter:
				return "Heal Char";
			case EAbilities.DoHealRandomEnemy:
				return "Heal Enemy";
			case EAbilities.CreateCreature:
				return "Summon";
			case EAbilities.CreateToken:
				return "Summon Tkn";
			case EAbilities.DrawCards:
				return "Draw Cards";
			case EAbilities.RemoveThisCardAfterUse:
				return "Remove This";
			case EAbilities.CardsFromDiscardToDeck:
				return "Recycle";
			case EAbilities.CardsFromDiscardToHand:
				return "Reuse";
			case EAbilities.SpellsFromDiscardToDeck:
				return "Recycle S";
			case EAbilities.SpellsFromDiscardToHand:
				return "Reuse S";
			case EAbilities.CreaturesFromDiscardToDeck:
				return "Recycle C";
			case EAbilities.CreaturesFromDiscardToHand:
				return "Reuse C";
			case EAbilities.MagicProtect:
				return "Magic Prot";
			case EAbilities.AllProtect:
				return "All Prot";
			case EAbilities.StunFrontEnemy:
				return "Stun";
			case EAbilities.StunAllEnemies:
				return "Stun All";
			case EAbilities.PoisonFrontEnemy:
				return "Poison";
			case EAbilities.PoisonAllEnemies:
				return "Poison All";
			case EAbilities.DamageAllAllies:
				return "Dmg All A";
			case EAbilities.DamageAllEnemies:
				return "Dmg All E";
			case EAbilities.HealAllAllies:
				return "Heal All A";
			case EAbilities.HealAllEnemies:
				return "Heal All E";
			case EAbilities.GiveAttackAllies:
				return "Allies Atk";
			case EAbilities.GiveHealthAllies:
				return "Allies Hp";
			case EAbilities.GiveAttackEnemies:
				return "Enemies Atk";
			case EAbilities.GiveHealthEnemies:
				return "Enemies Hp";
			case EAbilities.GiveStaticAttackAllies:
				return "P Ally Atk";
			case EAbilities.GiveStaticAttackBrownAllies:
				return "P M Ally Atk";
			case EAbilities.GiveStaticHealthAllies:
				return "P Ally Hp";
			case EAbilities.GiveStaticAttackEnemies:
				return "P Enemies Atk";
			case EAbilities.GiveStaticHealthEnemies:
				return "P Enemies Hp";
			case EAbilities.GiveAttackWhenTakesDamage:
				return "Berserk";
			case EAbilities.GiveAttackRandomAlly:
				return "R Ally Atk";
			case EAbilities.Protect:
				return "Protect";
			default:
				return aAbility.ToString();
		}
	}


	public int GetCardId(){
		return mCardId;
	}

	
	/// <summary>
	/// Copies the shown texts, id, faction, type, rarity and icon state from another card, then
	/// runs DoCommonThings, which reloads the image from the id and blanks stats for the copied
	/// type. Foil state and abilities text are not copied. Unlike SetCardValues, this requires the
	/// name text to be assigned.
	/// </summary>
	public void CopyCard(C_CardGraphic aCardToCopy){
		mCardId=aCardToCopy.mCardId;
		mCost.text = aCardToCopy.mCost.text;
		mAttack.text = aCardToCopy.mAttack.text;
		mHealth.text = aCardToCopy.mHealth.text;
		mCardFaction = aCardToCopy.GetCardFaction ();
		mCardType = aCardToCopy.mCardType;		
		mCardName.text = aCardToCopy.mCardName.text;

		
		mCardRarity=aCardToCopy.mCardRarity;
		mCardName.color=GetColorFromRarity(mCardRarity);

		CopyAbilities (aCardToCopy);
		DoCommonThings ();
	}

	public void CopyAbilities(C_CardGraphic aCardToCopyAbilities){
		// Icons are copied by sprite id, which resolves against this card's own icon collections;
		// the lines below then mirror which slots and which background are active.
		mAbilityIcon1.SetSprite(aCardToCopyAbilities.mAbilityIcon1.spriteId);
		mAbilityIcon2.SetSprite(aCardToCopyAbilities.mAbilityIcon2.spriteId);
		mAbilityIcon3.SetSprite(aCardToCopyAbilities.mAbilityIcon3.spriteId);
		mAbilityIcon4.SetSprite(aCardToCopyAbilities.mAbilityIcon4.spriteId);
		mAbilityIconMalus1.SetSprite(aCardToCopyAbilities.mAbilityIconMalus1.spriteId);
		mAbilityIconMalus2.SetSprite(aCardToCopyAbilities.mAbilityIconMalus2.spriteId);
		
		mAbilityIcon1.gameObject.SetActive(aCardToCopyAbilities.mAbilityIcon1.gameObject.activeSelf);
		mAbilityIcon2.gameObject.SetActive(aCardToCopyAbilities.mAbilityIcon2.gameObject.activeSelf);
		mAbilityIcon3.gameObject.SetActive(aCardToCopyAbilities.mAbilityIcon3.gameObject.activeSelf);
		mAbilityIcon4.gameObject.SetActive(aCardToCopyAbilities.mAbilityIcon4.gameObject.activeSelf);
		mAbilityIconMalus1.gameObject.SetActive(aCardToCopyAbilities.mAbilityIconMalus1.gameObject.activeSelf);
		mAbilityIconMalus2.gameObject.SetActive(aCardToCopyAbilities.mAbilityIconMalus2.gameObject.activeSelf);
		
		mAbilityBackground.gameObject.SetActive(aCardToCopyAbilities.mAbilityBackground.gameObject.activeSelf);
	}
	
	/// <summary>
	/// Shared final step of SetCardValues and CopyCard; non-captain images need the controller
	/// stored by InitializeGraphic.
	/// </summary>
	private void DoCommonThings(){
		//por si es un captain empieza vacio
		mCaptainName=String.Empty;

		//put outlien and card background	
		SetOutline (mCardFaction, mCardType);	

		//asignar la imagen de acuerdo a la info		
		if (mCardType != ECardType.Captain) {
			// Non-captain images are looked up by the controller from the id; captains are mapped
			// by id in this class.
			mMainGameController.AssignSprite(mCardId,mCardSprite);
		} else {
			AssignCaptainSprite(mCardId);
		}

		//si tiene un numero icincial se elimina
		if(mNumberOverCard!=null){
			mNumberOverCard.text=String.Empty;
		}


		mValidCard = true;

		//remover informacion que no se necesite en el board
		RemoveUselessInformation ();

		//a cambiar el color de acuerdo a lo raro de la carta
		if (mCardName != null) {
			mCardName.color=GetColorFromRarity(mCardRarity);
		}
	}
	
	/// <summary>
	/// Blanks stats by card type: captains show only health, spells only cost, tokens everything
	/// but cost, and creatures keep all three. Only the texts are cleared; the caller's values are
	/// untouched.
	/// </summary>
	private void RemoveUselessInformation(){
		switch (mCardType) {
		case ECardType.Captain:
			mCost.text = string.Empty;
			mAttack.text = string.Empty;
			break;
		case ECardType.Creature:
			break;
		case ECardType.Spell:
			mAttack.text = string.Empty;
			mHealth.text = string.Empty;
			break;
		case ECardType.Token:
			mCost.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Adds zone rules on top of the type rules. The battleground hides cost; the discard pile
	/// hides cost, attack, health and the abilities text, so mAbilities must be assigned for that
	/// zone. Deck and hand keep whatever the type allows.
	/// </summary>
	private void RemoveUselessInformationZone(EBoardZone aBoardZone){
		switch (aBoardZone) {
		case EBoardZone.Battleground:
			mCost.text = string.Empty;
			break;
		case EBoardZone.Deck:
			break;
		case EBoardZone.Discard:
			mCost.text = string.Empty;
			mAttack.text = string.Empty;
			mHealth.text = string.Empty;
			mAbilities.text = string.Empty;
			break;
		case EBoardZone.Hand:
			break;
		}
    }
    /// <summary>
    /// Setting false hides the card through DisableCard. Setting true only raises the flag and does
    /// not show the object again; EnableCard does that.
    /// </summary>
    public void SetValidCard(bool aValueToSet){
		mValidCard = aValueToSet;
		if(!mValidCard){
			DisableCard();
		}
	}
	
	public bool GetValidCard(){
		return mValidCard;
	}
	
	public void SetCardFaction(ECardFaction aCardFactionToSet){
		mCardFaction=aCardFactionToSet;
	}
	
	public ECardFaction GetCardFaction(){
		return mCardFaction;
	}
	/*			Actions			*/
	
	private void SetOutline(ECardFaction aCardFaction, ECardType aCardType){
		// Builds the outline sprite name as a faction prefix plus a type suffix, e.g. Kaar with
		// Spell gives KaarSpell3. Tokens and creatures share the Creature3 suffix, and a faction
		// outside the three gives just the suffix.
		String lOutlineSpriteName=String.Empty;
		if (aCardFaction == ECardFaction.Mirya) {
			lOutlineSpriteName="Mirya";
		}
		if (aCardFaction == ECardFaction.Kaar) {
			lOutlineSpriteName="Kaar";
		}
		if (aCardFaction == ECardFaction.Alenia) {
			lOutlineSpriteName="Alenia";
		}

		
		if (aCardType == ECardType.Captain) {
			lOutlineSpriteName += "Captain3";
		}
		else if(aCardType == ECardType.Spell)
		{
			lOutlineSpriteName += "Spell3";
		}
		else
		{
			lOutlineSpriteName += "Creature3";
		}

		mOutlineSprite.SetSprite (lOutlineSpriteName);
		mOutlineSprite.transform.localScale = new Vector2 (2.5f,2.5f);	// fix temporal para que el scale del mOutline no afecte a cardfoil
	}

	private void SetOutlineSprite(ECardFaction aCardFaction){

	}
	
	public void DisableCard(){
		// A deactivated object gets no Update calls, so a foil card's pulse pauses while the card
		// is disabled.
		this.gameObject.SetActive(false);
		mValidCard = false;
	}	
	
	public void EnableCard(){
		this.gameObject.SetActive(true);
		mValidCard = true;
	}

	/// <summary>
	/// The switch reads the stored id through GetCardId; aCardId does not affect the result. Ids 1
	/// to 6 take a captain image and set mCaptainName. The other listed ids take a named image from
	/// one faction's card collection and leave the name empty. Any other id shows the same image as
	/// id 1, without a name. With no card sprite assigned, the method returns before doing
	/// anything.
	/// </summary>
	public void AssignCaptainSprite(int aCardId){
		if (mCardSprite == null) {
			return;
		}
		
		switch (GetCardId()) {
		case 1:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Tyedan");
			mCaptainName="Tyedan";
			break;
		case 2:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Vesth");
			mCaptainName="Vesth";
			break;
		case 3:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Injros");
			mCaptainName="Injros";
			break;
		case 4:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Nuala");
			mCaptainName="Nuala";
			break;
		case 5:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Torgund");
			mCaptainName="Torgund";
			break;
		case 6:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Dagaar");
			mCaptainName="Dagaar";
			break;
		case 19:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SoldierOfTheWatch");
			break;
		case 20:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "AleniaWolf");
			break;
		case 21:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "GiantWasp");
			break;
		case 22:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SoldierOfTheWatch");
			break;
		case 23:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SoldierOfTheWatch");
			break;
		case 24:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "GiantWasp");
			break;
		case 25:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "DragonTamer");
			break;
		case 26:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "AleniaDragon");
			break;
		case 27:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "VelGuardian");
			break;
		case 28:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "Thief");
			break;
		case 32:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SoldierOfTheWatch");
			break;
		case 33:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "Sharpshooter");
			break;
		case 34:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "Berserker");
			break;
		case 35:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "DwarvenSoldier");
			break;
		case 36:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "Thief");
			break;
		case 37:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionAlenia(), "ElvishDruid");
			break;
		case 39:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SoldierOfTheWatch");
			break;
		case 40:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "MiryaKnight");
			break;
		case 41:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "Exiled");
			break;
		case 42:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "SnakeCharmer");
			break;
		case 43:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "Counselor");
			break;
		case 46:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "Miner");
			break;
		case 47:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "MechanicalRat");
			break;
		case 48:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "Golem");
			break;
		case 49:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "LegendaryGolem");
			break;
		case 50:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionMirya(), "Thief");
			break;
		case 51:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "Berserker");
			break;
		case 52:
			mCardSprite.SetSprite (mMainGameController.GetCardsCollectionKaar(), "DwarvenMerchant");
			break;
		default:
			mCardSprite.SetSprite (mMainGameController.GetCaptainSpriteCollection(), "Tyedan");
			break;
		}
	}

	/// <summary>
	/// Channels are written as 0–255 values divided by 255 because Unity colours use 0..1, and
	/// alpha is 1 in every case. Rarities outside the list get white, the same as Basic.
	/// </summary>
	public Color GetColorFromRarity(ECardRarity aCardRarity){
		switch (aCardRarity) {
		case ECardRarity.Artifact:
			return new Color(255f/255f,182f/255f,23f/255f);
		case ECardRarity.Basic:
			return new Color(255f/255f,255f/255f,255f/255f);
		case ECardRarity.Common:
			return new Color(227f/255f,243f/255f,180f/255f);
		case ECardRarity.Epic:
			return new Color(44f/255f,255f/255f,44f/255f);
		case ECardRarity.Legendary:
			return new Color(248f/255f,38f/255f,38f/255f);
		case ECardRarity.Rare:
			return new Color(220f/255f,79f/255f,217f/255f);
		case ECardRarity.Uncommon:
			return new Color(49f/255f,55f/255f,255f/255f);
		default:
			return Color.white;
		}

	}

	/// <summary>
	/// Empty unless the card was last set up as a captain with id 1 to 6 and a card sprite was
	/// assigned.
	/// </summary>
	public String GetCaptainName(){
		return mCaptainName;
	}
}
