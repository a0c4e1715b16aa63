/*
 * Writes two small card files and a captain file to a new temporary folder, has C_CardsInformation
 * read that folder and checks the cards, abilities and captain it built, then checks
 * Easing.EaseInOut at chosen points for each curve kind.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The card files and the easing curves, through the game's own classes.</summary>
public class CardRulesTests
{
    /// <summary>
    /// Guard carries one ability, Protect at level 2; Miner has no Abilities element and is the
    /// foil card.
    /// </summary>
    const string Cards =
        "<Cards>" +
        "<Card><xName>Guard</xName><xID>1</xID><xType>Creature</xType><xCost>2</xCost><xDamage>1</xDamage><xLife>6</xLife>" +
        "<xFaction>Alenia</xFaction><xRarity>Common</xRarity><xFoil>false</xFoil>" +
        "<Abilities><xAbility><xEffect>Protect</xEffect><xLevel>2</xLevel></xAbility></Abilities></Card>" +
        "<Card><xName>Miner</xName><xID>2</xID><xType>Creature</xType><xCost>5</xCost><xDamage>3</xDamage><xLife>3</xLife>" +
        "<xFaction>Mirya</xFaction><xRarity>Basic</xRarity><xFoil>true</xFoil></Card>" +
        "</Cards>";
    /// <summary>
    /// The captain file holds Card elements under a Captains root, with an xTiming that the
    /// ability's firing time is read from.
    /// </summary>
    const string Captains =
        "<Captains><Card><xName>Injros</xName><xID>3</xID><xType>Captain</xType><xLife>30</xLife><xFaction>Alenia</xFaction>" +
        "<Abilities><xAbility><xEffect>Haste</xEffect><xLevel>1</xLevel><xTiming>CreatureEnterGame</xTiming></xAbility></Abilities></Card></Captains>";

    static C_CardsInformation Load()
    {
        // A random folder name keeps each run's files apart; the path ends in a slash, and the
        // names below are appended to it.
        string lFolder = Path.Combine(Path.GetTempPath(), "cards-" + Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(lFolder);
        File.WriteAllText(lFolder + "Cards.xml", Cards);
        // An empty root, so no token is defined.
        File.WriteAllText(lFolder + "Tokens.xml", "<Tokens/>");
        File.WriteAllText(lFolder + "Captains.xml", Captains);
        C_CardsInformation lInformation = new GameObject("Cards").AddComponent<C_CardsInformation>();
        lInformation.Initialize(lFolder);
        return lInformation;
    }

    [Fact]
    public void ReadsCardsCaptainsAndAbilitiesFromTheFiles()
    {
        C_CardsInformation lInformation = Load();
        // Only the two cards of Cards.xml are counted; the captain is reached through GetCaptain.
        Assert.Equal(2, lInformation.GetTotalCards());
        C_Card lGuard = lInformation.GetCard(1);
        Assert.Equal("Guard", lGuard.GetCardName());
        Assert.Equal(6, lGuard.GetCurrentLife());
        Assert.Equal(EAbilities.Protect, lGuard.GetAbilities()[0].sAbility);
        Assert.True(lInformation.GetCard(2).GetCardFoil());
        C_Card lCaptain = lInformation.GetCaptain(3);
        Assert.Equal(ECardType.Captain, lCaptain.GetCardType());
        Assert.Equal(EWhenAbilitiesGetFired.CreatureEnterGame, lCaptain.GetAbilities()[0].sAbilityTiming);
    }

    [Fact]
    public void EasingStepsLinesSinesAndPowersFromZeroToOne()
    {
        // A step stays at 0 below the middle and jumps to 1 at 0.5.
        Assert.Equal(new[] { 0f, 1f }, new[] { Easing.EaseInOut(0.49, EasingType.Step), Easing.EaseInOut(0.5, EasingType.Step) });
        // Linear gives the input back, and 1.7 gives 1, the curve's end.
        Assert.Equal(new[] { 0.25f, 1f }, new[] { Easing.EaseInOut(0.25, EasingType.Linear), Easing.EaseInOut(1.7, EasingType.Linear) });
        // At 0.25 the sine curve gives 0.5 minus half of cos(pi/4), about 0.1464, compared to four
        // decimal places.
        Assert.Equal(0.5f - (float)System.Math.Cos(System.Math.PI / 4) / 2f, Easing.EaseInOut(0.25, EasingType.Sine), 4);
        // Quadratic at 0.25 gives 2 times 0.25 squared, 0.125, and at 0.75 the mirror value 1
        // minus 0.125.
        Assert.Equal(new[] { 0.125f, 0.875f }, new[] { Easing.EaseInOut(0.25, EasingType.Quadratic), Easing.EaseInOut(0.75, EasingType.Quadratic) });
    }
}
