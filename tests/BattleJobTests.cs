/*
 * Each test builds a Host, logs in through the login screen and drives the game with text
 * commands, gathering what each command prints; asserts then search that text for its "text",
 * "button" and "sprite" lines. xUnit runs the constructor before every test, so each one starts
 * from a freshly reset backend and a PlayerPrefs path that does not exist yet. Battle and
 * WinBattle expect a battle already on screen or being started, and return only once the Lobby
 * button shows again. Profile and Field read the stored profile through GamedoniaUsers.GetMe,
 * which relies on one host wait for its answer to arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gamedonia;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle jobs (G20-G25) through the host, as a player types them: the campaign, the PvP
/// menu, ladder deck and battle, the battle on screen, the tutorial. Battles are sped up to 8x
/// with TurnArrow and waited out in steps of game time; asserts read the screen, the backend's
/// stored profile (GetMe, as the game reads it) and the engine's logged errors.
/// </summary>
public class BattleJobTests
{
    /// <summary>
    /// The screen line that shows the Lobby is up; Battle stops waiting as soon as it appears, and
    /// several tests use it to check they are back.
    /// </summary>
    const string cLobby = "button GoCampaignFromLobby";
    /// <summary>
    /// Captain 3 first, then two copies each of cards 6 to 10, every id followed by a star: ten
    /// cards in all.
    /// </summary>
    const string cNewbieDeck = "3*6*6*7*7*8*8*9*9*10*10*";

    public BattleJobTests()
    {
        // The same reset before every test, so the seeded users and their stored profiles are as
        // new each time.
        GamedoniaBackend.Reset(2);
        Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "battles-" + Path.GetRandomFileName());
    }

    /// <summary>
    /// Keeps every command's output, not just the last, so a caller can find a screen that has
    /// since gone; unlike DeckShopTests.Run it does not check for "error:".
    /// </summary>
    static string Run(Host aHost, params string[] aCommands)
    {
        string lOut = string.Empty;
        foreach (string lCommand in aCommands)
        {
            lOut += aHost.Execute(lCommand);
        }
        return lOut;
    }

    static Host Login(string aEmail, string aPassword)
    {
        Host lHost = new Host("game");
        // The two-second wait gives the login call time to answer and the Lobby time to load
        // before the caller goes on.
        Run(lHost, "type EmailInput " + aEmail, "type PasswordInput " + aPassword, "click LoginButton", "wait 2");
        return lHost;
    }

    /// <summary>Newbie logged in, the tutorial ended early with Escape and both popups closed.</summary>
    static Host NewbieWithoutTutorial()
    {
        Host lHost = Login("newbie@example.com", "secret2");
        Run(lHost, "key Escape", "click PopupRewardsQuest/OkButtonPopup", "click PopupLoginEveryday/OkButtonPopup");
        return lHost;
    }

    /// <summary>Speeds the battle on screen up to 8x and waits it out (at most 300 s of game
    /// time) until the Lobby is back; returns every screen seen on the way.</summary>
    static string Battle(Host aHost)
    {
        // From the 2x the battle starts at, one click gives 4x and a second gives 8x, where
        // timeScale is 1 (see BattlePlayback).
        string lSeen = Run(aHost, "click TurnArrow", "click TurnArrow");
        // At most 150 rounds of "wait 2", that is 300 s; each round adds the screen to lSeen, so
        // the end announce sprite, shown before the Lobby returns, is still in the text.
        for (int i = 0; i < 150 && !lSeen.Contains(cLobby); i++)
        {
            lSeen += Run(aHost, "wait 2", "screen");
        }
        // Fails the test when the battle has not ended within those 300 s.
        Assert.Contains(cLobby, lSeen);
        return lSeen;
    }

    /// <summary>Starts a battle with aStart and plays it out, again (on the backend's next random
    /// string) after a defeat, as a player would; fails unless one is won within aTries.</summary>
    static string WinBattle(Host aHost, int aTries, params string[] aStart)
    {
        // Each try runs aStart again from the Lobby, which Battle has just returned to; a defeat
        // or draw only costs a try.
        for (int i = 0; i < aTries; i++)
        {
            Run(aHost, aStart);
            string lSeen = Battle(aHost);
            if (lSeen.Contains("sprite Announce [Victory]"))
            {
                return lSeen;
            }
        }
        // Throwing an XunitException fails the test with this message, as an Assert would.
        throw new Xunit.Sdk.XunitException("no battle won in " + aTries + " tries");
    }

    /// <summary>
    /// Lobby, campaign, Alenia, start the quest, then pick the first deck and confirm; the last
    /// wait leaves the battle loading.
    /// </summary>
    static readonly string[] sAleniaQuest = { "click GoCampaignFromLobby", "wait 1", "click GoAlenia", "wait 1", "click StartQuest", "wait 1",
        "click DeckMiniature1", "click OkButtonDeckChoosing", "wait 1" };
    /// <summary>
    /// Lobby, battlegrounds, PlayAGame: the ladder deck stored for the player is used.
    /// </summary>
    static readonly string[] sPvp = { "click GoBattlegroundsFromLobby", "wait 1", "click PlayAGame", "wait 1" };

    /// <summary>The logged-in user's profile as the backend stores it.</summary>
    static Dictionary<string, object> Profile(Host aHost)
    {
        GDUserProfile lMe = null;
        // The callback only sets lMe; if it has not run by the end of the wait below, lMe stays
        // null and reading its profile throws.
        GamedoniaUsers.GetMe((aSuccess, aProfile) => lMe = aProfile);
        // A short host wait, during which the backend's answer is expected to be delivered.
        aHost.Execute("wait 0.1");
        return lMe.profile;
    }

    static string Field(Host aHost, string aKey)
    {
        // ToString makes every value comparable as text: a bool gives "True", a number "5200"; a
        // key the profile lacks throws.
        return Profile(aHost)[aKey].ToString();
    }

    [Fact]
    public void Campaign_AnOverviewThenAWonQuestGivesItsRewardsAndShowsTheNextQuest()
    {
        Host lHost = Login("player@example.com", "secret1");
        // "wait 1" after each screen change gives the next screen time to load before the next
        // click or the final "screen".
        string lOverview = Run(lHost, "click GoCampaignFromLobby", "wait 1", "click GoAlenia", "wait 1", "screen");
        foreach (string lLine in new[] { "text TitleQuest: The Wolf Pack", "text QuestProgression: 1/10", "text EnergyCost: 3",
            "text QuestRewardTextMesh1: 200 Gold", "text QuestRewardTextMesh3: 1 Card PoisonMind", "sprite SplitCaptain1 [InjrosFace]", "button StartQuest" })
        {
            Assert.Contains(lLine, lOverview);
        }
        string lCancelled = Run(lHost, "click CancelQuest", "screen");
        Assert.DoesNotContain("TitleQuest", lCancelled);
        Assert.Contains("button GoKaar", lCancelled);
        Assert.Contains(cLobby, Run(lHost, "click GoBack", "wait 1", "screen"));
        // A failed campaign battle call warns and leaves the deck choice open.
        Run(lHost, "click GoCampaignFromLobby", "wait 1", "click GoAlenia", "wait 1", "click StartQuest", "wait 1", "click DeckMiniature1");
        // Calls the controller's answer handler with failure, as a backend call that went wrong
        // would, since these backend calls do not fail here.
        DeckShopTests.Find<C_DeckChoosingController>().OnCampaignBattleResponse(false, null);
        Assert.Contains("text Warnings: Unexpected Error", lHost.Execute("screen"));
        Assert.Contains(cLobby, Run(lHost, "click BackButton", "wait 1", "click GoBack", "wait 1", "screen"));
        // Up to three quest battles; on a defeat the quest is started again from the Lobby.
        string lSeen = WinBattle(lHost, 3, sAleniaQuest);
        Assert.Contains("text OpponentName: WolfLeader", lSeen);

        string lLobby = lHost.Execute("screen");
        Assert.Contains("text WindowText: Quest Completed!", lLobby);
        // The seeded 5000 gold plus the quest's 200 Gold reward makes 5200.
        Assert.Contains("text GoldsQuantity: 5200", lLobby);
        Assert.Contains("text RewardTextMesh1: 200 Gold", lLobby);
        Assert.Contains("text RewardTextMesh3: 1 Card PoisonMind", lLobby);
        Dictionary<string, object> lProfile = Profile(lHost);
        // One quest of Alenia done, so the next overview shows 2/10.
        Assert.Equal("1", lProfile["questProgressionAlenia"].ToString());
        // Poison Mind is the twelfth Alenia card; the seeded 3 copies plus the 1 the quest gives
        // makes 4.
        Assert.Equal("4", lProfile["card12"].ToString());
        Assert.Equal("5200", lProfile["gold"].ToString());

        string lNext = Run(lHost, "click OkButtonPopup", "click GoCampaignFromLobby", "wait 1", "click GoAlenia", "wait 1", "screen");
        Assert.Contains("text TitleQuest: The Wasp Queen", lNext);
        Assert.Contains("text QuestProgression: 2/10", lNext);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PvpMenu_LadderWinsAndTheDailyRewardAfterTheFifthWin()
    {
        Host lHost = Login("player@example.com", "secret1");
        string lMenu = Run(lHost, "click GoBattlegroundsFromLobby", "wait 1", "screen");
        // The two ladder rows in order, each field on its own line, Player's 1200 above Newbie's
        // 1100.
        Assert.Matches(@"PlayerPoints: 1200\ntext PlayerName: Player\ntext PlayerPosition: 1\ntext PlayerLevel: Lvl 3\n"
            + @"text PlayerPoints: 1100\ntext PlayerName: Newbie\ntext PlayerPosition: 2\ntext PlayerLevel: Lvl 1\n", lMenu);
        Assert.Contains("text LeagueMesh: Current league: Grand Master", lMenu);
        Assert.Contains("sprite LeagueMedal [GrandMaster]", lMenu);
        // Four wins today, so the next ladder win reaches 5/5 and the claim button appears.
        Assert.Contains("text TodayVictoriesMesh: 4/5 Wins", lMenu);
        Assert.DoesNotContain("button ClaimRewards", lMenu);

        Run(lHost, "click GoToMainMenu", "wait 1");
        // Up to four ladder battles; only a won one moves the count on.
        WinBattle(lHost, 4, sPvp);
        lMenu = Run(lHost, "click OkButtonPopup", "click GoBattlegroundsFromLobby", "wait 1", "screen");
        Assert.Contains("text TodayVictoriesMesh: 5/5 Wins", lMenu);
        // Read before the claim, so the claim's 300 gold can be checked whatever the battle itself
        // paid.
        int lGold = int.Parse(Field(lHost, "gold"));
        string lClaimed = Run(lHost, "click ClaimRewards", "wait 1", "screen");
        Assert.Contains("text FinishedTodayDaily: Today Pvp Quest Completed!", lClaimed);
        Assert.Contains("text GoldsQuantity: " + (lGold + 300), lClaimed);
        Assert.DoesNotContain("button ClaimRewards", lClaimed);
        Assert.Equal("True", Field(lHost, "todayClaimedReward"));
        // The seeded advanced booster plus the one the daily reward gives.
        Assert.Equal("2", Field(lHost, "boostersAdvanced"));
        Assert.Contains("text WindowText: Today Pvp Quest Completed!", Run(lHost, "click GoToMainMenu", "wait 1", "screen"));

        // Twenty users at 2000 push Player (now 1700) out of the top 20: Master, a third of the way from 1550 to 2000.
        for (int i = 0; i < 20; i++)
        {
            // Made straight through the backend, not the register screen, so twenty higher rated
            // users exist without driving the UI.
            GamedoniaUsers.CreateUser(new GDUser { credentials = { email = "top" + i + "@example.com", password = "p" },
                profile = { { "nickname", "Top" + i }, { "mmr", 2000 } } }, aOk => { });
        }
        C_MainGameController.Instance.SetMMR(1700);
        lMenu = Run(lHost, "click OkButtonPopup", "click GoBattlegroundsFromLobby", "wait 1", "screen");
        Assert.Contains("sprite LeagueMedal [Master]", lMenu);
        // 1700 is 150 past 1550 on the way to 2000, and 150 out of 450 shows as 33%.
        Assert.Contains("text LeaguePercent: 33%", lMenu);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LadderDeck_AfterEscapeEndsTheTutorialThePickedDeckIsStored()
    {
        Host lHost = NewbieWithoutTutorial();
        string lLobby = lHost.Execute("screen");
        Assert.Contains("button GoShopFromLobby", lLobby);
        Assert.DoesNotContain("Welcome, traveller", lLobby);
        Assert.Equal("True", Field(lHost, "hasEndedTutorial"));
        // Empty until a ladder deck is chosen; the choice below stores it.
        Assert.Equal(string.Empty, Field(lHost, "deckUsedInBattlegrounds"));
        Assert.Contains("text DeckName: Deck 1", Run(lHost, "click GoBattlegroundsFromLobby", "wait 1", "click GoToSelectDeck", "wait 1", "screen"));
        string lMenu = Run(lHost, "click DeckMiniature1", "click OkButtonDeckChoosing", "wait 1", "screen");
        Assert.Contains("button PlayAGame", lMenu);
        Assert.Contains("text TodayVictoriesMesh: 0/5 Wins", lMenu);
        // Deck 1 of the seeded newbie, copied whole into the ladder deck field with its position
        // 1.
        Assert.Equal(cNewbieDeck, Field(lHost, "deckUsedInBattlegrounds"));
        Assert.Equal("1", Field(lHost, "deckUsedInBattlegroundsPosition"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Newbie (whose win does not level up, so "Battle won!" is the popup left) against
    /// Player's ladder deck, on the first seed that Newbie wins.</summary>
    [Fact]
    public void PvpBattle_AWinQueuesBattleWonAndCountsTowardsTheDailyQuest()
    {
        // Tries seeds 1 to 10 with a fresh backend and host each time and asserts only on the
        // first seed where Newbie wins; losses go on to the next seed.
        string lFirst = null;
        for (int lSeed = 1; lSeed <= 10 && lFirst == null; lSeed++)
        {
            GamedoniaBackend.Reset(lSeed);
            Host lHost = NewbieWithoutTutorial();
            // The extra "screen" between the start and Battle keeps the opening screen, with the
            // turn counter and opponent name, in lSeen.
            string lSeen = Run(lHost, sPvp) + lHost.Execute("screen") + Battle(lHost);
            if (!lSeen.Contains("sprite Announce [Victory]"))
            {
                continue;
            }
            lFirst = lSeen;
            Assert.Contains("text TurnTextMesh: Turn: ", lSeen);
            Assert.Contains("text OpponentName: Player", lSeen);
            Assert.Contains("text WindowText: Battle won!", lHost.Execute("screen"));
            Assert.Contains("text GoldsQuantity: 650", lHost.Execute("screen"));
            Dictionary<string, object> lProfile = Profile(lHost);
            // Newbie's 1100 rating plus 20 for the win.
            Assert.Equal("1120", lProfile["mmr"].ToString());
            Assert.Equal("1", lProfile["todayWins"].ToString());
            Assert.Equal("110", lProfile["xp"].ToString());
            Assert.Contains("text TodayVictoriesMesh: 1/5 Wins", Run(lHost, "click OkButtonPopup", "click GoBattlegroundsFromLobby", "wait 1", "screen"));
            Assert.Empty(Engine.Errors);
        }
        // Fails when none of the ten seeds gave Newbie a win.
        Assert.NotNull(lFirst);
    }

    [Fact]
    public void BattlePlayback_TurnsSpeedPauseAndTheEnd()
    {
        Host lHost = Login("player@example.com", "secret1");
        string lStart = Run(lHost, sAleniaQuest) + lHost.Execute("screen");
        Assert.Contains("text Health: 20\ntext CardName: Injros", lStart);
        Assert.Contains("text Health: 15\ntext CardName: Wolf Leader", lStart);
        Assert.Contains("text PlayerName: Player", lStart);
        // Each click moves the speed on by one step, 4x, 8x, 1x, then 2x again; timeScale is the
        // speed over 8, so 1x runs game time at 0.125 and 8x at 1.
        foreach (string lSpeed in new[] { "4x", "8x", "1x", "2x" })
        {
            Assert.Contains("text Speed: " + lSpeed, Run(lHost, "click TurnArrow", "screen"));
            Assert.Equal(int.Parse(lSpeed.TrimEnd('x')) / 8f, Time.timeScale);
        }

        string lSeen = string.Empty;
        // Up to 60 s until the player's first field card has a button; only the last screen is
        // kept here.
        for (int i = 0; i < 60 && !lSeen.Contains("button FieldCard0"); i++)
        {
            lSeen = Run(lHost, "wait 1", "screen");
        }
        string lTurn = Regex.Match(lSeen, "Turn: \\d+").Value;
        // Clicking a field card pauses the battle; five seconds later the turn counter must read
        // the same.
        string lPaused = Run(lHost, "click Player/Field/FieldCard0", "wait 5", "screen");
        Assert.Contains("button ReturnToGame", lPaused);
        Assert.Contains("sprite PausedSprite", lPaused);
        // The newline after the number keeps "Turn: 1" from matching "Turn: 12".
        Assert.Contains(lTurn + "\n", lPaused);
        Assert.DoesNotContain("button TurnArrow", lPaused);
        // Escape resumes, and the speed button is back.
        Assert.Contains("button TurnArrow", Run(lHost, "key Escape", "wait 1", "screen"));

        lSeen += Battle(lHost);
        // Distinct turn numbers in the order they were seen; more than three, and ascending, shows
        // the turns ran forward only.
        List<int> lTurns = Regex.Matches(lSeen, @"Turn: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToList();
        Assert.True(lTurns.Count > 3 && lTurns.SequenceEqual(lTurns.OrderBy(t => t)), string.Join(",", lTurns));
        Assert.Contains("text Cost: 0", lSeen);
        // Each match pairs a captain's name with its health, optionally past a NumberOverCard
        // line; the start alone gives two pairs, Injros 20 and Wolf Leader 15, so a third pair
        // means a captain's life changed.
        int lLives = Regex.Matches(lSeen, @"text Health: (-?\d+)\n(?:text NumberOverCard[^\n]*\n)?text CardName: (Injros|Wolf Leader)\n")
            .Select(m => m.Groups[2].Value + m.Groups[1].Value).Distinct().Count();
        Assert.True(lLives > 2, "no captain's life changed");
        Assert.Matches(@"sprite Announce \[(Victory|Defeat|Draw)\]", lSeen);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Five PvP battles left by Escape: the ad shows after the third; then too little energy
    /// for a quest (2 left) and for PvP (0 left).</summary>
    [Fact]
    public void BattleEntryChecks_CaptainEnergyOpponentEscapeAndEveryThirdBattleAnAd()
    {
        Host lHost = Login("player@example.com", "secret1");
        // Deck 1 with Injros is refused for a Mirya quest; the deck choice stays open and no
        // energy is taken.
        string lWrong = Run(lHost, "click GoCampaignFromLobby", "wait 1", "click GoMirya", "wait 1", "click StartQuest", "wait 1",
            "click DeckMiniature1", "click OkButtonDeckChoosing", "wait 1", "screen");
        Assert.Contains("text Warnings: Incorrect Captain", lWrong);
        Assert.Contains("button OkButtonDeckChoosing", lWrong);
        Assert.Equal("10", Field(lHost, "energy"));
        Run(lHost, "click BackButton", "wait 1", "click GoBack", "wait 1");

        // Console output is caught in lLog so the ad lines printed during the battles can be
        // counted; the finally block puts the console back even when an assert fails.
        TextWriter lConsole = Console.Out;
        StringWriter lLog = new StringWriter();
        List<int> lAds = new List<int>();
        Console.SetOut(lLog);
        try
        {
            for (int i = 1; i <= 5; i++)
            {
                // Each PvP battle is left with Escape two seconds in, and its result popup closed.
                string lLeft = Run(lHost, sPvp) + Run(lHost, "wait 2", "key Escape", "screen", "click OkButtonPopup");
                Assert.Contains(cLobby, lLeft);
                // A running total of ad lines printed so far, not the count of this battle alone.
                lAds.Add(Regex.Matches(lLog.ToString(), @"\[Heyzap\] video ad shown").Count);
                // After four PvP battles of 2 energy each, 10 minus 8 leaves 2, short of the
                // quest's cost of 3.
                if (i == 4)
                {
                    Assert.Contains("text Warnings: Not enough energy", Run(lHost, sAleniaQuest) + lHost.Execute("screen"));
                    Run(lHost, "click BackButton", "wait 1", "click GoBack", "wait 1");
                }
            }
        }
        finally
        {
            Console.SetOut(lConsole);
        }
        // One ad, right after the third battle; the totals then stay at 1.
        Assert.Equal(new[] { 0, 0, 1, 1, 1 }, lAds);
        Assert.Contains("text Warnings: Not enough energy", Run(lHost, sPvp) + lHost.Execute("screen"));
        // Five PvP battles at 2 energy each use up all 10.
        Assert.Equal("0", Field(lHost, "energy"));

        lHost = new Host("game");
        // Registers a new user on the register screen, logs in and ends the tutorial with Escape,
        // so PvP is entered with that user's own rating.
        Run(lHost, "click RegisterButton", "type NameInput Fresh", "type EmailInput fresh@example.com", "type PasswordInput pw1234",
            "type RepeatPasswordInput pw1234", "click RegisterButton", "wait 1", "click LoginButton", "wait 2", "key Escape");
        Assert.Contains("text Warnings: Don't have an opponent in your rank", Run(lHost, sPvp) + lHost.Execute("screen"));
        // The refused PvP start takes no energy.
        Assert.Equal("10", Field(lHost, "energy"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Tutorial_RunsStepByStepToItsEndAndSavesTheStarterDeck()
    {
        // Index 0 is empty because steps count from 1; step n runs lActions[n], and steps past the
        // end of the array click the mouse.
        string[] lActions = { "", "mouse", "mouse", "mouse", "click GoCampaignFromLobby", "click GoAlenia", "mouse", "mouse", "click StartQuest",
            "click DeckMiniature1", "mouse", "click OkButtonDeckChoosing" };
        // Maps each xID of the tutorial file to its xBody, the text shown for that step; the lazy
        // group stops at the first closing tag.
        Dictionary<int, string> lSpeech = Regex.Matches(File.ReadAllText(Host.FindAssets() + "/Resources/Tutorial.xml"), @"<xID>(\d+)</xID>\s*<xBody>(.*?)</xBody>")
            .ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value);
        Host lHost = Login("newbie@example.com", "secret2");
        for (int lStep = 1; lStep <= 29; lStep++)
        {
            string lScreen = lHost.Execute("screen");
            Assert.Contains("text QuestText: " + lSpeech[lStep], lScreen);
            // Step 1 is shown before the Lobby is up and step 4 on it; the shop button stays
            // hidden at both.
            if (lStep == 1 || lStep == 4)
            {
                Assert.Equal(lStep == 4, lScreen.Contains(cLobby));
                Assert.DoesNotContain("button GoShopFromLobby", lScreen);
            }
            if (lStep == 12)
            {
                Assert.Contains("text CardName: Captain of the Watch", lScreen);
            }
            // Any command output with "error:" fails the step; the short wait lets the next step's
            // text appear.
            Assert.DoesNotContain("error:", Run(lHost, lStep < lActions.Length ? lActions[lStep] : "mouse", "wait 0.3"));
        }
        // Step 30 is shown once the tutorial battle has started, which Battle then plays out.
        Assert.Contains("text QuestText: " + lSpeech[30], lHost.Execute("screen"));
        Assert.Contains("sprite Announce [Victory]", Battle(lHost));

        string lLobby = Run(lHost, "wait 1", "screen");
        Assert.Contains("text WindowText: Congratulations, tutorial completed!", lLobby);
        Assert.DoesNotContain(lSpeech[30], lLobby);
        Dictionary<string, object> lProfile = Profile(lHost);
        Assert.Equal("True", lProfile["hasEndedTutorial"].ToString());
        // Ten copies of card 1, matching the ten card 1 entries after captain 3 in deck1.
        Assert.Equal("10", lProfile["card1"].ToString());
        Assert.Equal("3*1*1*1*1*1*1*1*1*1*1*", lProfile["deck1"].ToString());

        string lDeck = Run(lHost, "click PopupRewardsQuest/OkButtonPopup", "click PopupLoginEveryday/OkButtonPopup", "click GoBattlegroundsFromLobby", "wait 1",
            "click GoToSelectDeck", "wait 1", "click DeckMiniature1", "wait 1", "screen");
        Assert.Contains("sprite CaptainSprite [captain3]", lDeck);
        // The ten deck entries of card 1 each show as an Alenia Wolf.
        Assert.Equal(10, Regex.Matches(lDeck, "text CardName: Alenia Wolf").Count);
        Assert.Empty(Engine.Errors);
    }
}
