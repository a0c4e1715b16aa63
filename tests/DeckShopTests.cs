/*
 * Every test starts from a backend reset with 7 and a PlayerPrefs path of its own, logs in as the
 * seeded player and works the deck, shop and booster screens through the host. Run fails on any
 * command whose output holds "error:" and returns the screen printed after the commands, which
 * Texts, Buttons and Page then split into the names and values the asserts compare. Where the
 * screen does not show the stored state, Find reaches the one game controller of a type and asks
 * it directly; BattleJobTests uses it too. Collection reads the owned count of every card by
 * paging the browser of a deck that is then cancelled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamedonia;
using UnityEngine;
using Xunit;

/// <summary>
/// Decks, card hover, shop, essences and boosters, played through the host as the seeded player
/// (player@example.com: gold 5000, essences 300, 2 novice and 1 of each other booster, 3 of each
/// Alenia card 1-14, 2 of each Mirya 15-28, 1 of each Kaar 29-42, deck1 = Injros with 1,1,2,2..5,5).
/// </summary>
public class DeckShopTests
{
    /// <summary>
    /// The fourteen Alenia cards in the order the browser lists them, eight to a page: page 1 shows
    /// the first eight and page 2 the last six.
    /// </summary>
    static readonly string[] sAlenia = { "Alenia Wolf", "Giant Wasp", "Elvish Mage", "Alenia Dragon", "Ent", "Elvish Druid",
        "Vel Guardian", "Wandering Soul", "Elvish Archer", "Dragon Tamer", "Fire of Alenia", "Poison Mind", "Circle of Life", "Entangle" };

    public DeckShopTests()
    {
        GamedoniaBackend.Reset(7);
        Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "decks-" + Path.GetRandomFileName());
    }

    static Host Login()
    {
        Host lHost = new Host("game");
        Run(lHost, "type EmailInput player@example.com", "type PasswordInput secret1", "click LoginButton", "wait 2");
        return lHost;
    }

    /// <summary>Runs the commands (none may fail) and returns the screen after them.</summary>
    static string Run(Host aHost, params string[] aCommands)
    {
        foreach (string lCommand in aCommands)
        {
            Assert.DoesNotContain("error:", aHost.Execute(lCommand));
        }
        return aHost.Execute("screen");
    }

    /// <summary>The shown texts of objects named aName, in scene order (without the alpha note).</summary>
    static List<string> Texts(string aScreen, string aName)
    {
        // The 7 skips "text " and ": " around the name: for "text DeckName: Deck 1" the name is 8
        // long, so the value starts at 15 and reads "Deck 1"; anything from " alpha=" on is cut
        // off.
        return aScreen.Split('\n').Where(l => l.StartsWith("text " + aName + ": "))
            .Select(l => l.Substring(aName.Length + 7).Split(new[] { " alpha=" }, System.StringSplitOptions.None)[0]).ToList();
    }

    static int Buttons(string aScreen, string aPrefix)
    {
        // A prefix match: "CardDeck" counts CardDeck0, CardDeck1 and so on, and any other button
        // whose name starts the same way.
        return aScreen.Split('\n').Count(l => l.StartsWith("button " + aPrefix));
    }

    /// <summary>The collection browser's page as "name n x" pairs.</summary>
    static List<string> Page(string aScreen)
    {
        List<string> lNames = Texts(aScreen, "CardName");
        // Pairs the i-th CardName with CardQuantitiesTextMeshes i; Single throws when that
        // quantity is missing or shown twice.
        return lNames.Select((n, i) => n + " " + Texts(aScreen, "CardQuantitiesTextMeshes" + i).Single()).ToList();
    }

    /// <summary>Deck creation on the first empty slot ("New Deck"), with Injros as the start captain.</summary>
    static string NewDeck(Host aHost, string aSlot = "DeckMiniature2")
    {
        string lChoosing = Run(aHost, "click GoDeckCreationFromLobby");
        Assert.Contains("New Deck", Texts(lChoosing, "DeckName"));
        // DeckMiniature2 is the first empty slot while the seeded deck1 fills slot 1; a test with
        // two decks passes the third.
        return Run(aHost, "click " + aSlot, "click OkButtonDeckChoosing");
    }

    internal static T Find<T>() where T : Object
    {
        // Single throws unless exactly one object of the type is found.
        return (T)Object.FindObjectsOfTypeAll(typeof(T)).Single();
    }

    [Fact]
    public void BuildDeck_SavedDeckIsListedWithItsCardsAndCancelSavesNothing()
    {
        Host lHost = Login();
        NewDeck(lHost);
        Run(lHost, "click CardCaptain");
        // CaptainChoosing3 is Nuala, whose rule is shown as soon as she is picked.
        string lScreen = Run(lHost, "click CaptainChoosing3");
        Assert.Equal("Nuala needs 6 Alenia in the deck", Texts(lScreen, "CaptainNeeds").Single());
        // Six cards from page 1, then NextPage for the rest.
        lScreen = Run(lHost, "click CardCollection0", "click CardCollection1", "click CardCollection2", "click CardCollection3",
            "click CardCollection4", "click CardCollection5", "click NextPage");
        Assert.Equal("Page: 2", Texts(lScreen, "PageTextMesh").Single());
        lScreen = Run(lHost, "click CardCollection6", "click CardCollection7", "click CardCollection0", "click CardCollection1");
        Assert.Equal(10, Buttons(lScreen, "CardDeck"));
        // A saved deck leaves deck creation for the Lobby after the wait.
        lScreen = Run(lHost, "click Save", "wait 1");
        Assert.Contains("button GoDeckCreationFromLobby", lScreen);
        Assert.Empty(Engine.Errors);

        // A new session reads the deck back from the backend, lists it and shows its cards.
        lHost = Login();
        lScreen = Run(lHost, "click GoDeckCreationFromLobby", "click DeckMiniature2");
        Assert.Equal(new[] { "Deck 1", "Deck 2", "New Deck" }, Texts(lScreen, "DeckName"));
        Assert.Equal(new[] { "Alenia Wolf", "Giant Wasp", "Elvish Mage", "Alenia Dragon", "Ent", "Elvish Druid",
            "Soldier of the Watch", "Shieldbearer", "Elvish Archer", "Dragon Tamer" }, Texts(lScreen, "CardName"));
        string lDeck = Find<C_DeckChoosingController>().GetPlayerDeck(1);
        // Captain 4 first, then the ten card ids in the order they were added; GetPlayerDeck
        // counts from 0, so 1 is the second deck.
        Assert.Equal("4*1*2*3*4*5*6*15*16*9*10*", lDeck);

        // Cancel leaves deck creation for the Lobby without saving.
        Run(lHost, "click BackButton", "wait 1");
        NewDeck(lHost, "DeckMiniature3");
        lScreen = Run(lHost, "click CardCollection0", "click Cancel", "wait 1");
        Assert.Contains("button GoDeckCreationFromLobby", lScreen);
        Assert.Equal(new[] { "Deck 1", "Deck 2", "New Deck" }, Texts(Run(lHost, "click GoDeckCreationFromLobby"), "DeckName"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeckRules_FactionRequirementAndCopiesLimit()
    {
        Host lHost = Login();
        NewDeck(lHost);
        // Injros needs 2 Alenia: a Mirya card alone is refused.
        string lScreen = Run(lHost, "click Filter8", "click CardCollection0", "click Save", "wait 1");
        Assert.Contains("Don't have the minimum faction cards in the deck", Texts(lScreen, "Warnings"));
        Assert.Contains("button Save", lScreen);
        // Only one Dwarven Merchant is owned: the second copy is refused.
        lScreen = Run(lHost, "wait 6", "click Filter9", "click CardCollection0", "click CardCollection0");
        Assert.Contains("Don't have enough copies of this card", Texts(lScreen, "Warnings"));
        // The Mirya card and one Dwarven Merchant; the refused copy adds no button.
        Assert.Equal(2, Buttons(lScreen, "CardDeck"));
        // One Alenia card is still one short.
        lScreen = Run(lHost, "wait 6", "click Filter7", "click CardCollection0", "click Save", "wait 1");
        Assert.Contains("Don't have the minimum faction cards in the deck", Texts(lScreen, "Warnings"));
        // The refused saves stored nothing in the second slot.
        Assert.Equal("L", Find<C_DeckChoosingController>().GetPlayerDeck(1));

        // Removing the Mirya card closes the deck up; a second Alenia card meets the requirement.
        lScreen = Run(lHost, "click CardDeck0", "click CardCollection1");
        Assert.Equal(3, Buttons(lScreen, "CardDeck"));
        Assert.Contains("button GoDeckCreationFromLobby", Run(lHost, "click Save", "wait 1"));
        // Captain 3, the Merchant 29, then Alenia cards 1 and 2: three cards.
        Assert.Equal("3*29*1*2*", Find<C_DeckChoosingController>().GetPlayerDeck(1));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeckRules_AfterChoosingACaptainWarnAndCountOnlyTheCardsShown()
    {
        Host lHost = Login();
        NewDeck(lHost);
        // Nuala needs 6 Alenia: four Kaar cards (one of each owned), a refused second copy.
        string lScreen = Run(lHost, "click CardCaptain", "click CaptainChoosing3", "click Filter9", "click CardCollection0",
            "click CardCollection1", "click CardCollection2", "click CardCollection3", "click CardCollection0");
        Assert.Contains("Don't have enough copies of this card", Texts(lScreen, "Warnings"));
        // Six Alenia fill the deck; removing one leaves nine cards with five Alenia: refused.
        lScreen = Run(lHost, "wait 6", "click Filter7", "click CardCollection0", "click CardCollection1", "click CardCollection2",
            "click CardCollection3", "click CardCollection4", "click CardCollection5", "click CardDeck4", "click Save", "wait 1");
        Assert.Equal(9, Buttons(lScreen, "CardDeck"));
        Assert.Contains("Don't have the minimum faction cards in the deck", Texts(lScreen, "Warnings"));
        Assert.Equal("L", Find<C_DeckChoosingController>().GetPlayerDeck(1));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CollectionBrowser_FiltersAndPages()
    {
        Host lHost = Login();
        string lScreen = NewDeck(lHost);
        // With no filter, page 1 holds the first eight Alenia cards, three copies each.
        Assert.Equal(sAlenia.Take(8).Select(n => n + " 3 x"), Page(lScreen));
        // Six clicks from page 1 stop at page 6: 42 cards at eight a page fill five pages and
        // leave two for the sixth.
        lScreen = Run(lHost, "click NextPage", "click NextPage", "click NextPage", "click NextPage", "click NextPage", "click NextPage");
        Assert.Equal("Page: 6", Texts(lScreen, "PageTextMesh").Single());
        Assert.Equal(new[] { "Spike Trap 1 x", "Fire Catapult 1 x" }, Page(lScreen));
        lScreen = Run(lHost, "click PreviousPage");
        Assert.Equal("Page: 5", Texts(lScreen, "PageTextMesh").Single());
        Assert.Equal(8, Page(lScreen).Count);

        // Cost 1: exactly eight cards, one page.
        lScreen = Run(lHost, "click Filter1", "click NextPage");
        Assert.Equal("Page: 1", Texts(lScreen, "PageTextMesh").Single());
        Assert.Equal(new[] { "Alenia Wolf", "Circle of Life", "Thief", "Exiled", "Healing Song", "Dwarven Soldier", "Miner", "Spike Trap" },
            Texts(lScreen, "CardName"));
        // Mirya (brown): fourteen cards over two pages.
        lScreen = Run(lHost, "click Filter8", "click NextPage");
        Assert.Equal("Page: 2", Texts(lScreen, "PageTextMesh").Single());
        Assert.Equal(new[] { "Exiled 2 x", "Counselor 2 x", "Griffin 2 x", "Recruiter 2 x", "War Cry 2 x", "Healing Song 2 x" }, Page(lScreen));
        lScreen = Run(lHost, "click Filter7", "click NextPage");
        // Page 2 of the Alenia filter holds the last six Alenia cards.
        Assert.Equal(sAlenia.Skip(8).Select(n => n + " 3 x"), Page(lScreen));
        // Filter10 shows the whole collection again from page 1.
        lScreen = Run(lHost, "click Filter10");
        Assert.Equal("Page: 1", Texts(lScreen, "PageTextMesh").Single());
        Assert.Equal(sAlenia.Take(8).Select(n => n + " 3 x"), Page(lScreen));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChooseAndDeleteDeck_ShowsEachDecksCardsAndClosesUp()
    {
        Host lHost = Login();
        NewDeck(lHost);
        // A second deck of two cards, Alenia Wolf and Giant Wasp.
        Run(lHost, "click CardCollection0", "click CardCollection1", "click Save", "wait 1", "click GoDeckCreationFromLobby");
        Assert.Equal(10, Texts(Run(lHost, "click DeckMiniature1"), "CardName").Count);
        Assert.Equal(new[] { "Alenia Wolf", "Giant Wasp" }, Texts(Run(lHost, "click DeckMiniature2"), "CardName"));

        // Deleting deck 1 moves the two-card deck up into the first slot.
        string lScreen = Run(lHost, "click DeckMiniature1", "click DeleteButtonDeckChoosing", "wait 1");
        Assert.Equal(new[] { "Deck 1", "New Deck" }, Texts(lScreen, "DeckName"));
        Assert.Equal(new[] { "Alenia Wolf", "Giant Wasp" }, Texts(Run(lHost, "click DeckMiniature1"), "CardName"));
        // Index 0 now holds the former second deck: captain 3, then cards 1 and 2.
        Assert.Equal("3*1*2*", Find<C_DeckChoosingController>().GetPlayerDeck(0));
        Assert.Contains("button GoDeckCreationFromLobby", Run(lHost, "click BackButton", "wait 1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CardHover_ShowsTheAbilitiesOfTheHoveredCardOnly()
    {
        Host lHost = Login();
        NewDeck(lHost);
        string lScreen = Run(lHost, "hover CardCollection4");
        // The doubled backslash is a literal backslash and n in the shown text, not a line break.
        Assert.Equal("[Thorns 2] deals 2 to any attacking enemy\\n", Texts(lScreen, "AbilitiesText1").Single());
        Assert.Equal("[Regenerate 1] At the start of the turn, heal 1 from this creature\\n", Texts(lScreen, "AbilitiesText2").Single());
        lScreen = Run(lHost, "hover CardCollection5");
        // Hovering another card replaces the shown abilities; a card with one ability leaves no
        // second line.
        Assert.Single(Texts(lScreen, "AbilitiesText1"));
        Assert.Empty(Texts(lScreen, "AbilitiesText2"));
        Assert.Empty(Texts(Run(lHost, "unhover CardCollection5"), "AbilitiesText1"));
        // The captain list shows abilities on hover too.
        lScreen = Run(lHost, "click CardCaptain", "hover CaptainChoosing0");
        Assert.StartsWith("[P M Ally Atk 1]", Texts(lScreen, "AbilitiesText1").Single());
        Assert.StartsWith("[P Ally Hp 1]", Texts(lScreen, "AbilitiesText2").Single());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Shop_BuyTwoNoviceBoostersWithGold()
    {
        Host lHost = Login();
        string lScreen = Run(lHost, "click GoShopFromLobby", "click BoosterNovice");
        Assert.Equal(new[] { "You are going to buy: NovicePack" }, Texts(lScreen, "WindowText"));
        // One novice booster costs 250 gold or 10 essences.
        Assert.Equal(new[] { "1", "250", "10" }, new[] { "Quantity", "GoldCostTextMesh", "EssenceCostTextMesh" }.Select(n => Texts(lScreen, n).Single()));
        // Two Mores and one Less make 2, and both prices double.
        lScreen = Run(lHost, "click More", "click More", "click Less");
        Assert.Equal(new[] { "2", "500", "20" }, new[] { "Quantity", "GoldCostTextMesh", "EssenceCostTextMesh" }.Select(n => Texts(lScreen, n).Single()));
        lScreen = Run(lHost, "click BuyWithGoldPopup", "wait 1");
        // 5000 minus two boosters at 250 each; the essences stay at 300.
        Assert.Equal("4500", Texts(lScreen, "GoldsQuantity").Single());
        Assert.Equal("300", Texts(lScreen, "EssencesQuantity").Single());
        Assert.DoesNotContain("button BuyWithGoldPopup", lScreen);
        // Mesh0 shows the novice boosters: the seeded 2 plus the 2 bought.
        Assert.Equal("Owned: 4", Texts(Run(lHost, "click ToOpenBoosters"), "Mesh0").Single());
        Assert.Contains("button GoShopFromLobby", Run(lHost, "click ToMainMenu", "wait 1"));

        // The backend kept it: a new session sees the same balance.
        Assert.Equal("4500", Texts(Login().Execute("screen"), "GoldsQuantity").Single());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Shop_BuysOnlyWhatTheBalanceCovers()
    {
        Host lHost = Login();
        // Three expert boosters cost 5250 gold of 5000: nothing is bought and the popup stays.
        string lScreen = Run(lHost, "click GoShopFromLobby", "click BoosterExpert", "click More", "click More", "click BuyWithGoldPopup", "wait 1");
        Assert.Equal("5000", Texts(lScreen, "GoldsQuantity").Single());
        // The buy popup stays open after a refused buy, so Cancel closes it.
        Assert.Contains("button BuyWithGoldPopup", lScreen);
        lScreen = Run(lHost, "click CancelButtonPopupShop");
        Assert.DoesNotContain("button BuyWithGoldPopup", lScreen);

        // Three Alenia boosters cost 330 essences of 300; two (220) are bought; Less stops at one.
        lScreen = Run(lHost, "click BoosterAlenia", "click More", "click More", "click BuyWithEssencesPopup", "wait 1");
        Assert.Equal("300", Texts(lScreen, "EssencesQuantity").Single());
        lScreen = Run(lHost, "click Less", "click BuyWithEssencesPopup", "wait 1");
        Assert.Equal(new[] { "5000", "80" }, new[] { "GoldsQuantity", "EssencesQuantity" }.Select(n => Texts(lScreen, n).Single()));
        // Less never goes under 1.
        lScreen = Run(lHost, "click BoosterAlenia", "click Less", "click Less");
        Assert.Equal("1", Texts(lScreen, "Quantity").Single());
        lScreen = Run(lHost, "click CancelButtonPopupShop", "click ToOpenBoosters");
        // Novice boosters unchanged at 2; Alenia boosters, the seeded 1 plus the 2 bought.
        Assert.Equal(new[] { "Owned: 2", "Owned: 3" }, new[] { "Mesh0", "Mesh3" }.Select(n => Texts(lScreen, n).Single()));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyEssences_StorePurchaseIsUnpaidAndAddsNothing()
    {
        Host lHost = Login();
        string lScreen = Run(lHost, "click GoShopFromLobby", "click ToBuyEssences");
        // The newline after each name keeps a longer button name that starts the same from
        // counting.
        Assert.Equal(5, new[] { "GoldenChest", "SilverChest", "BronzeChest", "OakChest", "LittleIronChest" }.Count(c => lScreen.Contains("button " + c + "\n")));
        lScreen = Run(lHost, "click GoldenChest", "wait 1", "click LittleIronChest", "wait 1");
        // The purchase response the store kept is unpaid, and the balance below has not moved.
        Assert.Equal(new object[] { "essences_tier1", false }, new object[] { GamedoniaStore.purchaseResponse.identifier, GamedoniaStore.purchaseResponse.success });
        Assert.Equal("300", Texts(lScreen, "EssencesQuantity").Single());
        // A paid purchase (only a test can make one) adds the chest's essences.
        GamedoniaBackend.SetPaidForTests(true);
        // Once purchases are paid, the Oak chest adds 550: 300 becomes 850.
        Assert.Equal("850", Texts(Run(lHost, "click OakChest", "wait 1"), "EssencesQuantity").Single());
        Assert.DoesNotContain("button GoldenChest", Run(lHost, "click CancelButtonBuyEssences"));
        // The backend holds 300 + 550: the unpaid purchases added nothing there either.
        Assert.Equal("850", Texts(Login().Execute("screen"), "EssencesQuantity").Single());
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Owned counts by card name, read from every page of the collection browser (from the Lobby, back to it).</summary>
    static Dictionary<string, int> Collection(Host aHost)
    {
        Dictionary<string, int> lCounts = new Dictionary<string, int>();
        string lScreen = NewDeck(aHost);
        // Six pages hold all 42 cards; the step clicks NextPage after every page, the last click
        // included.
        for (int lPage = 0; lPage < 6; lPage++, lScreen = Run(aHost, "click NextPage"))
        {
            List<string> lNames = Texts(lScreen, "CardName");
            for (int i = 0; i < lNames.Count; i++)
            {
                // A quantity such as "3 x" is read as 3.
                lCounts[lNames[i]] = int.Parse(Texts(lScreen, "CardQuantitiesTextMeshes" + i).Single().Replace(" x", string.Empty));
            }
        }
        // Cancel leaves deck creation without saving the deck opened to read the browser.
        Run(aHost, "click Cancel", "wait 1");
        return lCounts;
    }

    [Theory]
    [InlineData("BoosterNovice", "Mesh0", 2, 3)]
    [InlineData("BoosterAlenia", "Mesh3", 1, 5)]
    public void OpenBooster_CardsFanOutRevealAndJoinTheCollection(string aBooster, string aOwnedText, int aOwned, int aCards)
    {
        Host lHost = Login();
        Dictionary<string, int> lBefore = Collection(lHost);
        // Forty-two card names, each seen once over the six pages.
        Assert.Equal(42, lBefore.Count);
        string lScreen = Run(lHost, "click GoToOpenBoostersFromLobby", "click " + aBooster);
        Assert.Equal("Owned: " + aOwned, Texts(lScreen, aOwnedText).Single());
        // The wait lets the opened cards fan out before the screen is read.
        lScreen = Run(lHost, "click BoosterToOpen", "wait 1.5");
        Assert.Equal("Owned: " + (aOwned - 1), Texts(lScreen, aOwnedText).Single());
        Assert.Equal(aCards, Buttons(lScreen, "Card"));
        // Every card is still face down, up to the last back, and no rarity is shown yet.
        Assert.Contains("sprite CardBack" + (aCards - 1), lScreen);
        Assert.Empty(Texts(lScreen, "Rarity0"));
        List<string> lDrawn = Texts(lScreen, "CardName");
        Assert.Equal(aCards, lDrawn.Count);

        // A click before every card is revealed clears nothing.
        lScreen = Run(lHost, "click Card0", "mouse", "wait 2.5");
        Assert.Equal(aCards, Buttons(lScreen, "Card"));
        Assert.Single(Texts(lScreen, "Rarity0"));
        for (int i = 1; i < aCards; i++)
        {
            lScreen = Run(lHost, "click Card" + i);
        }
        lScreen = Run(lHost, "wait 2.5");
        Assert.DoesNotContain("sprite CardBack", lScreen);
        // Rarity0 to Rarity4 covers up to five cards; exactly the drawn ones show a rarity once
        // all are revealed.
        Assert.Equal(aCards, Enumerable.Range(0, 5).Count(i => Texts(lScreen, "Rarity" + i).Count == 1));
        // With every card revealed, a mouse click clears them and the booster can be opened again.
        lScreen = Run(lHost, "mouse", "wait 1");
        Assert.Equal(0, Buttons(lScreen, "Card"));
        Assert.Contains("button BoosterToOpen", lScreen);

        // The collection browser counts each drawn card once more.
        Run(lHost, "click ToMainMenu", "wait 1");
        // The advanced booster view is hidden once the Lobby is back.
        Assert.False(Find<C_OpenBoostersController>().mBoosterAdvanced.gameObject.activeSelf);
        Dictionary<string, int> lAfter = Collection(lHost);
        // For each name, the count after equals the count before plus the times it was drawn; the
        // two sequences are compared in key order, so both reads must list the names in the same
        // order.
        Assert.Equal(lBefore.Keys.Select(n => n + " " + (lBefore[n] + lDrawn.Count(d => d == n))), lAfter.Keys.Select(n => n + " " + lAfter[n]));
        Assert.Empty(Engine.Errors);
    }
}
