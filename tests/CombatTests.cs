using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The combat rules, through C_CombatModule's own entry points: each test writes the few cards it
/// needs, plays a whole match from two deck strings and a random string, and reads the result and
/// the animation queue the match leaves (no animator here, so nothing consumes it). Player 1 is
/// the hero side (sHero true); unless said otherwise captains are 8 and 9 with 20 life.
/// </summary>
public class CombatTests
{
    static readonly string sCaptains = Card(8, "Captain", 0, 0, 20) + Card(9, "Captain", 0, 0, 20);

    /// <summary>One card element, named type + id; each ability is "Effect level" or "Effect level Timing".</summary>
    static string Card(int aId, string aType, int aCost, int aDamage, int aLife, params string[] aAbilities)
    {
        string lAbilities = string.Empty;
        foreach (string lAbility in aAbilities)
        {
            string[] lParts = lAbility.Split(' ');
            lAbilities += "<xAbility><xEffect>" + lParts[0] + "</xEffect><xLevel>" + lParts[1] + "</xLevel>"
                + (lParts.Length > 2 ? "<xTiming>" + lParts[2] + "</xTiming>" : string.Empty) + "</xAbility>";
        }
        return "<Card><xName>" + aType + aId + "</xName><xID>" + aId + "</xID><xType>" + aType + "</xType><xCost>" + aCost
            + "</xCost><xDamage>" + aDamage + "</xDamage><xLife>" + aLife + "</xLife><xFaction>Kaar</xFaction>"
            + "<xRarity>Common</xRarity><xFoil>false</xFoil><Abilities>" + lAbilities + "</Abilities></Card>";
    }

    /// <summary>Writes Cards.xml, Tokens.xml and Captains.xml into aFolder (a new temp folder when null).</summary>
    static string WriteData(string aCards, string aTokens, string aCaptains, string aFolder = null)
    {
        string lFolder = (aFolder ?? Path.Combine(Path.GetTempPath(), "combat-" + Path.GetRandomFileName())) + "/";
        Directory.CreateDirectory(lFolder);
        File.WriteAllText(lFolder + "Cards.xml", "<Cards>" + aCards + "</Cards>");
        File.WriteAllText(lFolder + "Tokens.xml", "<Tokens>" + aTokens + "</Tokens>");
        File.WriteAllText(lFolder + "Captains.xml", "<Captains>" + (aCaptains ?? sCaptains) + "</Captains>");
        return lFolder;
    }

    static C_CardsInformation Load(string aCards, string aTokens = "", string aCaptains = null)
    {
        C_CardsInformation lInformation = new GameObject("Cards").AddComponent<C_CardsInformation>();
        lInformation.Initialize(WriteData(aCards, aTokens, aCaptains));
        return lInformation;
    }

    /// <summary>A client module as the scene holds it (its object and name labels), without an animator.</summary>
    static C_CombatModule Module(C_CardsInformation aInformation)
    {
        C_CombatModule lModule = new GameObject("Combat").AddComponent<C_CombatModule>();
        lModule.mPlayerName = new GameObject("PlayerName").AddComponent<tk2dTextMesh>();
        lModule.mOpponentName = new GameObject("OpponentName").AddComponent<tk2dTextMesh>();
        lModule.InitializeModule(new C_Database(), aInformation, null);
        return lModule;
    }

    static C_CombatModule Module(string aCards, string aTokens = "", string aCaptains = null)
    {
        return Module(Load(aCards, aTokens, aCaptains));
    }

    static int Play(C_CombatModule aModule, string aDeck1, string aDeck2, string aRandom, bool aImPlayer1 = true)
    {
        return aModule.DoCombatClient(aDeck1, aDeck2, aRandom, aImPlayer1, "P1", "P2");
    }

