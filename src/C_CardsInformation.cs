/*
 * Loads three card catalogs from XML into dictionaries keyed by card id and serves lookups from
 * them. Initialize must run first. It creates the dictionaries and passes each one through
 * ReadAll, which parses every Card element into a C_Card, adds its abilities and copies base
 * values into current ones. Main cards, tokens and captains share one parser but are stored and
 * looked up separately. GetCardWithFilters returns a main card only when it passes a faction or
 * cost test.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class C_CardsInformation : MonoBehaviour {

    /// <summary>
    /// Keyed by each card's parsed xID value.
    /// </summary>
    Dictionary<int, C_Card> mCardList;
    Dictionary<int, C_Card> mTokenList;
    Dictionary<int, C_Card> mCaptainList;

    private string mCardLocation;

    private string mCardFile = "Cards.xml";
    private string mTokenFile = "Tokens.xml";
    private string mCaptainFile = "Captains.xml";

    /// <summary>
    /// aCardLocation is joined to each file name with no separator added, so it must end in one:
    /// "Data/" gives "Data/Cards.xml". Calling Initialize again builds fresh dictionaries in place
    /// of the earlier ones.
    /// </summary>
    public void Initialize(string aCardLocation) {
        mCardList = new Dictionary<int, C_Card>();
        mTokenList = new Dictionary<int, C_Card>();
        mCaptainList = new Dictionary<int, C_Card>();
        mCardLocation = aCardLocation;

        ReadAll(mCardList, mCardFile);
        ReadAll(mTokenList, mTokenFile);
        ReadAll(mCaptainList, mCaptainFile);
        DebugLoadedCards();
    }

    public Dictionary<int, C_Card> GetAllCards() {
        return mCardList;
    }
    /// <summary>
    /// In the editor and desktop builds the file is read from disk by path. On mobile and web player
    /// it is instead a Resources TextAsset named without the .xml extension. When the file is
    /// missing on disk, the document stays empty and nothing is added. A missing resource on mobile
    /// or web player throws on lTextFile.text.
    /// </summary>
    private void ReadAll(Dictionary<int, C_Card> aDictionaryToAdd, string aFile) {
        string lFinalPath = mCardLocation + aFile;
        XmlDocument lXmlDocument = new XmlDocument();
        // With no resolver, loading fetches no external DTDs or entities.
        lXmlDocument.XmlResolver = null;

        if (!Application.isMobilePlatform && !Application.isWebPlayer && File.Exists(lFinalPath)) {
            lXmlDocument.Load(lFinalPath);
        }

        if (Application.isMobilePlatform) {
            aFile = aFile.Replace(".xml", string.Empty);

            TextAsset lTextFile = (TextAsset)Resources.Load(aFile, typeof(TextAsset));
            lXmlDocument.LoadXml(lTextFile.text);
        }
        if (Application.isWebPlayer) {
            aFile = aFile.Replace(".xml", string.Empty);

            TextAsset lTextFile = (TextAsset)Resources.Load(aFile, typeof(TextAsset));
            lXmlDocument.LoadXml(lTextFile.text);
        }

        XmlNodeList lXmlNodeList;
        // Matches Card elements at any depth in the document, in document order.
        lXmlNodeList = lXmlDocument.GetElementsByTagName("Card");
        foreach (XmlNode lNode in lXmlNodeList) {
            XmlNodeList lCardChild = lNode.ChildNodes;
            C_Card lNewCard = new C_Card();
            lNewCard.InitializeLists();
            // Children are matched by exact element name. Unknown names are skipped, and a
            // repeated element overwrites the earlier value. int.Parse, bool.Parse and the
            // case-sensitive Enum.Parse throw on bad text, which stops the load with the earlier
            // cards already added.
            foreach (XmlNode child in lCardChild) {
                if (child.Name == "xName") {
                    lNewCard.SetCardName(child.InnerText);
                }
                if (child.Name == "xID") {
                    lNewCard.SetCardId(int.Parse(child.InnerText));
                }
                if (child.Name == "xType") {
                    lNewCard.SetCardType((ECardType)System.Enum.Parse(typeof(ECardType), child.InnerText));
                }
                if (child.Name == "xCost") {
                    lNewCard.SetCost(int.Parse(child.InnerText));
                }
                if (child.Name == "xDamage") {
                    lNewCard.SetDamage(int.Parse(child.InnerText));

                }
                if (child.Name == "xLife") {
                    lNewCard.SetLife(int.Parse(child.InnerText));
                }
                if (child.Name == "xFaction") {
                    lNewCard.SetCardFaction((ECardFaction)System.Enum.Parse(typeof(ECardFaction), child.InnerText));
                }
                if (child.Name == "xFoil") {
                    lNewCard.SetCardFoil(bool.Parse(child.InnerText));
                }
                if (child.Name == "xRarity") {
                    lNewCard.SetCardRarity((ECardRarity)System.Enum.Parse(typeof(ECardRarity), child.InnerText));
                }
                if (child.Name == "Abilities") {
                    XmlNodeList lAbilitiesListNodes = child.ChildNodes;
                    foreach (XmlNode abilities in lAbilitiesListNodes) {
                        if (abilities.Name == "xAbility") {
                            // These defaults stay when an xAbility lacks a child: ability None,
                            // level -1 and NormalTiming.
                            EAbilityLevel lAbilityToAdd;
                            lAbilityToAdd.sAbility = EAbilities.None;
                            lAbilityToAdd.sAbilityLevel = -1;
                            lAbilityToAdd.sAbilityTiming = EWhenAbilitiesGetFired.NormalTiming;

                            XmlNodeList lAbilityChild = abilities.ChildNodes;
                            foreach (XmlNode singleAbility in lAbilityChild) {
                                if (singleAbility.Name == "xEffect") {
                                    lAbilityToAdd.sAbility = (EAbilities)System.Enum.Parse(typeof(EAbilities), singleAbility.InnerText);
                                }
                                if (singleAbility.Name == "xLevel") {
                                    lAbilityToAdd.sAbilityLevel = int.Parse(singleAbility.InnerText);
                                }
                                if (singleAbility.Name == "xTiming") {
                                    lAbilityToAdd.sAbilityTiming = (EWhenAbilitiesGetFired)System.Enum.Parse(typeof(EWhenAbilitiesGetFired), singleAbility.InnerText);
                                }
                            }
                            lNewCard.AddAbility(lAbilityToAdd);
                        }
                    }
                }
            }
            // Runs after all children are read, so current cost, damage and life start at the
            // parsed base values.
            lNewCard.SetUpInitialValues();
            // Dictionary.Add throws on a repeated id. That includes two cards with no xID, since
            // both keep -1.
            aDictionaryToAdd.Add(lNewCard.GetCardId(), lNewCard);
        }
    }
    public void DebugLoadedCards() {
    }

    /// <summary>
    /// Looks only in the main card catalog. An unknown id throws KeyNotFoundException.
    /// </summary>
    public C_Card GetCard(int aCardId) {
        return mCardList[aCardId];
    }

    /// <summary>
    /// Returns the card when it passes the filter and null otherwise. ColorBrown maps to Mirya,
    /// ColorRed to Kaar and ColorGreen to Alenia. CostSix accepts 6 or more, while the other cost
    /// filters need an exact match: a cost-7 card passes CostSix but gets null for CostFive. For
    /// listed filters an unknown id throws, and filter values with no case return null.
    /// </summary>
    public C_Card GetCardWithFilters(EFilterType aFilterType, int aCardToGet) {
        switch (aFilterType) {
            case EFilterType.ColorBrown:
            if (mCardList[aCardToGet].GetCardFaction() == ECardFaction.Mirya) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.ColorRed:
            if (mCardList[aCardToGet].GetCardFaction() == ECardFaction.Kaar) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.ColorGreen:
            if (mCardList[aCardToGet].GetCardFaction() == ECardFaction.Alenia) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostFive:
            if (mCardList[aCardToGet].GetCost() == 5) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostFour:
            if (mCardList[aCardToGet].GetCost() == 4) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostOne:
            if (mCardList[aCardToGet].GetCost() == 1) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostSix:
            if (mCardList[aCardToGet].GetCost() >= 6) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostThree:
            if (mCardList[aCardToGet].GetCost() == 3) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostTwo:
            if (mCardList[aCardToGet].GetCost() == 2) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.CostZero:
            if (mCardList[aCardToGet].GetCost() == 0) {
                return mCardList[aCardToGet];
            }
            break;
            case EFilterType.None:
            return mCardList[aCardToGet];
        }
        return null;
    }

    public C_Card GetToken(int aTokenId) {
        return mTokenList[aTokenId];
    }
    public C_Card GetCaptain(int aCaptainID) {
        return mCaptainList[aCaptainID];
    }

    /// <summary>
    /// Counts main cards only, not tokens or captains.
    /// </summary>
    public int GetTotalCards() {
        return mCardList.Count;
    }
}
