/*
 * Models one card as plain data: base cost, damage and life from card data, matching current
 * values that change during play, and a list of abilities stored as struct copies. A new card has
 * no ability list, so InitializeLists must run before SetCardStats, CopyCardValues or any ability
 * method. SetUpInitialValues or SetCardStats then fill the current values. In combat, DoDamage
 * sends the target's Thorns back to this card through TakeDamage, which lowers damage by the first
 * Protect or MagicProtect. The text methods turn each ability into one bracketed tag line for
 * display.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Card {

    /// <summary>
    /// Stays -1 until SetCardId gives it a value.
    /// </summary>
    int mCardId = -1;
    private string mCardName;
    private int mCost;
    /// <summary>
    /// The current cost, damage and life are the in-play values. SetUpInitialValues copies the base
    /// values into them, and TakeDamage and HealDamage change only the current life.
    /// </summary>
    private int mCurrentCost;
    private int mDamage;
    private int mCurrentDamage;
    private int mLife;
    private int mCurrentLife;
    /// <summary>
    /// Written only by SetEnteredGameThisTurn and read only by GetEnteredGameThisTurn within this
    /// class.
    /// </summary>
    private bool mEnteredPlayThisTurn;

    private ECardFaction mCardFaction;
   

    private ECardType mCardType;
    /// <summary>
    /// Null until InitializeLists runs. GetAbilities returns this list by reference, so edits made
    /// through it change this card.
    /// </summary>
    private List<EAbilityLevel> mAbilityList;
    private ECardRarity mCardRarity;
    private bool mIsFoil;

    /// <summary>
    /// Leaves the ability list null, so call InitializeLists before using the card.
    /// </summary>
    public C_Card() {

    }

    /// <summary>
    /// Overwrites every stat at once. There is no current-cost parameter: the current cost is set
    /// from aCost, so a card filled here starts at its base cost. The existing ability list is
    /// cleared and refilled entry by entry rather than replaced.
    /// </summary>
    public void SetCardStats(int aCardId, ECardFaction aCardFaction, int aCost, List<EAbilityLevel> aAbilityList, int aDamage, int aLife, 
        ECardType aCardType, int aCurrentLife, int aCurrentDamage, string aName, ECardRarity aCardRarity, bool aIsFoil) {

        SetCardName(aName);
        

        // Clear needs the list created by InitializeLists. On a fresh C_Card the list is null and
        // this throws a NullReferenceException.
        mAbilityList.Clear();
        for (int i = 0; i < aAbilityList.Count; i++) {
            AddAbility(aAbilityList[i]);
        }
        SetCardId(aCardId);
        SetCardFaction(aCardFaction);
        SetCost(aCost);
        SetDamage(aDamage);
        // Base values are set before current ones, but neither is derived from the other:
        // aCurrentLife and aCurrentDamage are stored exactly as given.
        SetLife(aLife);
        SetCurrentLife(aCurrentLife);
        SetCurrentDamage(aCurrentDamage);
        SetCurrentCost(aCost);
        SetCardType(aCardType);
        SetCardRarity(aCardRarity);
        SetCardFoil(aIsFoil);
    }
    /// <summary>
    /// Goes through SetCardStats, so the abilities become separate struct copies in this card's own
    /// list. The current cost becomes the source's base cost: a source with cost 4 and current cost
    /// 2 gives a copy with current cost 4.
    /// </summary>
    public void CopyCardValues(C_Card aCardToCopy) {
        SetCardStats(aCardToCopy.GetCardId(), aCardToCopy.GetCardFaction(),aCardToCopy.GetCost(),
            aCardToCopy.GetAbilities(), aCardToCopy.GetDamage(), aCardToCopy.GetLife(), aCardToCopy.GetCardType(),
            aCardToCopy.GetCurrentLife(), aCardToCopy.GetCurrentDamage(), aCardToCopy.GetCardName(), aCardToCopy.GetCardRarity(),
            aCardToCopy.GetCardFoil());
    }

    /// <summary>
    /// A second call keeps the same list object and empties it, so any reference taken earlier from
    /// GetAbilities also sees the empty list.
    /// </summary>
    public void InitializeLists() {
        if (mAbilityList != null) {
            mAbilityList.Clear();
        } else {
            mAbilityList = new List<EAbilityLevel>();
        }
    }
    /// <summary>
    /// Resets each in-play value to its base value. For example, base life 5 with current life 1
    /// goes back to 5.
    /// </summary>
    public void SetUpInitialValues() {
        SetCurrentLife(mLife);
        SetCurrentCost(mCost);
        SetCurrentDamage(mDamage);
    }

    public int GetCost() {
        return mCost;
    }
    public void SetCost(int aCost) {
        mCost = aCost;
    }
    public int GetCurrentCost() {
        return mCurrentCost;
    }
    public void SetCurrentCost(int aCurrentCost) {
        mCurrentCost = aCurrentCost;
    }
    public int GetCardId() {
        return mCardId;
    }
    public void SetCardId(int aCardId) {
        mCardId = aCardId;
    }

    public ECardFaction GetCardFaction() {
        return mCardFaction;
    }
    public void SetCardFaction(ECardFaction aCardFaction) {
        mCardFaction = aCardFaction;
    }
    /// <summary>
    /// EAbilityLevel is a struct, so its three fields are copied into a new value and the list
    /// holds its own copy.
    /// </summary>
    public void AddAbility(EAbilityLevel aAbility) {
        EAbilityLevel lAbilityToAdd;
        lAbilityToAdd.sAbility = aAbility.sAbility;
        lAbilityToAdd.sAbilityLevel = aAbility.sAbilityLevel;
        lAbilityToAdd.sAbilityTiming = aAbility.sAbilityTiming;
        mAbilityList.Add(lAbilityToAdd);
    }
    /// <summary>
    /// List.Remove compares the struct values field by field. It removes only the first entry whose
    /// ability, level and timing all match, and changes nothing when none match.
    /// </summary>
    public void RemoveAbility(EAbilityLevel aAbilityToRemove) {
        mAbilityList.Remove(aAbilityToRemove);
    }
    /// <summary>
    /// Removes every entry with the given ability, whatever its level or timing. After a removal, i
    /// steps back so the element that shifted into slot i is checked next: [Thorns, Protect,
    /// Thorns] for Thorns becomes [Protect]. lWhileLoopDetector counts passes and ends the scan
    /// after 50 of them.
    /// </summary>
    public void RemoveAbilitiesOfType(EAbilities aAbilityToRemove) {
        for (int i = 0, lWhileLoopDetector = 0; (i < mAbilityList.Count && lWhileLoopDetector < 50); i++, lWhileLoopDetector++) {
            if (mAbilityList[i].sAbility == aAbilityToRemove) {
                mAbilityList.Remove(mAbilityList[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<EAbilityLevel> GetAbilities() {
        return mAbilityList;
    }
    public int GetDamage() {
        return mDamage;
    }
    public void SetDamage(int aDamageToSet) {
        mDamage = aDamageToSet;
    }
    public int GetCurrentDamage() {
        return mCurrentDamage;
    }
    public void SetCurrentDamage(int aCurrentDamageToSet) {
        mCurrentDamage = aCurrentDamageToSet;
    }
    public int GetLife() {
        return mLife;
    }
    public void SetLife(int aLifeToSet) {
        mLife = aLifeToSet;
    }
    public int GetCurrentLife() {
        return mCurrentLife;
    }
    public void SetCurrentLife(int aCurrentLifeToSet) {
        mCurrentLife = aCurrentLifeToSet;
    }
    public ECardType GetCardType() {
        return mCardType;
    }
    public bool GetEnteredGameThisTurn() {
        return mEnteredPlayThisTurn;
    }
    public void SetEnteredGameThisTurn(bool aEnteredGame) {
        mEnteredPlayThisTurn = aEnteredGame;
    }
    public void SetCardType(ECardType aCardTypeToSet) {
        mCardType = aCardTypeToSet;
    }

    public void SetCardName(string aCardName) {
        mCardName = aCardName;
    }

    public string GetCardName() {
        return mCardName;
    }
    public ECardRarity GetCardRarity() {
        return mCardRarity;

    }
    public void SetCardRarity(ECardRarity aCardRarity) {
        mCardRarity = aCardRarity;
    }
    public bool GetCardFoil() {
        return mIsFoil;
    }
    public void SetCardFoil(bool aFoil) {
        mIsFoil = aFoil;
    }


    // Returns the damage this creature does.
    public int DoDamage(C_Card aEnemyAttacking) {
        // For each Thorns ability on aEnemyAttacking, this card takes that ability's level as
        // CreatureEffect damage, which Protect does not reduce. Two Thorns of 2 and 1 cost this
        // card 3 life. The returned value is this card's current damage, and this method does not
        // apply it to aEnemyAttacking.
        for (int i = 0; i < aEnemyAttacking.GetAbilities().Count; i++) {
            if (aEnemyAttacking.GetAbilities()[i].sAbility == EAbilities.Thorns) {
                TakeDamage(aEnemyAttacking, aEnemyAttacking.GetAbilities()[i].sAbilityLevel, EDamageType.CreatureEffect);
            }
        }
        return GetCurrentDamage();
    }
    /// <summary>
    /// Linear scan that stops at the first entry with that ability and ignores its level.
    /// </summary>
    public bool HasAbility(EAbilities aAbility) {
        for (int i = 0; i < mAbilityList.Count; i++) {
            if (mAbilityList[i].sAbility == aAbility) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Lowers current life and returns the damage actually taken. Only the first matching Protect
    /// (for Combat) or MagicProtect (for SpellEffect) is applied. Example: 5 attack damage
    /// against Protect 2 takes 3; against Protect 7 it takes 0. Other damage types, such as
    /// CreatureEffect, are not reduced. Life is not clamped, so it can go below zero.
    /// </summary>
    public int TakeDamage(C_Card aAttackingCard, int aDamageToTake, EDamageType aDamageType) {
        if (aDamageType == EDamageType.Combat) {
            for (int i = 0; i < GetAbilities().Count; i++) {
                if (GetAbilities()[i].sAbility == EAbilities.Protect) {
                    aDamageToTake -= GetAbilities()[i].sAbilityLevel;
                    if (aDamageToTake < 0) {
                        aDamageToTake = 0;
                    }
                    SetCurrentLife(GetCurrentLife() - aDamageToTake);
                    return aDamageToTake;
                }
            }
        }

        if (aDamageType == EDamageType.SpellEffect) {
            for (int i = 0; i < GetAbilities().Count; i++) {
                if (GetAbilities()[i].sAbility == EAbilities.MagicProtect) {
                    aDamageToTake -= GetAbilities()[i].sAbilityLevel;
                    if (aDamageToTake < 0) {
                        aDamageToTake = 0;
                    }
                    SetCurrentLife(GetCurrentLife() - aDamageToTake);
                    return aDamageToTake;
                }
            }
        }

        // Reached for every damage type other than Combat and SpellEffect. It is also reached for
        // those two when the card has no Protect or MagicProtect entry, so the full amount is
        // taken.
        SetCurrentLife(GetCurrentLife() - aDamageToTake);
        return aDamageToTake;
    }

    /// <summary>
    /// Adds the heal to current life and caps the result at base life. Example: base life 5,
    /// current life 2 and heal 4 give 6, which is capped to 5.
    /// </summary>
    public void HealDamage(C_Card aHealingCard, int aHealToTake, EDamageType aHealingType) {
        int lNewValue = aHealToTake + GetCurrentLife();

        if (lNewValue > GetLife()) {
            lNewValue = GetLife();
        }

        SetCurrentLife(lNewValue);
    }
    /// <summary>
    /// Builds the display text for every ability on this card.
    /// </summary>
    public string GetTextFromAbilities() {
        return GetTextFromAbilities(mAbilityList);
    }

    /// <summary>
    /// aNumber is 1-based. With two abilities, 2 reads index 1 and 3 returns an empty string.
    /// Values below 1 index below zero and throw.
    /// </summary>
    public string GetTextFromAbility(int aNumber) {
        if (mAbilityList.Count >= aNumber) {
            return GetTextFromAbilityAndPower(mAbilityList[aNumber - 1]);
        }
        return string.Empty;
    }
    /// <summary>
    /// Each ability's text ends in a newline, so the result has one line per ability that has text.
    /// An empty list, or a list holding only abilities with no case, gives an empty string.
    /// </summary>
    public string GetTextFromAbilities(List<EAbilityLevel> aListOfAbilities) {
        string lResult = string.Empty;
        for (int i = 0; i < aListOfAbilities.Count; i++) {
            lResult += GetTextFromAbilityAndPower(aListOfAbilities[i]);
        }
        return lResult;
    }
    /// <summary>
    /// Maps one ability to a bracketed short tag followed by a sentence, with the level inserted
    /// where it matters. Abilities with no case here, such as None, give an empty string.
    /// CreateCreature, CreateToken, RemoveThisCardAfterUse, StunAllEnemies, PoisonFrontEnemy,
    /// PoisonAllEnemies, GiveAttackWhenTakesDamage and Haste show fixed text that ignores the
    /// level.
    /// </summary>
    public string GetTextFromAbilityAndPower(EAbilityLevel aAbility) {
        string lResult = string.Empty;

        switch (aAbility.sAbility) {
            case EAbilities.Regenerate:
                lResult += "[Regenerate " + aAbility.sAbilityLevel.ToString()
                           + "] At the start of the turn, heal " + aAbility.sAbilityLevel.ToString() + " from this creature\n";
            break;
            case EAbilities.DoDamageRandomAlly:
                lResult += "[Dmg Ally " + aAbility.sAbilityLevel.ToString()
                           + "] Do " + aAbility.sAbilityLevel.ToString() + " damage to random ally\n";
            break;
            case EAbilities.DoDamageRandomCharacter:
                lResult += "[Dmg Char " + aAbility.sAbilityLevel.ToString()
                           + "] Do " + aAbility.sAbilityLevel.ToString() + " damage to random character\n";
            break;
            case EAbilities.DoDamageRandomEnemy:
                lResult += "[Dmg Enemy " + aAbility.sAbilityLevel.ToString()
                           + "] Do " + aAbility.sAbilityLevel.ToString() + " damage to random enemy\n";
            break;
            case EAbilities.DoHealRandomAlly:
                lResult += "[Heal Ally " + aAbility.sAbilityLevel.ToString()
                           + "] Heal " + aAbility.sAbilityLevel.ToString() + " damage to random ally\n";
            break;
            case EAbilities.DoHealRandomCharacter:
                lResult += "[Heal Char " + aAbility.sAbilityLevel.ToString()
                           + "] Heal " + aAbility.sAbilityLevel.ToString() + " damage to random character\n";
            break;
            case EAbilities.DoHealRandomEnemy:
                lResult += "[Heal Enemy " + aAbility.sAbilityLevel.ToString()
                           + "] Heal " + aAbility.sAbilityLevel.ToString() + " damage to random enemy\n";
            break;
            case EAbilities.CreateCreature:
                lResult += "[Summon] Summon a creature\n";
            break;
            case EAbilities.CreateToken:
                lResult += "[Summon Tkn] Summon a creature\n";
            break;
            case EAbilities.DrawCards:
                lResult += "[Draw Card " + aAbility.sAbilityLevel.ToString()
                           + "] Draw " + aAbility.sAbilityLevel.ToString() + " cards from your deck\n";
            break;
            case EAbilities.RemoveThisCardAfterUse:
                lResult += "[Remove This] This card is removed after use\n";
            break;
            case EAbilities.CardsFromDiscardToDeck:
                lResult += "[Recycle " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random cards from discard to deck\n";
            break;
            case EAbilities.CardsFromDiscardToHand:
                lResult += "[Reuse " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random cards from discard to hand\n";
            break;
            case EAbilities.SpellsFromDiscardToDeck:
                lResult += "[Recycle S " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random spells from discard to deck\n";
            break;
            case EAbilities.SpellsFromDiscardToHand:
                lResult += "[Reuse S " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random spells from discard to hand\n";
            break;
            case EAbilities.CreaturesFromDiscardToDeck:
                lResult += "[Recycle C " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random creatures from discard to deck\n";
            break;
            case EAbilities.CreaturesFromDiscardToHand:
                lResult += "[Reuse C " + aAbility.sAbilityLevel.ToString()
                           + "] Move " + aAbility.sAbilityLevel.ToString() + " random creatures from discard to hand\n";
            break;
            case EAbilities.Resurrect:
                // Levels of zero or less skip the formula, because 100 / 0 would throw. Integer
                // division rounds the chance: level 1 gives 0%, 2 gives 50%, 3 gives 100 - 33 =
                // 67%, and 4 gives 75%.
                if (aAbility.sAbilityLevel > 0) {
                    lResult += "[Resurrect " + aAbility.sAbilityLevel.ToString()
                               + "] When this ally dies, it has " + (100 - 100 / aAbility.sAbilityLevel) + "% chance of resurrecting at 1 health\n";
                } else {
                    lResult += "[Resurrect " + aAbility.sAbilityLevel.ToString()
                               + "] When this ally dies, it has 0% chance of resurrecting at 1 health\n";
                }
                
            break;
            case EAbilities.Protect:
                lResult += "[Protect " + aAbility.sAbilityLevel.ToString()
                           + "] First " + aAbility.sAbilityLevel.ToString() + " combat damage each turn are nullified\n";
            break;
            case EAbilities.MagicProtect:
                lResult += "[Magic Prot " + aAbility.sAbilityLevel.ToString()
                           + "] The first " + aAbility.sAbilityLevel.ToString() + " damage from a spell are nullified\n";
            break;
            case EAbilities.AllProtect:
                lResult += "[All Prot " + aAbility.sAbilityLevel.ToString()
                           + "] The first " + aAbility.sAbilityLevel.ToString() + " damage from any source to this card are 0\n";
            break;
            case EAbilities.StunFrontEnemy:
                // The level is shown as the denominator of the stun chance, so level 4 reads 1/4.
                lResult += "[Stun " + aAbility.sAbilityLevel.ToString()
                           + "] Stun front creature (chance of stun is 1/" + aAbility.sAbilityLevel.ToString() + ")\n";
            break;
            case EAbilities.StunAllEnemies:
                lResult += "[Stun All] Stun all enemies during 1 turn\n";
            break;
            case EAbilities.PoisonFrontEnemy:
                lResult += "[Poison] Apply poison (takes 1 damage at turn start) to front enemy\n";
            break;
            case EAbilities.PoisonAllEnemies:
                lResult += "[Poison All] Apply poison (takes 1 damage at turn start) to all enemy creatures\n";
            break;
            case EAbilities.DamageAllAllies:
                lResult += "[Dmg All A " + aAbility.sAbilityLevel.ToString()
                           + "] Do " + aAbility.sAbilityLevel.ToString() + " damage to all allies\n";
            break;
            case EAbilities.DamageAllEnemies:
                lResult += "[Dmg All E " + aAbility.sAbilityLevel.ToString()
                           + "] Do " + aAbility.sAbilityLevel.ToString() + " damage to all enemies\n";
            break;
            case EAbilities.HealAllAllies:
                lResult += "[Heal All A " + aAbility.sAbilityLevel.ToString()
                           + "] Heal " + aAbility.sAbilityLevel.ToString() + " damage to all allies\n";
            break;
            case EAbilities.HealAllEnemies:
                lResult += "[Heal All E " + aAbility.sAbilityLevel.ToString()
                           + "] Heal " + aAbility.sAbilityLevel.ToString() + " damage to all enemies\n";
            break;
            case EAbilities.GiveAttackAllies:
                lResult += "[Allies Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Give " + aAbility.sAbilityLevel.ToString() + " attack to all allies\n";
            break;
            case EAbilities.GiveHealthAllies:
                lResult += "[Allies Hp " + aAbility.sAbilityLevel.ToString()
                           + "] Give " + aAbility.sAbilityLevel.ToString() + " maximum life to all allies\n";
            break;
            case EAbilities.GiveAttackEnemies:
                lResult += "[Enemies Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Give " + aAbility.sAbilityLevel.ToString() + " attack to all enemies\n";
            break;
            case EAbilities.GiveHealthEnemies:
                lResult += "[Enemies Hp " + aAbility.sAbilityLevel.ToString()
                           + "] Give " + aAbility.sAbilityLevel.ToString() + " maximum life to all enemies\n";
            break;
            case EAbilities.GiveStaticAttackAllies:
                lResult += "[P Ally Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Allies gain permanent attack increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.GiveStaticAttackBrownAllies:
                lResult += "[P M Ally Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Mirya faction  allies gain permanent attack increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.GiveStaticHealthAllies:
                lResult += "[P Ally Hp " + aAbility.sAbilityLevel.ToString()
                           + "] Allies gain permanent health increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.GiveStaticAttackEnemies:
                lResult += "[P Enemies Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Enemies gain permanent attack increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.GiveStaticHealthEnemies:
                lResult += "[P Enemies Hp " + aAbility.sAbilityLevel.ToString()
                           + "] Enemies gain permanent health increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.GiveAttackWhenTakesDamage:
                lResult += "[Berserk] Gain 1 point of attack every time it takes damage\n";
            break;
            case EAbilities.GiveAttackRandomAlly:
                lResult += "[R Ally Atk " + aAbility.sAbilityLevel.ToString()
                           + "] Random ally gain permanent attack increase " + aAbility.sAbilityLevel.ToString() + "\n";
            break;
            case EAbilities.Aim:
                lResult += "[Aim " + aAbility.sAbilityLevel.ToString()
                           + "] deals " + aAbility.sAbilityLevel.ToString() + " damage to most damaged opponent enemy\n";
            break;
            case EAbilities.Thorns:
                lResult += "[Thorns " + aAbility.sAbilityLevel.ToString()
                           + "] deals " + aAbility.sAbilityLevel.ToString() + " to any attacking enemy\n";
            break;
            case EAbilities.Haste:
                lResult += "[Haste] This card attacks at the same turn it enters play\n";
            break;
        }
        return lResult;
    }
}
