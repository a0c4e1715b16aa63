/*
 * Stores account data for each player as an XML file through a C_DatabaseWrapper, adding a fixed
 * suffix to each given name, so InitializeDatabase must run before any other call.
 * GetSerializedPlayerDeck chains three steps: loading the file text, deserializing it and picking
 * the selected deck.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class C_Database
{
	private const string cAccountDataSuffix = "_AccountData.xml";
	private C_DatabaseWrapper mDatabaseWrapper;

	public C_Database()
	{

	}

	public void InitializeDatabase( string aFileLocation)
	{
		mDatabaseWrapper = new C_DatabaseWrapper();
		mDatabaseWrapper.InitializeWrapper(aFileLocation);
	}

	public string GetPlayerStringStoredData(string aFileName)
	{
		return mDatabaseWrapper.LoadXML (aFileName + cAccountDataSuffix);
	}

	public C_ClientAccountStorage GetClientAccountStorage(string aAccountStorage)
	{
		return mDatabaseWrapper.DeserializeAccountStorage(aAccountStorage);
	}


	public void WriteData(string aFileName, C_ClientAccountStorage aDataToWrite)
	{
		mDatabaseWrapper.CreateXML(aFileName + cAccountDataSuffix, aDataToWrite);
	}


	
	public bool CheckExists(string aFileName)
	{
		return mDatabaseWrapper.ExistsFile (aFileName + cAccountDataSuffix);
	}

	public void CopyPlayerDeck(List<C_Card> aDeck, NetworkPlayer aPlayer)
	{

	}

	/// <summary>
	/// For player "P1" this reads "P1_AccountData.xml". Empty file content, a null deserialized
	/// result or a selected deck outside 1 to 5 all give string.Empty.
	/// </summary>
	public string GetSerializedPlayerDeck(string aPlayer)
	{		
		string tDatabaseStorage = GetPlayerStringStoredData(aPlayer);
		
		if(tDatabaseStorage != string.Empty)
		{
			C_ClientAccountStorage tLocalClient = GetClientAccountStorage(tDatabaseStorage);
			
			if(tLocalClient !=null)
			{
				// The five deck slots are separate fields, so the selection number picks one, e.g.
				// mSelectedDeck 3 returns mDeck3.
				switch(tLocalClient.mAccount.mSelectedDeck)
				{
				case 1:
					return tLocalClient.mAccount.mDeck1;
				case 2:
					return tLocalClient.mAccount.mDeck2;
				case 3:
					return tLocalClient.mAccount.mDeck3;
				case 4:
					return tLocalClient.mAccount.mDeck4;
				case 5:
					return tLocalClient.mAccount.mDeck5;
				}
			}			
		}
		else
		{

		}

		return string.Empty;
	}
}