    static List<SAnimationStruct> Queue(object aModule)
    {
        return (List<SAnimationStruct>)typeof(C_CombatModule).GetField("mAnimationStructList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aModule);
    }

    /// <summary>The queued entries of one type, for one card id (any card when 0).</summary>
    static List<SAnimationStruct> Of(C_CombatModule aModule, EAnimationType aType, int aCardId = 0)
    {
        return Queue(aModule).FindAll(s => s.sAnimationType == aType && (aCardId == 0 || s.sCard.GetCardId() == aCardId));
    }

    /// <summary>The turn number (from the last Arrow before it) of each entry of one type and card.</summary>
    static List<int> Turns(C_CombatModule aModule, EAnimationType aType, int aCardId)
    {
        List<int> lTurns = new List<int>();
        int lTurn = 0;
        foreach (SAnimationStruct s in Queue(aModule))
        {
            lTurn = s.sAnimationType == EAnimationType.Arrow ? s.sPositionToAffect : lTurn;
            if (s.sAnimationType == aType && s.sCard.GetCardId() == aCardId)
            {
                lTurns.Add(lTurn);
            }
        }
        return lTurns;
    }

    static string Describe(SAnimationStruct s)
    {
        return s.sAnimationType + " " + s.sHero + " " + s.sPositionToAffect + " " + s.sCard.GetCardId() + " " + s.sPower;
    }

    // ---- Formats ----

    [Fact]
    public void DeckStringGivesTheCaptainThenTheCardsInDrawOrder()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Spell", 9, 0, 0) + Card(2, "Spell", 9, 0, 0) + Card(3, "Spell", 9, 0, 0));
        Play(lModule, "8*1*2*3*", "9*3*", "0-");
        List<SAnimationStruct> lCaptains = Of(lModule, EAnimationType.SetCaptain);
        Assert.Equal(new[] { 8, 9 }, lCaptains.ConvertAll(s => s.sCard.GetCardId()));
        Assert.Equal(new[] { true, false }, lCaptains.ConvertAll(s => s.sHero));
        Assert.Equal(new[] { 1, 2, 3 }, Of(lModule, EAnimationType.DrawCard).FindAll(s => s.sHero).ConvertAll(s => s.sCard.GetCardId()));
    }

