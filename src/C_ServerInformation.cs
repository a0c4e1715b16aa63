/*
 * Tracks which usernames are logged in on the server and which IP address each came from.
 * AddPlayer and RemovePlayer keep the list and the IP map in step. InitializeServerInformation
 * must run before any other call because it creates both collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class C_ServerInformation
{
    public List<string> mLoggedPlayers;

    public Dictionary<string, string> mIPToPlayerString;

    public void InitializeServerInformation()
    {
        mLoggedPlayers = new List<String>();
        mIPToPlayerString = new Dictionary<string, string>();
    }

    public bool IsLoggedPlayer(string aPlayerToCheck)
    {
        // Linear scan with ordinal string equality; an empty list returns false.
        for (int i = 0; i < mLoggedPlayers.Count; ++i)
        {

            if (mLoggedPlayers[i] == aPlayerToCheck)
            {
                return true;
            }
        }

        return false;
    }

    public void RemovePlayer(string aPlayerToRemove, NetworkPlayer aPlayer)
    {
        mLoggedPlayers.Remove(aPlayerToRemove);
        mIPToPlayerString.Remove(aPlayer.ipAddress);
    }

    public void AddPlayer(string aPlayerToAdd, NetworkPlayer aPlayer)
    {
        // A username already in the list is ignored, so its first IP mapping is kept; Add throws
        // if the IP is already mapped to another username.
        if (!mLoggedPlayers.Contains(aPlayerToAdd))
        {
            mLoggedPlayers.Add(aPlayerToAdd);
            mIPToPlayerString.Add(aPlayer.ipAddress, aPlayerToAdd);
        }
        else
        {
        }
    }

    public string GetPlayerFromNetworkPlayer(NetworkPlayer aNetworkPlayer)
    {
        // Throws KeyNotFoundException for an IP that was never added.
        return mIPToPlayerString[aNetworkPlayer.ipAddress];
    }
}
