/*
 * Holds plain data structs for account state, news items, account warnings and ladder rows.
 */
using UnityEngine;

/// <summary>
/// The attribute lets Unity serialize this struct's public fields, for example when it is a field
/// of a serialized object; the other structs here lack it.
/// </summary>
[System.Serializable]
public struct S_UserInformation
{
    public int sGolds;
    public int sEssences;
    public int sLevel;
    public int sLevelPoints;
    public string sName;
    public int sEnergyAct;
    public int sEnergyMax;
    public float sTimerToHaveEnergy;
    public float sLastTimeEnergy;
    public int sMMR;
}

public struct SNewsStruct
{
    public string sTitle;
    public string sBody;
}

public struct SAccountWarning
{
    public int sLevel;
    public EWarningType sWarning;
    public string sWarningTitle;
    public string sWarningBodyText;
    public string sWarningExtraText;
    public string sWarningSpriteName;
    public string sWarningButtonText;
    public string sInboxToClaim;
}

/// <summary>
/// Values count from Attack at 0 in declaration order.
/// </summary>
public enum EWarningType { Attack, ReceivedGold, ReceivedBooster, ReceivedEssence, WonCard, Gift, GeneralReward, Info}

public struct SPlayerLadderStruct
{
    public int sPosition;
    public string sPlayerName;
    public int sPoints;
    public int sLevel;
}
