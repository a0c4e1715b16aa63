/// <summary>
/// Describes one quest reward as a reward type, a level and a name string.
/// </summary>
public struct EQuestReward
{
    public ERewardType sQuestReward;
    public int sRewardLevel;
    public string sQuestRewardName_OnlyForCards;
}
