/*
 * Keeps the tk2d sprite collections wired in the Inspector and maps numeric card ids to sprite
 * names and to the collection that holds each sprite. Card ids form four copies of one 42-card
 * cycle, so id n shows the same card as n-42, n-84 and n-126. Within a cycle, positions 1-14 are
 * Alenia, 15-28 are Mirya and 29-42 are Kaar. AssignSprite and GetCardNameFromId carry the same id
 * table and must be edited together. GetCollectionFromName goes the other way, from a sprite name
 * back to its collection.
 */
using UnityEngine;


public class C_GraphicCollectionManager : MonoBehaviour {

	/// <summary>
	/// Public fields on a MonoBehaviour are serialized by Unity, so these are filled in the
	/// Inspector. Nothing here checks them for null, so an unassigned slot is handed out as null by
	/// the getters and passed straight to SetSprite.
	/// </summary>
	public tk2dSpriteCollectionData mCaptainSpriteCollection;
	public tk2dSpriteCollectionData mCardsSpriteCollection;
	public tk2dSpriteCollectionData mQuestRewardsCollection;
	public tk2dSpriteCollectionData mShopSpriteCollection;
	
	/// <summary>
	/// One collection per faction. The Kaar collection must also contain the "PlaceHolder" sprite,
	/// because AssignSprite's default case looks it up there.
	/// </summary>
	public tk2dSpriteCollectionData mCardsCollectionAlenia;
	public tk2dSpriteCollectionData mCardsCollectionMirya;
	public tk2dSpriteCollectionData mCardsCollectionKaar;
    
	/// <summary>
	/// Set only through Initialize. No other method in this class depends on it, so the sprite
	/// lookups work even if Initialize is never called.
	/// </summary>
	private C_MainGameController mMainGameController = null;

    /// <summary>
    /// Stores the owning controller. It does not touch the sprite collections, which come from the
    /// Inspector.
    /// </summary>
    public void Initialize(C_MainGameController aMainGameController)
    {
       	 mMainGameController = aMainGameController;
    }

	/// <summary>
	/// Each getter returns its Inspector reference as it stands, with no loading or caching, so a
	/// null field comes back as null.
	/// </summary>
	public tk2dSpriteCollectionData GetCaptainSpriteCollection ()
	{
		return mCaptainSpriteCollection;
	}

	/// <summary>
	/// Returns the quest rewards collection; callers that want campaign artwork get that field.
	/// </summary>
	public tk2dSpriteCollectionData GetCampaignCollection()
	{
		return mQuestRewardsCollection;
	}

	public tk2dSpriteCollectionData GetShopCollection()
	{
		return mShopSpriteCollection;
	}

	public tk2dSpriteCollectionData GetCardsCollectionMirya()
	{
		return mCardsCollectionMirya;
	}

	public tk2dSpriteCollectionData GetCardsCollectionAlenia()
	{
		return mCardsCollectionAlenia;
	}

	public tk2dSpriteCollectionData GetCardsCollectionKaar()
	{
		return mCardsCollectionKaar;
	}


