/*
 * Holds one quest's data in private fields behind getter and setter pairs: texts, an enemy deck
 * string, an objective, a faction, three reward slots, an enemy captain, two usable captains, an
 * energy cost and a last-quest flag. C_QuestInformation creates each instance and calls
 * InitializeStructs first. It then fills the fields one setter at a time as it reads the XML, and
 * SetQuestValues offers most of them in one call. The objective and the rewards are structs, so
 * setters copy their fields in and getters hand back copies.
 */
using UnityEngine;

//*************************************************
//  Description:    Holds the information and gives access to info about the quest,
//                  the basic question type is what is displayed in much of the UI, like the quest log
//                  and some other things
//*************************************************
public class C_Quest
{
    //Information about Quest

    //Quest Title/Name/Link
    private string mQuestName;

    //Total maximum is 20 words/Whatever fits
    private string mQuestDescription;

    //Title of the Quest
    private string mQuestTitle;

    //Enemies that will be on the card, class types
    //Alenia.5.NormalE, Alenit.6.BaseE, Alenia.5.FiendE
    private string mQuestEnemyDeck;

    //Goal of the quest
    private EQuestType mQuestObjective;

    //The faction of the quest
    private ECardFaction mQuestFaction;

    //Quest reward
    private EQuestReward mQuestReward1;
    /// <summary>
    /// The three reward slots are addressed only through SetQuestReward and GetQuestReward, by the
    /// numbers 1, 2 and 3.
    /// </summary>
    private EQuestReward mQuestReward2;
    private EQuestReward mQuestReward3;

    //The quest enemy captain, with the ID of that captain
    private EQuestCaptain mQuestEnemyCaptain;

    //The captains that can be used in battle
    private ECaptain mUsableCaptain1;

    /// <summary>
    /// DefaultValues sets this to ECaptain.None, so a loaded quest with no second captain keeps
    /// None.
    /// </summary>
    private ECaptain mUsableCaptain2;

    //Quest cost
    private int mQuestEnergyCost;

    //Quest ID
    private string mQuestId = "-1";

    //Marks the last quest
    private bool mLastQuest;

    public C_Quest()
    {
    }

    #region SetValues

    /// <summary>
    /// Rewards go to slots 1, 2 and 3 in argument order. The energy cost and the last-quest flag
    /// are not among the arguments, so they keep their current values.
    /// </summary>
    public void SetQuestValues(string aQuestName, string aQuestTitle, string aQuestId, string aQuestDescription, string aQuestEnemyDeck,
                               EQuestType aQuestObjective, ECardFaction aQuestFaction, EQuestReward aQuestReward1,
                               EQuestReward aQuestReward2, EQuestReward aQuestReward3, EQuestCaptain aQuestEnemyCaptain,
                               ECaptain aQuestUsableCaptain1, ECaptain aQuestUsableCaptain2)
    {
        SetQuestID(aQuestId);
        SetQuestDescription(aQuestDescription);
        SetQuestObjective(aQuestObjective);
        SetQuestFaction(aQuestFaction);
        SetQuestReward(aQuestReward1, 1);
        SetQuestReward(aQuestReward2, 2);
        SetQuestReward(aQuestReward3, 3);
        SetQuestTitle(aQuestTitle);
        SetQuestEnemyDeck(aQuestEnemyDeck);
        SetQuestEnemyCaptain(aQuestEnemyCaptain);
        SetQuestUsableCaptain1(aQuestUsableCaptain1);
        SetQuestUsableCaptain2(aQuestUsableCaptain2);
    }

    /// <summary>
    /// Resets the objective and all three rewards to zeroed structs, then applies DefaultValues.
    /// C_QuestInformation calls this before reading any child element, so a field absent from the
    /// file keeps these values.
    /// </summary>
    public void InitializeStructs()
    {
        mQuestObjective = new EQuestType();
        mQuestReward1 = new EQuestReward();
        mQuestReward2 = new EQuestReward();
        mQuestReward3 = new EQuestReward();

        DefaultValues();
    }

    /// <summary>
    /// Only the second captain and the last-quest flag get explicit values here. The ID keeps its
    /// initial "-1" until SetQuestID runs.
    /// </summary>
    public void DefaultValues()
    {
        mUsableCaptain2 = ECaptain.None;
        mLastQuest = false;
    }

    public void SetLastQuest(bool aLastQuest)
    {
        mLastQuest = aLastQuest;
    }

