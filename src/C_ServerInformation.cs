using System;
using System.Collections.Generic;
using UnityEngine;

public class C_ServerInformation
{
    public List<string> lLoggedPlayers;

    public Dictionary<string, string> lIPToPlayerString;

    public void InitializeServerInformation()
    {
        lLoggedPlayers = new List<String>();
        lIPToPlayerString = new Dictionary<string, string>();
    }

    public bool IsLoggedPlayer(string aPlayerToCheck)
    {
        for (int i = 0; i < lLoggedPlayers.Count; ++i)
        {

            if (lLoggedPlayers[i] == aPlayerToCheck)
            {
                return true;
            }
        }

        return false;
    }

    public void RemovePlayer(string aPlayerToRemove, NetworkPlayer aPlayer)
    {
        lLoggedPlayers.Remove(aPlayerToRemove);
        lIPToPlayerString.Remove(aPlayer.ipAddress);
    }

    public void AddPlayer(string aPlayerToAdd, NetworkPlayer aPlayer)
    {
        if (!lLoggedPlayers.Contains(aPlayerToAdd))
        {
            lLoggedPlayers.Add(aPlayerToAdd);
            lIPToPlayerString.Add(aPlayer.ipAddress, aPlayerToAdd);
        }
        else
        {
        }
    }

    public string GetPlayerFromNetworkPlayer(NetworkPlayer aNetworkPlayer)
    {
        string lTempString;
        lTempString = lIPToPlayerString[aNetworkPlayer.ipAddress];

        return lTempString;
    }
}
