/*
 * Loads every quest from one XML file into a dictionary and serves lookups from it. Initialize
 * creates the dictionary, stores the folder path and calls ReadAll. ReadAll takes the file from
 * disk on desktop and in the editor, or from a Resources text asset on mobile and in the web
 * player. Each Quest element becomes a C_Quest: its child elements are matched by name and passed
 * to that quest's setters. The quest is then stored under its ID joined with its faction name, and
 * GetQuest falls back to the "1Alenia" entry for an unknown key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

//*************************************************
//  Description:    A class that handles all the information about the quest
//*************************************************
public class C_QuestInformation : MonoBehaviour
{
    //List of all the quests
    private Dictionary<string, C_Quest> mQuestList;

    //The location of the folder where the quest info is stored
    private string mQuestLocation;

    //The name of the file where the quest info is stored
    private string mQuestFile = "QuestData.xml";

    public C_QuestInformation()
    {
    }

    #region Initialize

    /// <summary>
    /// Initializes the quest given IDs and such stuff
    /// </summary>
    /// <param name="aQuestLocation">File</param>
    public void Initialize(string aQuestLocation)
    {
        // A fresh dictionary on each call means that calling Initialize again reloads from scratch
        // rather than hitting duplicate keys.
        mQuestList = new Dictionary<string, C_Quest>();

        mQuestLocation = aQuestLocation;

        ReadAll(mQuestList, mQuestFile);

        DebugLoadedQuests();
    }

    //Reads the file
    private void ReadAll(Dictionary<string, C_Quest> aDictionaryToAdd, string aFile)
    {
        // The folder and file name are joined with no separator, so "Data/" gives
        // "Data/QuestData.xml" but "Data" gives "DataQuestData.xml".
        string lPath = mQuestLocation + aFile;
        XmlDocument lXMLDocument = new XmlDocument();
        // A null XmlResolver stops the document from resolving external resources, such as a DTD
        // named in the file.
        lXMLDocument.XmlResolver = null;

        // In the editor and desktop builds the file is read from disk only if it exists; otherwise
        // the document stays empty and no quests load.
        if (!Application.isMobilePlatform && !Application.isWebPlayer && File.Exists(lPath))
        {
            lXMLDocument.Load(lPath);
        }

        // Resources.Load takes the asset name without its extension, so "QuestData.xml" becomes
        // "QuestData". It returns null when no asset matches, and reading lText.text then throws.
        if (Application.isMobilePlatform)
        {
            aFile = aFile.Replace(".xml", string.Empty);
            TextAsset lText = Resources.Load(aFile) as TextAsset;
            lXMLDocument.LoadXml(lText.text);
        }

        if (Application.isWebPlayer)
        {
            aFile = aFile.Replace(".xml", string.Empty);
            TextAsset lText = Resources.Load(aFile) as TextAsset;
            lXMLDocument.LoadXml(lText.text);
        }

        XmlNodeList lNodeList = lXMLDocument.GetElementsByTagName("Quest");

        foreach (XmlNode lNode in lNodeList)
        {
            XmlNodeList lChildList = lNode.ChildNodes;
            C_Quest lQuest = new C_Quest();

            lQuest.InitializeStructs();

            // Names are matched exactly and case-sensitively, and unknown children are skipped. If
            // a name appears twice, the later value overwrites the earlier one.
            foreach (XmlNode lChild in lChildList)
            {
                if (lChild.Name == "xQuestTitle")
                {
                    lQuest.SetQuestTitle(lChild.InnerText);
                }

                if (lChild.Name == "xID")
                {
                    lQuest.SetQuestID(lChild.InnerText);
                }

                if (lChild.Name == "xText")
                {
                    lQuest.SetQuestDescription(lChild.InnerText);
                }

                if (lChild.Name == "xEnemyDeck")
                {
                    lQuest.SetQuestEnemyDeck(lChild.InnerText);
                }

                if (lChild.Name == "xFaction")
                {
                    // Enum.Parse accepts an exact, case-sensitive member name or a numeric string
                    // and throws on anything else. That ends the load, and only the quests already
                    // added stay in the dictionary.
                    lQuest.SetQuestFaction((ECardFaction)Enum.Parse(typeof(ECardFaction), lChild.InnerText));
                }

                if (lChild.Name == "xEnemyCaptain")
                {
                    lQuest.SetQuestEnemyCaptain((EQuestCaptain)Enum.Parse(typeof(EQuestCaptain), lChild.InnerText));
                }

                if (lChild.Name == "xQuestCaptain1")
                {
                    lQuest.SetQuestUsableCaptain1((ECaptain)Enum.Parse(typeof(ECaptain), lChild.InnerText));
                }

                if (lChild.Name == "xQuestCaptain2")
                {
                    lQuest.SetQuestUsableCaptain2((ECaptain)Enum.Parse(typeof(ECaptain), lChild.InnerText));
                }

                if (lChild.Name == "xEnergyCost")
                {
                    // int.Parse throws on empty text, unlike the reward level below, whose parsing
                    // is skipped when the text is empty.
                    lQuest.SetQuestEnergyCost(int.Parse(lChild.InnerText));
                }

                if (lChild.Name == "xLastQuest")
                {
                    // bool.Parse accepts "true" or "false" in any case and throws on other text
                    // such as "1".
                    lQuest.SetLastQuest(bool.Parse(lChild.InnerText));
                }

                if (lChild.Name == "xType")
                {
                    XmlNodeList lQuestTypeNodes = lChild.ChildNodes;
                    // Defaults of DefeatEnemy and level 0 fill in whichever of the two children is
                    // missing. A quest without xType keeps the zeroed objective from
                    // InitializeStructs.
                    EQuestType lQuestObjective;
                    lQuestObjective.sQuestObjective = EQuestObjective.DefeatEnemy;
                    lQuestObjective.sQuestLevel = 0;

                    foreach (XmlNode lTypeNode in lQuestTypeNodes)
                    {
                        if (lTypeNode.Name == "xQuestObjective")
                        {
                            lQuestObjective.sQuestObjective = (EQuestObjective)Enum.Parse(typeof(EQuestObjective), lTypeNode.InnerText);
                        }
                        if (lTypeNode.Name == "xQuestLevel")
                        {
                            lQuestObjective.sQuestLevel = int.Parse(lTypeNode.InnerText);
                        }
                    }
                    lQuest.SetQuestObjective(lQuestObjective);
                }

                if (lChild.Name == "xReward1")
                {
                    XmlNodeList lQuestRewardNodes = lChild.ChildNodes;
                    EQuestReward lQuestReward;
                    // Each reward starts as Gold, level 0 and an empty name. An empty xRewardLevel
                    // is skipped and keeps level 0.
                    lQuestReward.sQuestReward = ERewardType.Gold;
                    lQuestReward.sRewardLevel = 0;
                    lQuestReward.sQuestRewardName_OnlyForCards = string.Empty;

                    foreach (XmlNode lRewardNode in lQuestRewardNodes)
                    {
                        if (lRewardNode.Name == "xRewardType")
                        {
                            lQuestReward.sQuestReward = (ERewardType)Enum.Parse(typeof(ERewardType), lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardLevel" && lRewardNode.InnerText != string.Empty)
                        {
                            lQuestReward.sRewardLevel = int.Parse(lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardName")
                        {
                            lQuestReward.sQuestRewardName_OnlyForCards = lRewardNode.InnerText;
                        }
                    }
                    lQuest.SetQuestReward(lQuestReward, 1);
                }

                if (lChild.Name == "xReward2")
                {
                    XmlNodeList lQuestRewardNodes = lChild.ChildNodes;
                    EQuestReward lQuestReward;
                    lQuestReward.sQuestReward = ERewardType.Gold;
                    lQuestReward.sRewardLevel = 0;
                    lQuestReward.sQuestRewardName_OnlyForCards = string.Empty;

                    foreach (XmlNode lRewardNode in lQuestRewardNodes)
                    {
                        if (lRewardNode.Name == "xRewardType")
                        {
                            lQuestReward.sQuestReward = (ERewardType)Enum.Parse(typeof(ERewardType), lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardLevel" && lRewardNode.InnerText != string.Empty)
                        {
                            lQuestReward.sRewardLevel = int.Parse(lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardName")
                        {
                            lQuestReward.sQuestRewardName_OnlyForCards = lRewardNode.InnerText;
                        }
                    }
                    lQuest.SetQuestReward(lQuestReward, 2);
                }

                if (lChild.Name == "xReward3")
                {
                    XmlNodeList lQuestRewardNodes = lChild.ChildNodes;
                    EQuestReward lQuestReward;
                    lQuestReward.sQuestReward = ERewardType.Gold;
                    lQuestReward.sRewardLevel = 0;
                    lQuestReward.sQuestRewardName_OnlyForCards = string.Empty;

                    foreach (XmlNode lRewardNode in lQuestRewardNodes)
                    {
                        if (lRewardNode.Name == "xRewardType")
                        {
                            lQuestReward.sQuestReward = (ERewardType)Enum.Parse(typeof(ERewardType), lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardLevel" && lRewardNode.InnerText != string.Empty)
                        {
                            lQuestReward.sRewardLevel = int.Parse(lRewardNode.InnerText);
                        }
                        if (lRewardNode.Name == "xRewardName")
                        {
                            lQuestReward.sQuestRewardName_OnlyForCards = lRewardNode.InnerText;
                        }
                    }
                    lQuest.SetQuestReward(lQuestReward, 3);
                }
            }

            // The key is the ID text followed by the faction name, so ID "3" with faction Kaar
            // gives "3Kaar", and one ID may appear once per faction. Add throws on a repeated key,
            // and a quest without xID uses "-1".
            aDictionaryToAdd.Add(lQuest.GetQuestID() + lQuest.GetQuestFaction().ToString(), lQuest);
        }
    }

    public void DebugLoadedQuests()
    {
    }

    public C_Quest GetQuest(string aQuestId)
    {
        if(mQuestList.ContainsKey(aQuestId))
        {
            return mQuestList[aQuestId];
        }

        // An unknown key returns the "1Alenia" quest. If that key is missing too, the indexer
        // throws KeyNotFoundException.
        return mQuestList["1Alenia"];
    }

    #endregion
}
