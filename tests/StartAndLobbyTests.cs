/*
 * Drives the game as a player would by sending text commands ("type", "click", "key", "wait",
 * "screen") to a Host, then asserting on the text dump that "screen" returns, with a few direct
 * reads of C_MainGameController state. The constructor resets GamedoniaBackend and points Engine
 * at a fresh temporary PlayerPrefs file, and Dispose deletes that file. xUnit builds a new
 * instance for every test, so each test starts from its own backend reset and its own prefs. Login
 * and PlayBattles are shared command sequences, Number pulls a float out of a screen line, and
 * almost every test ends by requiring Engine.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Gamedonia;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and the lobby (G1-G13), driven through the host as a player: the login screen,
/// register, log in, remember me, news, inbox, chat, navigation, credits, daily login, energy,
/// level up and music; then the rules they rest on.
/// Seeded accounts: player@example.com / secret1 (level 3, xp 500, one gift) and
/// newbie@example.com / secret2 (tutorial not done, first login of the day).
/// </summary>
public class StartAndLobbyTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file with a unique path, so every test instance gets its
    /// own prefs file and saved settings such as remember-me cannot carry over between tests.
    /// </summary>
    readonly string mPrefs = Path.GetTempFileName();

    public StartAndLobbyTests()
    {
        // Runs in the constructor, so the reset happens once before every test and server-side
        // changes (new accounts, claimed gifts, gold) stay inside the test that made them.
        GamedoniaBackend.Reset(2);
        // Every Host created within one test reads and writes this same file, which is how the
        // remember-me test sees its choice survive a new Host.
        Engine.PlayerPrefsPath = mPrefs;
    }

    public void Dispose()
    {
        // xUnit calls Dispose after each test, so the per-test prefs file is removed once the test
        // finishes.
        File.Delete(mPrefs);
    }

    /// <summary>
    /// Defaults to the first seeded account and returns the screen dump taken after the login
    /// settles, so callers can check either the lobby or a warning.
    /// </summary>
    static string Login(Host aHost, string aEmail = "player@example.com", string aPassword = "secret1")
    {
        aHost.Execute("type EmailInput " + aEmail);
        aHost.Execute("type PasswordInput " + aPassword);
        aHost.Execute("click LoginButton");
        // The one-second wait is part of every login, so later timing checks, such as the warning
        // alpha after a wrong password, are measured from one second after the click.
        aHost.Execute("wait 1");
        return aHost.Execute("screen");
    }

    /// <summary>
    /// Takes the first capture group of the first match and parses it with the invariant culture,
    /// so "." is the decimal separator on any machine; if nothing matches, the group is empty and
    /// the parse throws, failing the test.
    /// </summary>
    static float Number(string aScreen, string aPattern)
    {
        return float.Parse(Regex.Match(aScreen, aPattern).Groups[1].Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, and the first one found is used; if none
    /// exists, the index throws.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectsOfTypeAll(typeof(T))[0];
    }

    /// <summary>PvP battles from the lobby (leaving each with Escape) until the screen shows aUntil.</summary>
    static string PlayBattles(Host aHost, string aUntil)
    {
        // Starting from an empty string makes the loop run at least once.
        string lScreen = string.Empty;
        // At most five battles are played; the last screen is returned whether or not aUntil
        // appeared, so the caller's assertion decides the outcome.
        for (int i = 0; i < 5 && !lScreen.Contains(aUntil); i++)
        {
            aHost.Execute("click GoBattlegroundsFromLobby");
            aHost.Execute("click PlayAGame");
            aHost.Execute("key Escape");
            lScreen = aHost.Execute("screen");
        }
        return lScreen;
    }

    #region Jobs

    [Fact]
    public void Start_ShowsTheLoginScreenWithTurningCirclesAndPulsingGodrays()
    {
        Host lHost = new Host("game");
        // Two dumps taken one second apart let the test measure how far the animations moved in
        // that second.
        string lFirst = lHost.Execute("screen");
        lHost.Execute("wait 1");
        string lSecond = lHost.Execute("screen");

        foreach (string lLine in new[] { "input EmailInput: \n", "input PasswordInput: \n", "button LoginButton\n", "button RegisterButton\n",
            "button RememberMe\n", "audio AmbientalSong playing\n" })
        {
            Assert.Contains(lLine, lSecond);
        }
        Assert.DoesNotContain("GoldsQuantity", lSecond);
        Assert.DoesNotContain("input NameInput", lSecond);
        const string cOuter = @"sprite ExteriorCircle rotation=([\d.]+)", cInner = @"sprite InteriorCircle rotation=([\d.]+)";
        // Precision 0 compares the values rounded to whole numbers, so the outer circle must turn
        // about +10 in one second and the inner one about −10.
        Assert.Equal(10f, Number(lSecond, cOuter) - Number(lFirst, cOuter), 0);
        Assert.Equal(-10f, Number(lSecond, cInner) - Number(lFirst, cInner), 0);
        for (int i = 1; i <= 3; i++)
        {
            string lRay = @"sprite Godrays" + i + @" alpha=([\d.]+)";
            // Each godray's alpha must drop by 0.09 to 0.31 over the same second.
            Assert.InRange(Number(lFirst, lRay) - Number(lSecond, lRay), 0.09f, 0.31f);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Register_OpensTheFormCreatesTheAccountAndItsFirstLoginStartsTheTutorial()
    {
        Host lHost = new Host("game");
        // The LoginButton's height is saved first so the test can check that the form pushes it
        // down by 4.5 and that collapsing the form brings it back.
        float lLoginY = Host.FindItem("LoginButton").transform.position.y;
        lHost.Execute("click RegisterButton");
        string lForm = lHost.Execute("screen");
        Assert.Contains("input NameInput: \n", lForm);
        Assert.Contains("input RepeatPasswordInput: \n", lForm);
        Assert.Equal(lLoginY - 4.5f, Host.FindItem("LoginButton").transform.position.y, 3);

        lHost.Execute("type NameInput Tester");
        lHost.Execute("type EmailInput tester@example.com");
        lHost.Execute("type PasswordInput pass1");
        lHost.Execute("type RepeatPasswordInput pass1");
        // With the form already open, this second click on RegisterButton submits it instead of
        // opening it.
        lHost.Execute("click RegisterButton");
        string lCollapsed = lHost.Execute("screen");
        Assert.DoesNotContain("NameInput", lCollapsed);
        Assert.DoesNotContain("RepeatPasswordInput", lCollapsed);
        Assert.Equal(lLoginY, Host.FindItem("LoginButton").transform.position.y, 3);

        // The new account's first login shows the tutorial quest text and leaves the tutorial
        // running.
        string lLobby = Login(lHost, "tester@example.com", "pass1");
        Assert.Contains("text Name: Tester\n", lLobby);
        Assert.Contains("text QuestText: Welcome, traveller!", lLobby);
        Assert.True(C_MainGameController.Instance.IsTutorialRunning());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Register_EmptyOrMismatchedFieldsAndATakenEmailShowTheirErrors()
    {
        Host lHost = new Host("game");
        lHost.Execute("click RegisterButton");
        // The first click opens the form and the second submits it with every field empty.
        lHost.Execute("click RegisterButton");
        Assert.Contains("text Warnings: Fill all the fields correctly", lHost.Execute("screen"));

        lHost.Execute("type EmailInput someone@example.com");
        lHost.Execute("type PasswordInput pass1");
        lHost.Execute("type RepeatPasswordInput pass2");
        // Six seconds let the earlier warning fade, so the alpha=0.9 checked next must come from
        // this new submission.
        lHost.Execute("wait 6");
        lHost.Execute("click RegisterButton");
        Assert.Matches(@"text Warnings: Fill all the fields correctly alpha=0\.9", lHost.Execute("screen"));

        lHost.Execute("type EmailInput player@example.com");
        lHost.Execute("type RepeatPasswordInput pass1");
        // The passwords now match but the e-mail already belongs to the seeded player; the form
        // stays open, which is why NameInput is still listed.
        lHost.Execute("click RegisterButton");
        string lTaken = lHost.Execute("screen");
        Assert.Contains("text Warnings: The e-mail player@example.com is already registered", lTaken);
        Assert.Contains("input NameInput", lTaken);
        Assert.Contains("Wrong e-mail or password", Login(lHost, "someone@example.com", "pass1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Login_ReachesTheLobbyWithTheUpperBarFilledFromTheProfile()
    {
        Host lHost = new Host("game");
        string lLobby = Login(lHost);

        foreach (string lLine in new[] { "text GoldsQuantity: 5000\n", "text EssencesQuantity: 300\n", "text Name: Player\n", "text Level: Level 3\n",
            "text CurrentEnergy: 10/10\n", "text EnergyTimer: 1:00\n", "button GoShopFromLobby\n" })
        {
            Assert.Contains(lLine, lLobby);
        }
        Assert.DoesNotContain("LoginButton", lLobby);
        // Level 3 runs from 350 to 550 xp: 500 xp fills three quarters of the bar.
        Assert.Equal(0.75f - 1f, C_MainGameController.Instance.mBarManager.mLevelBar.ClipRect.x, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Login_AWrongPasswordFadesTheServersErrorAndAnOldVersionCannotLogIn()
    {
        Host lHost = new Host("game");
        string lWrong = Login(lHost, "player@example.com", "nope");
        // One second after the failed login (the wait inside Login), the warning is at alpha 0.7
        // or 0.8; five seconds later it has faded to 0.0….
        Assert.Matches(@"text Warnings: Wrong e-mail or password alpha=0\.[78]", lWrong);
        Assert.Contains("button LoginButton", lWrong);
        lHost.Execute("wait 5");
        Assert.Matches(@"text Warnings: Wrong e-mail or password alpha=0\.0\d*\n", lHost.Execute("screen"));

        // Lowering the client's GameVersion on the running Host is enough to get the login refused
        // with the version warning, and the lobby never appears.
        Find<C_ClientLogicAdvanced>().GameVersion = 0;
        string lOld = Login(lHost);
        Assert.Contains("text Warnings: Get Last Game Version, can't login", lOld);
        Assert.Contains("button LoginButton", lOld);
        Assert.DoesNotContain("GoldsQuantity", lOld);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RememberMe_FillsTheEmailInAfterARestartAndForgetsItWhenUnchecked()
    {
        Host lHost = new Host("game");
        // RememberMe is checked before logging in, and the second Host below reads the saved
        // e-mail from the shared prefs file.
        lHost.Execute("click RememberMe");
        Login(lHost);
        lHost = new Host("game");
        string lRestart = lHost.Execute("screen");
        Assert.Contains("input EmailInput: player@example.com\n", lRestart);
        Assert.Contains("sprite RememberMeCheck", lRestart);

        // Unchecking and logging in again clears the saved e-mail, so a third Host starts with an
        // empty EmailInput.
        lHost.Execute("click RememberMe");
        Login(lHost);
        Assert.Contains("input EmailInput: \n", new Host("game").Execute("screen"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void News_TheLobbyListsEachItemsTitleAndText()
    {
        string lLobby = Login(new Host("game"));
        Assert.Contains("text NewsTitle: Welcome to Endia\n", lLobby);
        Assert.Contains("text NewsText: Build a deck, fight the campaign and climb the ladder.\n", lLobby);
        Assert.Contains("text NewsTitle: New boosters\n", lLobby);
        Assert.Contains("text NewsText: Alenia, Mirya and Kaar boosters are in the shop.\n", lLobby);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Inbox_ClaimingTheGiftAppliesItsRewardsAndTheServerForgetsIt()
    {
        Host lHost = new Host("game");
        string lLobby = Login(lHost);
        Assert.Contains("text WarningTitle: Welcome back!\n", lLobby);
        Assert.Contains("text WarningText: A gift for your return.\n", lLobby);

        // Inbox1 is the gift entry; claiming it removes both the entry and its lobby warning.
        lHost.Execute("click Inbox1");
        string lClaimed = lHost.Execute("screen");
        Assert.Contains("text WindowText: Gift Claimed!\n", lClaimed);
        Assert.DoesNotContain("Welcome back!", lClaimed);
        Assert.DoesNotContain("button Inbox1", lClaimed);
        Assert.Contains("text RewardTextMesh1: 200 Gold \n", lClaimed);
        Assert.Contains("text RewardTextMesh2: 1 BoosterNovice \n", lClaimed);
        Assert.Contains("text GoldsQuantity: 5200\n", lClaimed);
        // The seeded player owns 2 novice boosters, so adding the gift's one gives 3; gold goes
        // from 5000 to 5200.
        Assert.Equal(3, C_MainGameController.Instance.GetOwnedBoosters(0));

        // A fresh Host and login no longer show the gift and still report 5200 gold, so both the
        // claim and the gold were stored on the server.
        string lAgain = Login(new Host("game"));
        Assert.DoesNotContain("Welcome back!", lAgain);
        Assert.Contains("text GoldsQuantity: 5200\n", lAgain);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Chat_ALineTypedAndSentComesBackInThePanel()
    {
        Host lHost = new Host("game");
        // The chat input only appears after ChatButton is clicked.
        Assert.DoesNotContain("ChatInput", Login(lHost));
        lHost.Execute("click ChatButton");
        lHost.Execute("wait 1");
        lHost.Execute("type ChatInput hello all");
        lHost.Execute("key Return");
        lHost.Execute("wait 1.5");
        string lChat = lHost.Execute("screen");
        // The line is prefixed with an <hh:mm> stamp and the sender's name, and ends with the two
        // literal characters backslash and n before the dump's newline; the input is cleared after
        // sending.
        Assert.Matches(@"text ChatText: <\d\d:\d\d> Player: hello all\\n\n", lChat);
        Assert.Contains("input ChatInput: \n", lChat);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("GoDeckCreationFromLobby", "button OkButtonDeckChoosing")]
    [InlineData("GoCampaignFromLobby", "button GoAlenia")]
    [InlineData("GoBattlegroundsFromLobby", "button PlayAGame")]
    [InlineData("GoShopFromLobby", "button ToBuyEssences")]
    [InlineData("GoToOpenBoostersFromLobby", "button BoosterToOpen")]
    public void Lobby_EachButtonOpensItsScreenAndEscapeReturns(string aButton, string aShown)
    {
        Host lHost = new Host("game");
        // The lobby clock shows a one- or two-digit hour.
        Assert.Matches(@"text EndiaTime: Endia Time: \d{1,2}:\d\d\n", Login(lHost));
        lHost.Execute("click " + aButton);
        string lScreen = lHost.Execute("screen");
        Assert.Contains(aShown, lScreen);
        // While the screen is open, the lobby button that opened it is gone; after Escape, the
        // button is back and the screen's marker is gone.
        Assert.DoesNotContain("button " + aButton, lScreen);
        lHost.Execute("key Escape");
        lScreen = lHost.Execute("screen");
        Assert.Contains("button " + aButton, lScreen);
        Assert.DoesNotContain(aShown, lScreen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Credits_TheButtonShowsThePopupAndOkClosesIt()
    {
        Host lHost = new Host("game");
        Login(lHost);
        // Clicking the popup's OK before the popup exists returns text containing "error"; once
        // the popup is open, the click returns an empty string and closes it.
        Assert.Contains("error", lHost.Execute("click PopupCredits/OkButtonPopup"));
        lHost.Execute("click CreditsButton");
        Assert.Contains("text WindowText: Credits\n", lHost.Execute("screen"));
        Assert.Equal(string.Empty, lHost.Execute("click PopupCredits/OkButtonPopup"));
        Assert.DoesNotContain("WindowText", lHost.Execute("screen"));
        Assert.Contains("error", lHost.Execute("click PopupCredits/OkButtonPopup"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DailyLogin_TheFirstLoginOfTheDayShowsDayOneAndGivesItsGoldOnce()
    {
        string lFirst = Login(new Host("game"), "newbie@example.com", "secret2");
        Assert.Contains("sprite LogInEverydayRewardGrid", lFirst);
        // On day one, only the first check is shown and DayMarkers1 carries the current-day
        // sprite.
        Assert.Contains("sprite Checks0", lFirst);
        Assert.Contains("sprite DayMarkers1 [LIEActualDay]", lFirst);
        Assert.DoesNotContain("sprite Checks1", lFirst);
        Assert.Contains("text GoldsQuantity: 600\n", lFirst);

        // A second login on the same day shows no reward grid and leaves gold at 600, so the daily
        // gold is given only once.
        string lSecond = Login(new Host("game"), "newbie@example.com", "secret2");
        Assert.DoesNotContain("LogInEverydayRewardGrid", lSecond);
        Assert.Contains("text GoldsQuantity: 600\n", lSecond);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Energy_ABattleSpendsItAndEachMinuteGivesOneBack()
    {
        Host lHost = new Host("game");
        Assert.Contains("text CurrentEnergy: 10/10\n", Login(lHost));
        // Two minutes pass at full energy; the 8/10 after spending 2 shows that no energy builds
        // up beyond the 10-point cap.
        lHost.Execute("wait 120");
        lHost.Execute("click GoBattlegroundsFromLobby");
        lHost.Execute("click PlayAGame");
        lHost.Execute("key Escape");
        string lSpent = lHost.Execute("screen");
        Assert.Contains("text CurrentEnergy: 8/10\n", lSpent);
        // Right after spending, the timer reads 0:5x; 30 seconds later it reads 0:2x, and after a
        // full minute one point returns (9/10).
        Assert.Matches(@"text EnergyTimer: 0:5\d\n", lSpent);
        lHost.Execute("wait 30");
        Assert.Matches(@"text EnergyTimer: 0:2\d\n", lHost.Execute("screen"));
        lHost.Execute("wait 30");
        Assert.Contains("text CurrentEnergy: 9/10\n", lHost.Execute("screen"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUp_AWonBattlePastTheThresholdShowsLeveledUpWithItsRewards()
    {
        Host lHost = new Host("game");
        Login(lHost);
        // Battles are repeated until the level-up popup appears, at most five times.
        string lScreen = PlayBattles(lHost, "Leveled Up!");
        Assert.Contains("text WindowText: Leveled Up!\n", lScreen);
        Assert.Contains("text RewardTextMesh1: 100 Gold \n", lScreen);
        Assert.Contains("text RewardTextMesh2: 10 Essence \n", lScreen);
        Assert.Contains("text RewardTextMesh3: 1 BoosterNovice \n", lScreen);
        Assert.Contains("text Level: Level 4\n", lScreen);
        // 500 + 60 xp: level 4 runs from 550 to 800 xp.
        Assert.Equal(10f / 250f - 1f, C_MainGameController.Instance.mBarManager.mLevelBar.ClipRect.x, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Music_VolumeButtonsMuteAndUnmuteAndABattlePlaysTheCombatSong()
    {
        Host lHost = new Host("game");
        Login(lHost);
        // VolumeOn mutes the ambient song and is replaced by VolumeOff, which unmutes it.
        lHost.Execute("click VolumeOn");
        string lMuted = lHost.Execute("screen");
        Assert.Contains("audio AmbientalSong playing muted\n", lMuted);
        Assert.Contains("button VolumeOff\n", lMuted);
        lHost.Execute("click VolumeOff");
        Assert.Contains("audio AmbientalSong playing\n", lHost.Execute("screen"));

        lHost.Execute("click GoBattlegroundsFromLobby");
        lHost.Execute("click PlayAGame");
        string lBattle = lHost.Execute("screen");
        // Starting a battle swaps the ambient song for CombatSong, and Escape back to the lobby
        // brings the ambient song back.
        Assert.Contains("audio CombatSong playing\n", lBattle);
        Assert.DoesNotContain("AmbientalSong", lBattle);
        lHost.Execute("key Escape");
        Assert.Contains("audio AmbientalSong playing\n", lHost.Execute("screen"));
        Assert.Empty(Engine.Errors);
    }

    #endregion

    #region Rules

    [Fact]
    public void GetRewards_FillsThreeSlotsInOrderSkippingEmptyKeys()
    {
        Host lHost = new Host("game");
        Login(lHost);
        Dictionary<string, object> lReward = new Dictionary<string, object>();
        // Every key set to an empty string counts as no reward, leaving only essences, booster2
        // and card2 to fill slots 1 to 3 in that order.
        foreach (string lKey in new[] { "gold", "xp", "booster1", "booster1qty", "booster3", "booster3qty", "card1", "card1qty", "card3", "card3qty" })
        {
            lReward[lKey] = string.Empty;
        }
        lReward["essences"] = 7;
        lReward["booster2"] = "BoosterKaar";
        lReward["booster2qty"] = 2;
        lReward["card2"] = "card3";
        lReward["card2qty"] = 1;
        // Called directly on the controller instead of through a click; the popup appears after
        // the short wait that follows.
        C_MainGameController.Instance.GetRewards(true, lReward, false, "Test reward");
        lHost.Execute("wait 0.1");
        string lScreen = lHost.Execute("screen");

        Assert.Contains("text WindowText: Test reward\n", lScreen);
        Assert.Contains("text RewardTextMesh1: 7 Essence \n", lScreen);
        Assert.Contains("text RewardTextMesh2: 2 BoosterKaar \n", lScreen);
        Assert.Contains("text RewardTextMesh3: 1 Card ElvishMage\n", lScreen);
        // Essences go from 300 to 307, and gold stays at 5000 because its key is empty.
        Assert.Contains("text EssencesQuantity: 307\n", lScreen);
        Assert.Contains("text GoldsQuantity: 5000\n", lScreen);
        // The 2 BoosterKaar added bring the count at index 5 to 3.
        Assert.Equal(3, C_MainGameController.Instance.GetOwnedBoosters(5));

        // A card reward shows the art the card shows everywhere else (AssignSprite's name).
        lReward["booster2"] = lReward["essences"] = string.Empty;
        lReward["card1"] = "card9";
        lReward["card1qty"] = lReward["card3qty"] = 1;
        lReward["card3"] = "card42";
        // The first reward popup is closed before the second GetRewards call opens a new one.
        lHost.Execute("click OkButtonPopup");
        C_MainGameController.Instance.GetRewards(true, lReward, false, "Test reward");
        lHost.Execute("wait 0.1");
        lScreen = lHost.Execute("screen");
        Assert.Contains("sprite Reward1 [ElvishArcher]", lScreen);
        Assert.Contains("sprite Reward3 [FireCatapult]", lScreen);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(1, 100, 0, 0, 0, 0)]
    [InlineData(2, 0, 100, 0, 0, 0)]
    [InlineData(3, 0, 0, 0, 1, 0)]
    [InlineData(4, 150, 0, 0, 0, 0)]
    [InlineData(5, 0, 0, 10, 0, 0)]
    [InlineData(6, 0, 0, 0, 2, 0)]
    [InlineData(7, 0, 200, 0, 0, 0)]
    [InlineData(8, 200, 0, 0, 0, 0)]
    [InlineData(9, 0, 0, 20, 0, 0)]
    [InlineData(10, 0, 0, 0, 0, 1)]
    public void GiveLoginRewards_EachDayOfTheCycleGivesItsReward(int aDay, int aGold, int aXp, int aEssences, int aNovice, int aAdvanced)
    {
        // Each case starts from the seeded player's 5000 gold, 500 xp, 300 essences, 2 novice
        // boosters and 1 advanced booster.
        Login(new Host("game"));
        C_MainGameController lGame = C_MainGameController.Instance;
        lGame.GiveLoginRewards(aDay);
        // All five counters are compared as one array, so a day that changes the wrong counter
        // also fails; for example, day 4 must give 5150 gold and leave the other four unchanged.
        Assert.Equal(new[] { 5000 + aGold, 500 + aXp, 300 + aEssences, 2 + aNovice, 1 + aAdvanced },
            new[] { lGame.GetGolds(), lGame.mUserInfo.sLevelPoints, lGame.GetEssences(), lGame.GetOwnedBoosters(0), lGame.GetOwnedBoosters(1) });
    }

    #endregion
}