    [Fact]
    public void RandomStringGivesOneNumberPerDrawFromTheFrontReducedIntoRange()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Spell", 9, 0, 0));
        // Nothing in this match draws after who starts, so the rest of the string is left over.
        Play(lModule, "8*1*", "9*1*", "4-7-12-");
        Assert.Equal(-1, lModule.GetRandomInt(0));
        Assert.Equal(2, lModule.GetRandomInt(5));
        Assert.Equal(0, lModule.PopNumberFromRandomContainer(3));
        Assert.Equal(-1, lModule.GetRandomInt(2));
    }

    // ---- Turns ----

    [Fact]
    public void AnEvenFirstNumberLetsPlayer1StartAnOddOnePlayer2MirroredOnPlayer2sClient()
    {
        Engine.Reset();
        C_CardsInformation lInformation = Load(Card(1, "Spell", 9, 0, 0));
        foreach (var (lRandom, lImPlayer1, lHeroStarts) in new[] { ("0-", true, true), ("1-", true, false), ("0-", false, false) })
        {
            C_CombatModule lModule = Module(lInformation);
            Play(lModule, "8*1*1*1*", "9*1*1*1*", lRandom, lImPlayer1);
            List<SAnimationStruct> lQueue = Queue(lModule);
            List<SAnimationStruct> lDeal = lQueue.GetRange(0, lQueue.FindIndex(s => s.sAnimationType == EAnimationType.Arrow) + 1);
            Assert.Equal(lHeroStarts, lDeal[lDeal.Count - 1].sHero);
            // The side that starts is dealt one card, the other two.
            Assert.Equal(lHeroStarts ? 1 : 2, lDeal.FindAll(s => s.sAnimationType == EAnimationType.DrawCard && s.sHero).Count);
            Assert.Equal(3, lDeal.FindAll(s => s.sAnimationType == EAnimationType.DrawCard).Count);
        }
    }

    [Fact]
    public void CostsCountDownOnTheOwnersTurnsAndCardsArePlayedAtZero()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 3, 1, 1) + Card(2, "Spell", 2, 0, 0));
        // Card 1 is dealt before turn 1, card 2 drawn on turn 1: both reach 0 on player 1's third turn.
        Play(lModule, "8*1*2*", "9*", "0-");
        Assert.Equal(new[] { 1, 3, 5 }, Turns(lModule, EAnimationType.ReduceCost, 1));
        Assert.Equal(new[] { 3, 5 }, Turns(lModule, EAnimationType.ReduceCost, 2));
        Assert.Equal(new[] { 5 }, Turns(lModule, EAnimationType.PlayCreature, 1));
        Assert.Equal(new[] { 5 }, Turns(lModule, EAnimationType.PlaySpell, 2));
        Assert.Equal(new[] { 5 }, Turns(lModule, EAnimationType.Discard, 2));
        // A creature attacks from the turn after it was played.
        Assert.Equal(7, Turns(lModule, EAnimationType.Attack, 1)[0]);
    }

    [Fact]
    public void NobodyDyingIsADrawAfterTurn49()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Spell", 1, 0, 0));
        Assert.Equal(2, Play(lModule, "8*1*", "9*1*", "0-"));
        Assert.Equal(49, Of(lModule, EAnimationType.Arrow).Count);
        Assert.Single(Of(lModule, EAnimationType.DrawBattle));
        Assert.Empty(Of(lModule, EAnimationType.Win));
        Assert.Empty(Of(lModule, EAnimationType.Lost));
    }

    // ---- Combat ----

    [Fact]
    public void CreaturesHitTheFacingSlotOrElseTheCaptainAndTheResultNamesTheLoser()
    {
        Engine.Reset();
        C_CardsInformation lInformation = Load(Card(1, "Creature", 1, 3, 9) + Card(2, "Creature", 1, 1, 4));
        C_CombatModule lModule = Module(lInformation);
        // Player 1's first card 1 faces card 2 (slot 0), its second faces nobody (slot 1).
        Assert.Equal(1, Play(lModule, "8*1*1*", "9*2*", "0-"));
        Assert.Contains(Of(lModule, EAnimationType.TakeDamage, 2), s => !s.sHero && s.sPositionToAffect == 0 && s.sPower == 3);
        Assert.Contains(Of(lModule, EAnimationType.TakeDamage, 1), s => s.sHero && s.sPositionToAffect == 0 && s.sPower == 1);
        Assert.Contains(Of(lModule, EAnimationType.TakeDamage, 9), s => !s.sHero && s.sPower == -3);
        Assert.Single(Of(lModule, EAnimationType.RemoveFromBattleground, 2));
        Assert.Single(Of(lModule, EAnimationType.Win));

        // The same match with the sides swapped: player 1 loses.
        C_CombatModule lSwapped = Module(lInformation);
        Assert.Equal(0, Play(lSwapped, "8*2*", "9*1*1*", "1-"));
        Assert.Single(Of(lSwapped, EAnimationType.Lost));
    }

    [Fact]
    public void ProtectLowersCombatDamageAndMagicProtectSpellDamage()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 3, 9) + Card(2, "Spell", 2, 0, 0, "DamageAllEnemies 3")
            + Card(3, "Creature", 1, 0, 30, "Protect 2", "MagicProtect 1"));
        // Turn 3: card 1 attacks card 3; turn 5: the spell (3) hits it, then card 1 again.
        Play(lModule, "8*1*2*", "9*3*", "0-");
        Assert.Equal(new[] { 1, 2, 1 }, Of(lModule, EAnimationType.TakeDamage, 3).GetRange(0, 3).ConvertAll(s => s.sPower));
        Assert.Equal(new[] { 3, 5, 5 }, Turns(lModule, EAnimationType.Protect, 3).GetRange(0, 3));
    }

    [Fact]
    public void ThornsHurtTheAttackerShownOnTheAttackersSide()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 1, 9) + Card(2, "Creature", 1, 0, 30, "Thorns 2"), "",
            Card(8, "Captain", 0, 0, 20) + Card(9, "Captain", 0, 0, 20, "Thorns 1"));
        // Player 1's first card 1 attacks card 2 (Thorns 2) from slot 0, its second the captain (Thorns 1) from slot 1.
        Play(lModule, "8*1*1*", "9*2*", "0-");
        List<SAnimationStruct> lHurt = Of(lModule, EAnimationType.TakeDamage, 1);
        Assert.Contains(lHurt, s => s.sPositionToAffect == 0 && s.sPower == 2);
        Assert.Contains(lHurt, s => s.sPositionToAffect == 1 && s.sPower == 1);
        Assert.All(lHurt, s => Assert.True(s.sHero));
    }

    [Fact]
    public void BerserkGainsAttackEachTimeItIsHurt()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 1, 20) + Card(2, "Creature", 1, 1, 20, "GiveAttackWhenTakesDamage 2"));
        // Turn 3: card 1 hits card 2 for 1; turn 4: card 2 hits back with 1 + 2.
        Play(lModule, "8*1*", "9*2*", "0-");
        Assert.Equal(3, Turns(lModule, EAnimationType.Berserk, 2)[0]);
        Assert.Equal(3, Of(lModule, EAnimationType.TakeDamage, 1)[0].sPower);
    }

    [Fact]
    public void ResurrectBringsADeadCreatureBackWithOneLifeOnACoinOfOne()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 3, 9) + Card(2, "Creature", 1, 0, 2, "Resurrect 2"));
        // Player 1 starts; its creature kills card 2 on turns 3 and 5: the first coin is 1, the second 0.
        Assert.Equal(1, Play(lModule, "8*1*", "9*2*", "0-1-0-"));
        Assert.Equal(new[] { 3 }, Turns(lModule, EAnimationType.Resurrect, 2));
        Assert.Equal(new[] { 3, 5 }, Turns(lModule, EAnimationType.TakeDamage, 2));
        Assert.Equal(new[] { 5 }, Turns(lModule, EAnimationType.RemoveFromBattleground, 2));
        // It rises on its own (player 2's) side and shows its 1 life.
        Assert.False(Assert.Single(Of(lModule, EAnimationType.Resurrect, 2)).sHero);
        Assert.Contains(Of(lModule, EAnimationType.UpdateStats, 2), s => !s.sHero && s.sCard.GetCurrentLife() == 1);
    }

    [Fact]
    public void StunFromACoinOfZeroCostsTheTargetItsNextAttack()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 2, 20, "StunFrontEnemy 1") + Card(2, "Creature", 1, 1, 20));
        // Coins: turn 3 stuns card 2, turn 5 does not; the string then runs out (-1, no stun).
        Play(lModule, "8*1*", "9*2*", "0-0-1-");
        Assert.Equal(new[] { 3 }, Turns(lModule, EAnimationType.Stun, 2));
        Assert.Equal(6, Turns(lModule, EAnimationType.Attack, 2)[0]);
    }

    [Fact]
    public void PoisonHurtsOnePerOwnTurnUntilTheCreatureDies()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 0, 20, "PoisonFrontEnemy 1") + Card(2, "Creature", 1, 0, 3, "Protect 5"));
        Play(lModule, "8*1*", "9*2*", "0-");
        Assert.Equal(new[] { 3 }, Turns(lModule, EAnimationType.Poison, 2));
        Assert.Equal(new[] { 4, 6, 8 }, Turns(lModule, EAnimationType.TakeDamage, 2).FindAll(t => t % 2 == 0));
        Assert.Equal(new[] { 8 }, Turns(lModule, EAnimationType.RemoveFromBattleground, 2));
    }

    // ---- Random targets ----

    [Fact]
    public void RandomEnemyCountsEnemyCreaturesThenTheCaptain()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 0, 9) + Card(2, "Spell", 1, 0, 0, "DoDamageRandomEnemy 2", "DoDamageRandomEnemy 3"));
        // Player 2 starts and plays card 1; player 1's spell then has targets [enemy 1, enemy captain].
        Play(lModule, "8*2*", "9*1*", "1-0-1-");
        Assert.Contains(Of(lModule, EAnimationType.TakeDamage, 1), s => !s.sHero && s.sPositionToAffect == 0 && s.sPower == 2);
        Assert.Contains(Of(lModule, EAnimationType.TakeDamage, 9), s => !s.sHero && s.sPower == -3);
    }

    [Fact]
    public void RandomCharacterCountsOwnCreaturesOwnCaptainEnemyCreaturesThenEnemyCaptain()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Creature", 1, 0, 9) + Card(2, "Spell", 1, 0, 0, "DoDamageRandomCharacter 2", "DoHealRandomCharacter 1"));
        // Player 2 starts and plays card 1; player 1's spell then has targets [own captain, enemy 1, enemy captain].
        Play(lModule, "8*2*", "9*1*", "1-1-0-");
        SAnimationStruct lHit = Assert.Single(Of(lModule, EAnimationType.TakeDamage, 1).FindAll(s => s.sPower == 2));
        Assert.False(lHit.sHero);
        Assert.Equal(0, lHit.sPositionToAffect);
        SAnimationStruct lHeal = Assert.Single(Of(lModule, EAnimationType.HealDamage));
        Assert.Equal(8, lHeal.sCard.GetCardId());
        Assert.True(lHeal.sHero);
    }

    // ---- Summons ----

    [Fact]
    public void SummonsEnterTheBoardAndAreShown()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Spell", 1, 0, 0, "CreateCreature 3", "CreateToken 4") + Card(3, "Creature", 5, 2, 2),
            Card(4, "Token", 0, 1, 1));
        Play(lModule, "8*1*", "9*", "0-");
        SAnimationStruct lCreature = Assert.Single(Of(lModule, EAnimationType.PlayCreature, 3));
        Assert.Equal(0, lCreature.sPositionToAffect);
        Assert.True(lCreature.sHero);
        SAnimationStruct lToken = Assert.Single(Of(lModule, EAnimationType.PlayCreature, 4));
        Assert.Equal(1, lToken.sPositionToAffect);
        Assert.Equal(ECardType.Token, lToken.sCard.GetCardType());
        // Both attack from the next turn on.
        Assert.Equal(3, Turns(lModule, EAnimationType.Attack, 3)[0]);
        Assert.Equal(3, Turns(lModule, EAnimationType.Attack, 4)[0]);

        // A summon's enter-game abilities act from its own slot: this token poisons the creature facing it.
        C_CombatModule lFacing = Module(Card(1, "Spell", 1, 0, 0, "CreateToken 4") + Card(2, "Creature", 1, 0, 9),
            Card(4, "Token", 0, 1, 1, "PoisonFrontEnemy 1 CreatureEnterGame"));
        Play(lFacing, "8*1*", "9*2*", "1-");
        Assert.Equal(0, Assert.Single(Of(lFacing, EAnimationType.Poison, 2)).sPositionToAffect);
    }

    [Fact]
    public void ADyingTokenGoesToTheDiscardAsItselfOnEitherSide()
    {
        Engine.Reset();
        C_CombatModule lModule = Module(Card(1, "Spell", 1, 0, 0, "CreateToken 5", "DamageAllAllies 1") + Card(2, "Spell", 1, 0, 0, "CreateToken 5")
            + Card(3, "Spell", 1, 0, 0, "DamageAllEnemies 1") + Card(5, "Creature", 9, 9, 9), Card(5, "Token", 0, 0, 1));
        // Turn 1: player 1's token dies on its own turn; turn 2: player 2 makes one; turn 3: player 1 kills it.
        Play(lModule, "8*1*3*", "9*2*", "0-");
        List<SAnimationStruct> lDiscarded = Of(lModule, EAnimationType.Discard, 5);
        Assert.Equal(new[] { true, false }, lDiscarded.ConvertAll(s => s.sHero));
        Assert.All(lDiscarded, s => Assert.Equal("Token5", s.sCard.GetCardName()));
    }

    // ---- The server's match (J5, L6) ----

    [Fact]
    public void ServerRecordsTheNumbersItDrawsAndTheClientReplaysTheSameMatch()
    {
        Engine.Reset();
        C_CardsInformation lInformation = Load(Card(1, "Creature", 1, 2, 3, "DoDamageRandomEnemy 1") + Card(2, "Creature", 2, 3, 2, "Resurrect 2")
            + Card(3, "Creature", 1, 1, 4, "StunFrontEnemy 2") + Card(4, "Spell", 2, 0, 0, "DoDamageRandomCharacter 3") + Card(5, "Spell", 1, 0, 0, "DrawCards 1"));
        string lDeck1 = "8*1*2*3*4*5*1*2*3*4*5*", lDeck2 = "9*2*1*4*3*5*2*1*4*3*5*";
        C_ServerGameLogic lServer = new C_ServerGameLogic();
        lServer.InitializeServerGameLogic(lInformation, new C_Database());
        string lRandom = lServer.DoCombatServer(lDeck1, lDeck2);
        Assert.Matches(new Regex("^([0-9]+-)+$"), lRandom);

        C_CombatModule lClient = Module(lInformation);
        Play(lClient, lDeck1, lDeck2, lRandom);
        object lServerModule = typeof(C_ServerGameLogic).GetField("mCombatModule", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lServer);
        Assert.Equal(Queue(lServerModule).ConvertAll(Describe), Queue(lClient).ConvertAll(Describe));
        // Every recorded number was drawn on the client too.
        Assert.Equal(-1, lClient.GetRandomInt(2));
    }

    // ---- Playback (S5) ----

    [Fact]
    public void PausingOnACaptainShowsThatCaptainAndItsAbilities()
    {
        Engine.Reset();
        // The scene's screens show captains 1-6; card 4 shares the opponent captain's id, so a
        // card-table lookup would show the wrong card.
        string lCaptains = string.Empty;
        for (int i = 1; i <= 6; i++)
        {
            lCaptains += Card(i, "Captain", 0, 0, 20, i == 4 ? "Thorns 1" : "Haste 1");
        }
        string lAssets = Path.Combine(Path.GetTempPath(), "combat-" + Path.GetRandomFileName()), lOldAssets = Application.dataPath;
        WriteData(Card(1, "Creature", 1, 1, 1) + Card(4, "Creature", 1, 1, 1, "Haste 1"), "", lCaptains, lAssets + "/Resources");
        Application.dataPath = lAssets;
        try
        {
            GameObject lRoot = null;
            Engine.LoadScene(() => lRoot = MainScene.Build());
            Engine.Run(0.2f);
            lRoot.GetComponent<C_MainGameController>().DoCombat("2*1*", "4*1*", "0-", true, "P1", "P2");
            Engine.Run(0.5f);
            C_GameAnimator lAnimator = (C_GameAnimator)Object.FindObjectsOfTypeAll(typeof(C_GameAnimator))[0];
            Assert.Equal(4, lAnimator.mCaptainCardVillain.GetCardId());

            lAnimator.mCaptainCardVillain.GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Captain4", lAnimator.mPausedCard.mCardName.text);
            Assert.Equal("[Thorns 1] deals 1 to any attacking enemy\n", lAnimator.mPausedAbilities.text);
            Assert.True(lAnimator.mPausedCard.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }
        finally
        {
            Application.dataPath = lOldAssets;
        }
    }
}