    public bool GetLastQuest()
    {
        return mLastQuest;
    }

    public void SetQuestEnemyCaptain(EQuestCaptain aEnemyCaptain)
    {
        mQuestEnemyCaptain = aEnemyCaptain;
    }

    public EQuestCaptain GetQuestEnemyCaptain()
    {
        return mQuestEnemyCaptain;
    }

    public void SetQuestEnemyDeck(string aEnemyDeck)
    {
        mQuestEnemyDeck = aEnemyDeck;
    }

    public string GetQuestEnemyDeck()
    {
        return mQuestEnemyDeck;
    }

    public void SetQuestTitle(string aQuestTitle)
    {
        mQuestTitle = aQuestTitle;
    }

    public string GetQuestTitle()
    {
        return mQuestTitle;
    }

    public void SetQuestObjective(EQuestType aQuestObjective)
    {
        mQuestObjective.sQuestObjective = aQuestObjective.sQuestObjective;
        mQuestObjective.sQuestLevel = aQuestObjective.sQuestLevel;
    }

    public EQuestType GetQuestObjective()
    {
        return mQuestObjective;
    }

    public void SetQuestFaction(ECardFaction aQuestFaction)
    {
        mQuestFaction = aQuestFaction;
    }

    public ECardFaction GetQuestFaction()
    {
        return mQuestFaction;
    }

    /// <summary>
    /// Copies the three reward fields into slot 1, 2 or 3. Any other number matches none of the
    /// checks and changes nothing, so aRewardNumber 0 or 4 is ignored.
    /// </summary>
    public void SetQuestReward(EQuestReward aQuestReward, int aRewardNumber)
    {
        if (aRewardNumber == 1)
        {
            mQuestReward1.sQuestReward = aQuestReward.sQuestReward;
            mQuestReward1.sRewardLevel = aQuestReward.sRewardLevel;
            mQuestReward1.sQuestRewardName_OnlyForCards = aQuestReward.sQuestRewardName_OnlyForCards;
        }
        if (aRewardNumber == 2)
        {
            mQuestReward2.sQuestReward = aQuestReward.sQuestReward;
            mQuestReward2.sRewardLevel = aQuestReward.sRewardLevel;
            mQuestReward2.sQuestRewardName_OnlyForCards = aQuestReward.sQuestRewardName_OnlyForCards;
        }
        if (aRewardNumber == 3)
        {
            mQuestReward3.sQuestReward = aQuestReward.sQuestReward;
            mQuestReward3.sRewardLevel = aQuestReward.sRewardLevel;
            mQuestReward3.sQuestRewardName_OnlyForCards = aQuestReward.sQuestRewardName_OnlyForCards;
        }
    }

    /// <summary>
    /// Unlike the setter, this maps any number other than 1 or 2 to the last branch, so 0 or 4
    /// returns reward 3. The struct is returned by value, so editing the result leaves the quest
    /// unchanged.
    /// </summary>
    public EQuestReward GetQuestReward(int aRewardNumber)
    {
        if (aRewardNumber == 1)
        {
            return mQuestReward1;
        }
        else if (aRewardNumber == 2)
        {
            return mQuestReward2;
        }
        else
        {
            return mQuestReward3;
        }
    }

    public void SetQuestID(string aQuestID)
    {
        mQuestId = aQuestID;
    }

    public string GetQuestID()
    {
        return mQuestId;
    }

    public void SetQuestDescription(string aQuestDescription)
    {
        mQuestDescription = aQuestDescription;
    }

    public string GetQuestDescription()
    {
        return mQuestDescription;
    }

    public void SetQuestUsableCaptain1(ECaptain aQuestUsableCaptain)
    {
        mUsableCaptain1 = aQuestUsableCaptain;
    }

    public ECaptain GetQuestUsableCaptain1()
    {
        return mUsableCaptain1;
    }

    public void SetQuestUsableCaptain2(ECaptain aQuestUsableCaptain)
    {
        mUsableCaptain2 = aQuestUsableCaptain;
    }

    public ECaptain GetQuestUsableCaptain2()
    {
        return mUsableCaptain2;
    }

    /// <summary>
    /// Starts at 0 and changes only through SetQuestEnergyCost.
    /// </summary>
    public int GetQuestEnergyCost()
    {
        return mQuestEnergyCost;
    }

    public void SetQuestEnergyCost(int aQuestEnergyCost)
    {
        mQuestEnergyCost = aQuestEnergyCost;
    }

    #endregion
}
