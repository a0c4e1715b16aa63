/// <summary>
/// Declares the shared enumerations for abilities, cards, filters, board zones, game states,
/// animations, boosters, leagues, rewards and quests, plus a struct pairing a quest objective with
/// a level. Each enum uses default numbering from zero in declaration order. Inserting or
/// reordering members therefore changes the integer value of every member after it, which matters
/// wherever these values are cast to or from int or stored. Several enums end with a None member
/// placed after all real values.
/// </summary>
public enum EAbilities
{
    Regenerate,
    Anticipate,
    Haste,
    Resurrect,
    Thorns,
    Protect,

    DoDamageRandomEnemy,
    DoDamageRandomAlly,
    DoDamageRandomCharacter,

    DoHealRandomEnemy,
    DoHealRandomAlly,
    DoHealRandomCharacter,

    CreateCreature,
    CreateToken,
    DrawCards,

    RemoveThisCardAfterUse,

    CardsFromDiscardToHand,
    CardsFromDiscardToDeck,

    SpellsFromDiscardToHand,
    SpellsFromDiscardToDeck,

    CreaturesFromDiscardToHand,
    CreaturesFromDiscardToDeck,

    MagicProtect,
    AllProtect,

    StunFrontEnemy,
    StunAllEnemies,
    Stunned,

    PoisonFrontEnemy,
    PoisonAllEnemies,
    Poisoned,

    DamageAllEnemies,
    DamageAllAllies,

    HealAllEnemies,
    HealAllAllies,

    Aim,

    GiveAttackAllies,
    GiveHealthAllies,

    GiveAttackEnemies,
    GiveHealthEnemies,

    GiveStaticAttackAllies,
    GiveStaticAttackBrownAllies,
    GiveStaticHealthAllies,

    GiveStaticAttackEnemies,
    GiveStaticHealthEnemies,

    GiveAttackWhenTakesDamage,
    GiveAttackRandomAlly,
    /// <summary>
    /// None is declared last, so its underlying value equals the number of abilities above it, here
    /// 46.
    /// </summary>
    None
}

public enum EWhenAbilitiesGetFired
{
    NormalTiming,
    CreatureEnterGame,
    CreatureLeaveGame
}

public enum ECardType
{
    Creature,
    Spell,
    Token,
    Captain
}

/// <summary>
/// Rarities run from Basic at 0 to Legendary at 6 in declaration order.
/// </summary>
public enum ECardRarity
{
    Basic,
    Common,
    Uncommon,
    Rare,
    Epic,
    Artifact,
    Legendary
}

public enum ECardFaction
{
    Alenia,
    Mirya,
    Kaar
}

public enum EFilterType
{
    ColorGreen,
    ColorBrown,
    ColorRed,

    /// <summary>
    /// Cost filters follow the three colour filters, so CostZero through CostSix have underlying
    /// values 3 through 9, not 0 through 6.
    /// </summary>
    CostZero,
    CostOne,
    CostTwo,
    CostThree,
    CostFour,
    CostFive,
    CostSix,

    None
}

public enum EBoardZone
{
    Battleground,
    Deck,
    Hand,
    Discard
}

public enum EDamageType
{
    Combat,
    SpellEffect,
    CreatureEffect,
    CaptainEffect
}

/// <summary>
/// None comes after the eleven real states, so it has value 11.
/// </summary>
public enum EGameState
{
    Login,
    Lobby,
    Battlegrounds,
    Combat,
    BuildingDeck,
    Shop,
    Fading,
    Campaign,
    OpeningBoosters,
    DeckChoosing,
    BattlegroundMenu,

    None
}

public enum ESelectorPossibilities
{
    Auctioning,
    SellingCards,
    ConstructingDeck,

	None
}

public enum ECaptain
{
    Injros,
    Nuala,
    Vesth,
    Tyedan,
    Torgund,
    Dagaar,

    None
}

public enum ESong
{
    Ambiental,
    Combat
}

public enum EAnimationType
{
    Attack,
    DrawCard,
    PlayACard,
    PlayCreature,
    PlaySpell,
    RemoveFromHand,
    RemoveFromBattleground,
    Discard,
    ReduceCost,
    DestroyCreature,
    SetCaptain,
    TakeDamage,
    HealDamage,
    GiveDamage,
    DoAbility,
    UpdateStats,
    Win,
    Lost,
    DrawBattle,

    DamageAllEnemies,

    PauseFromTutorial,

    Arrow,
    Stun,
    Poison,
    Protect,
    Resurrect,
    Aim,
    GiveAttackAllies,
    GiveAttackRandomAlly,

    Regenerate,
    Berserk,

    DamageEnemy,
    ReduceAtkEnemy,
    GiveHealthAlly,
    MoveCamera

}

public enum EBoosterType
{
    BoosterNovice,
    BoosterAlenia,
    BoosterMirya,
    BoosterKaar,
    BoosterExpert,
    BoosterAdvanced
}

/// <summary>
/// Member order differs from EBoosterType: value 1 is boostersAdvanced here but BoosterAlenia
/// there, so casting an integer value from one enum to the other gives a different booster.
/// </summary>
public enum EBoostersServer
{
    boostersNovice,
    boostersAdvanced,
    boostersExpert,
    boostersAlenia,
    boostersMirya,
    boostersKaar
}

public enum EBuyType
{
    GoldenChest,
    SilverChest,
    BronzeChest,
    OakChest,
    LittleIronChest
}

public enum ELeagues
{
    Bronze,
    Silver,
    Gold,
    Diamond,
    Master,
    GrandMaster
}


public enum EQuestObjective { DefeatEnemy, Survive, LimitedTurnsToWin, MakeHimLoseDeckWithoutKill, BringEnemyToLifePoint }
/// <summary>
/// Pairs a quest objective with a level.
/// </summary>
public struct EQuestType
{
    public EQuestObjective sQuestObjective;
    public int sQuestLevel;
}

public enum EQuestCaptain  {WolfLeader, WaspQueen, MiryaCaptain, MiryaGeneral, MantisMatriarch, Injros, EnragedVelGuardian, AleniaDragon, GateGuardian, Teiah, MiryaSoldier, Bandit, BanditCaptain, BanditGuard, Ambusher, AleniaDruid, Dagaar, BanditFighter, BanditKnightGuard, Cultist, CultistGuard, Augustus, Miner, MechanicalRat, DwarvenDummy, Golem, Torgund, Nuala, BanditThief, BanditBerserker, Loddek}

/// <summary>
/// Booster rewards sit at values 2 to 6 and 8, in an order unlike EBoosterType, so casting between
/// the two enums does not keep the booster kind.
/// </summary>
public enum ERewardType { Gold, Essence, BoosterNovice, BoosterExpert, BoosterAlenia, BoosterMirya, BoosterKaar, Card, BoosterAdvanced, Experience, None}


public enum EasingType { Step, Linear, Sine, Quadratic, Cubic, Quartic, Quintic }