	/// <summary>
	/// Points the given sprite at a card's artwork by choosing both the collection and the sprite
	/// name from the id. Any id without a case, including 0, negatives and values above 168, shows
	/// the Kaar "PlaceHolder" sprite.
	/// </summary>
	public void AssignSprite(int aCardId, tk2dSprite aSpriteToAssign)
	{
		// A missing sprite target is ignored rather than dereferenced, so callers may pass an
		// unset reference without a check.
		if (aSpriteToAssign == null)
		{
			return;
		}
        // Each case group lists one base id plus that id raised by 42, 84 and 126. For example, id
        // 100 is 16 + 84, so it falls in the 16 group and gets "Shieldbearer" from the Mirya
        // collection. The base id is ((id - 1) % 42) + 1 for ids 1-168: id 127 gives 126 % 42 = 0,
        // so base 1.
        switch (aCardId) 
        {
			// Alenia Cards
        	case 1:
			case 43:
            case 85: 
            case 127:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "AleniaWolf"); 
                break;
            case 2:
			case 44:
			case 86:
			case 128:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "GiantWasp"); 
                break;
            case 3:
			case 45:
			case 87:
			case 129:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "ElvishMage"); 
                break;
            case 4:
			case 46:
			case 88:
			case 130:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "AleniaDragon"); 
                break;
            case 5:
			case 47:
			case 89:
			case 131:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "Ent"); 
                break;
            case 6:
			case 48:
			case 90:
			case 132:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "ElvishDruid"); 
                break;
            case 7:
			case 49:
			case 91:
			case 133:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "VelGuardian"); 
                break;
            case 8:
			case 50:
			case 92:
			case 134:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "WanderingSoul"); 
                break;
            case 9:
			case 51:
			case 93:
			case 135:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "ElvishArcher"); 
                break;
            case 10:
			case 52:
			case 94:
			case 136:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "DragonTamer"); 
                break;
            case 11:
			case 53:
			case 95:
			case 137:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "FireOfAlenia"); 
                break;
            case 12:
			case 54:
			case 96:
			case 138:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "PoisonMind"); 
                break;
            case 13:
			case 55:
			case 97:
			case 139:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "CircleOfLife"); 
                break;
            case 14:
			case 56:
			case 98:
			case 140:
                aSpriteToAssign.SetSprite(mCardsCollectionAlenia, "Entangle"); 
                break;
			// Mirya
            case 15:
			case 57:
			case 99:
			case 141:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "SoldierOfTheWatch"); 
                break;
            case 16:
			case 58:
			case 100:
			case 142:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Shieldbearer"); 
                break;
            case 17:
			case 59:
			case 101:
			case 143:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "MiryaKnight"); 
                break;
            case 18:
			case 60:
			case 102:
			case 144:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Servant"); 
                break;
            case 19:
			case 61:
			case 103:
			case 145:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Riflewoman"); 
                break;
            case 20:
			case 62:
			case 104:
			case 146:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Thief"); 
                break;
            case 21:
			case 63:
			case 105:
			case 147:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "SnakeCharmer"); 
                break;
            case 22:
			case 64:
			case 106:
			case 148:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Lion"); 
                break;
            case 23:
			case 65:
			case 107:
			case 149:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Exiled"); 
                break;
            case 24:
			case 66:
			case 108:
			case 150:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Counselor"); 
                break;
            case 25:
			case 67:
			case 109:
			case 151:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Griffin"); 
                break;
            case 26:
			case 68:
			case 110:
			case 152:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "Recruiter"); 
                break;
            case 27:
			case 69:
			case 111:
			case 153:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "WarCry"); 
                break;
            case 28:
			case 70:
			case 112:
			case 154:
                aSpriteToAssign.SetSprite(mCardsCollectionMirya, "HealingSong"); 
                break;
			// Kaar
			case 29:
			case 71:
			case 113:
			case 155:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "DwarvenMerchant"); 
                break;
            case 30:
			case 72:
			case 114:
			case 156:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "DwarvenWarrior"); 
                break;
            case 31:
			case 73:
			case 115:
			case 157:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "Sharpshooter"); 
                break;
            case 32:
			case 74:
			case 116:
			case 158:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "Berserker"); 
                break;
            case 33:
			case 75:
			case 117:
			case 159:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "DwarvenSoldier"); 
                break;
            case 34:
			case 76:
			case 118:
			case 160:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "Miner"); 
                break;
            case 35:
			case 77:
			case 119:
			case 161:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "Chef"); 
                break;
            case 36:
			case 78:
			case 120:
			case 162:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "LegendaryGolem"); 
                break;
            case 37:
			case 79:
			case 121:
			case 163:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "MechanicalRat"); 
                break;
            case 38:
			case 80:
			case 122:
			case 164:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "Golem"); 
                break;
            case 39:
			case 81:
			case 123:
			case 165:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "DwarvenMecanic"); 
                break;
            case 40:
			case 82:
			case 124:
			case 166:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "DwarvenRelics"); 
                break;
            case 41:
			case 83:
			case 125:
			case 167:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "SpikeTrap"); 
                break;
            case 42:
			case 84:
			case 126:
			case 168:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "FireCatapult"); 
                break;
            // Unknown ids still get a visible sprite instead of keeping whatever they showed
            // before.
            default:
                aSpriteToAssign.SetSprite(mCardsCollectionKaar, "PlaceHolder"); 
                break;
        };
	}

	/// <summary>
	/// Returns the same sprite name that AssignSprite would set for this id, using the identical
	/// 42-step repetition. For example, id 57 is 15 + 42 and returns "SoldierOfTheWatch". Any edit
	/// to the card table must be made in both switches, or the name and the shown artwork will
	/// disagree.
	/// </summary>
	public string GetCardNameFromId(int aCardId)
	{
		switch (aCardId) 
        {
			// Alenia Cards
        	case 1:
			case 43:
            case 85: 
            case 127:
               return "AleniaWolf";
            case 2:
			case 44:
			case 86:
			case 128:
               return "GiantWasp";
            case 3:
			case 45:
			case 87:
			case 129:
               return "ElvishMage"; 
            case 4:
			case 46:
			case 88:
			case 130:
                return "AleniaDragon"; 
            case 5:
			case 47:
			case 89:
			case 131:
                return "Ent"; 
            case 6:
			case 48:
			case 90:
			case 132:
                return "ElvishDruid"; 
            case 7:
			case 49:
			case 91:
			case 133:
                return "VelGuardian";
            case 8:
			case 50:
			case 92:
			case 134:
                 return "WanderingSoul"; 
            case 9:
			case 51:
			case 93:
			case 135:
                return "ElvishArcher"; 
            case 10:
			case 52:
			case 94:
			case 136:
            	return "DragonTamer";
            case 11:
			case 53:
			case 95:
			case 137:
                return "FireOfAlenia"; 
            case 12:
			case 54:
			case 96:
			case 138:
                return "PoisonMind";
            case 13:
			case 55:
			case 97:
			case 139:
                return "CircleOfLife"; 
            case 14:
			case 56:
			case 98:
			case 140:
                 return  "Entangle"; 
			// Mirya
            case 15:
			case 57:
			case 99:
			case 141:
                return  "SoldierOfTheWatch";
            case 16:
			case 58:
			case 100:
			case 142:
                return  "Shieldbearer"; 
            case 17:
			case 59:
			case 101:
			case 143:
                return  "MiryaKnight"; 
            case 18:
			case 60:
			case 102:
			case 144:
                return  "Servant"; 
            case 19:
			case 61:
			case 103:
			case 145:
                return  "Riflewoman"; 
            case 20:
			case 62:
			case 104:
			case 146:
                return  "Thief"; 
            case 21:
			case 63:
			case 105:
			case 147:
                return  "SnakeCharmer"; 
            case 22:
			case 64:
			case 106:
			case 148:
                return  "Lion"; 
            case 23:
			case 65:
			case 107:
			case 149:
                return  "Exiled"; 
            case 24:
			case 66:
			case 108:
			case 150:
                return  "Counselor"; 
            case 25:
			case 67:
			case 109:
			case 151:
                return  "Griffin"; 
            case 26:
			case 68:
			case 110:
			case 152:
                return  "Recruiter"; 
            case 27:
			case 69:
			case 111:
			case 153:
                return  "WarCry"; 
            case 28:
			case 70:
			case 112:
			case 154:
                return  "HealingSong";
			// Kaar
			case 29:
			case 71:
			case 113:
			case 155:
                return  "DwarvenMerchant"; 
            case 30:
			case 72:
			case 114:
			case 156:
                return  "DwarvenWarrior"; 
            case 31:
			case 73:
			case 115:
			case 157:
                return  "Sharpshooter"; 
            case 32:
			case 74:
			case 116:
			case 158:
                return  "Berserker"; 
            case 33:
			case 75:
			case 117:
			case 159:
                return  "DwarvenSoldier"; 
            case 34:
			case 76:
			case 118:
			case 160:
                return  "Miner"; 
            case 35:
			case 77:
			case 119:
			case 161:
                return  "Chef"; 
            case 36:
			case 78:
			case 120:
			case 162:
                return  "LegendaryGolem"; 
            case 37:
			case 79:
			case 121:
			case 163:
                return  "MechanicalRat"; 
            case 38:
			case 80:
			case 122:
			case 164:
                return  "Golem"; 
            case 39:
			case 81:
			case 123:
			case 165:
                return  "DwarvenMecanic"; 
            case 40:
			case 82:
			case 124:
			case 166:
                return  "DwarvenRelics"; 
            case 41:
			case 83:
			case 125:
			case 167:
                return  "SpikeTrap"; 
            case 42:
			case 84:
			case 126:
			case 168:
               return  "FireCatapult"; 
            // Ids outside the table give "PlaceHolder", matching the sprite AssignSprite falls
            // back to.
            default:
                return  "PlaceHolder"; 
        };
	}

	/// <summary>
	/// Maps a sprite name back to the faction collection that holds it. The match is an exact,
	/// case-sensitive string comparison, so the names must be spelled exactly as the cases list
	/// them.
	/// </summary>
	public tk2dSpriteCollectionData GetCollectionFromName(string aName)
	{
		switch(aName)
		{
			// Each Alenia name returns the Alenia collection. The order of cases does not matter,
			// since every label is distinct.
			case "AleniaWolf":
				return mCardsCollectionAlenia;
			case "GiantWasp":
				return mCardsCollectionAlenia;
			case "ElvishMage":
				return mCardsCollectionAlenia;
			case "AleniaDragon":
				return mCardsCollectionAlenia;
			case "Ent":
				return mCardsCollectionAlenia;
			case "ElvishDruid":
				return mCardsCollectionAlenia;
			case "VelGuardian":
				return mCardsCollectionAlenia;
			case "WanderingSoul":
				return mCardsCollectionAlenia;
			case "ElvishArcher":
				return mCardsCollectionAlenia;
			case "DragonTamer":
				return mCardsCollectionAlenia;
			case "FireOfAlenia":
				return mCardsCollectionAlenia;
			case "CircleOfLife":
				return mCardsCollectionAlenia;
			case "PoisonMind":
				return mCardsCollectionAlenia;
			case "Entangle":
				return mCardsCollectionAlenia;
			// Each Mirya name returns the Mirya collection.
			case "SoldierOfTheWatch":
				return mCardsCollectionMirya;
			case "Shieldbearer":
				return mCardsCollectionMirya;
			case "MiryaKnight":
				return mCardsCollectionMirya;
			case "Servant":
				return mCardsCollectionMirya;
			case "Riflewoman":
				return mCardsCollectionMirya;
			case "Thief":
				return mCardsCollectionMirya;
			case "SnakeCharmer":
				return mCardsCollectionMirya;
			case "Lion":
				return mCardsCollectionMirya;
			case "Griffin":
				return mCardsCollectionMirya;
			case "Exiled":
				return mCardsCollectionMirya;
			case "Counselor":
				return mCardsCollectionMirya;
			case "Recruiter":
				return mCardsCollectionMirya;
			case "WarCry":
				return mCardsCollectionMirya;
			case "HealingSong":
				return mCardsCollectionMirya;
			// Not every Kaar name has its own case. Any name not listed, such as "DwarvenSoldier",
			// "DwarvenWarrior", "FireCatapult" or "PlaceHolder", reaches the default, which also
			// returns the Kaar collection.
			case "Sharpshooter":
				return mCardsCollectionKaar;
			case "Berserker":
				return mCardsCollectionKaar;
			case "DwarvenMSoldier":
				return mCardsCollectionKaar;
			case "DwarvenMerchant":
				return mCardsCollectionKaar;
			case "Miner":
				return mCardsCollectionKaar;
			case "Chef":
				return mCardsCollectionKaar;
			case "LegendaryGolem":
				return mCardsCollectionKaar;
			case "MechanicalRat":
				return mCardsCollectionKaar;
			case "Golem":
				return mCardsCollectionKaar;
			case "DwarvenMecanic":
				return mCardsCollectionKaar;
			case "DwarvenRelics":
				return mCardsCollectionKaar;
			case "SpikeTrap":
				return mCardsCollectionKaar;
			// Any unrecognised name, including null or an empty string, gets the Kaar collection
			// rather than null. A card name that was never added to a case therefore resolves
			// silently to Kaar.
			default:
				return mCardsCollectionKaar;
		}
	}
}
