/*
 * Loads tutorial steps from one XML file into three dictionaries keyed by step ID: body text, the
 * object to point at, and a full C_TutorialStep. Initialize must run first, since it creates the
 * dictionaries and fills them through ReadAll; the getters then look steps up by ID. The text and
 * object lookups return string.Empty for unknown IDs, while GetTutorialStep throws.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class C_TutorialInformation : MonoBehaviour 
{	
	private Dictionary<int, string> mTutorialDictionary;
	private Dictionary<int, string> mTutorialStepObject;
	private Dictionary<int, C_TutorialStep> mTutorialStepDictionary;

	// Tutorial info location
	private string mTutorialLocation;

	// Tutorial file to read
	private string mTutorialFile = "Tutorial.xml";

	/// <summary>
	/// aTutorialLocation is prefixed directly to the file name, so it must end with a path separator.
	/// </summary>
	public void Initialize(string aTutorialLocation)
	{
		mTutorialDictionary = new Dictionary<int, string>();
		mTutorialStepObject = new Dictionary<int, string> ();
		mTutorialStepDictionary = new Dictionary<int, C_TutorialStep> ();
		// Set the location
		mTutorialLocation = aTutorialLocation;

		// Read all tutorial steps
		ReadAll( mTutorialDictionary, mTutorialFile);

		DebugLoadedTutorialInfo();
	}

	private void ReadAll( Dictionary<int, string>aDictionaryToAdd, string aFile)
	{
		string tFinalPath = mTutorialLocation + aFile;
		XmlDocument tXmlDoc = new XmlDocument();
		tXmlDoc.XmlResolver = null;
		
		// In the editor and desktop builds the file is read from disk; a missing file is skipped and
		// the document stays empty, giving zero steps.
		if(!Application.isMobilePlatform && !Application.isWebPlayer)
		{
			if (File.Exists (tFinalPath)) {
				tXmlDoc.Load(tFinalPath);
			}
			
		}

		if (Application.isMobilePlatform)
		{
			// Resources.Load takes a path without an extension, so "Tutorial.xml" becomes
			// "Tutorial", and the asset's text is parsed as XML.
			aFile = aFile.Replace(".xml",string.Empty);
			TextAsset textAsset = (TextAsset) Resources.Load (aFile, typeof(TextAsset));
			tXmlDoc.LoadXml(textAsset.text);
		}

		if(Application.isWebPlayer)
		{
			aFile = aFile.Replace(".xml",string.Empty);
			TextAsset textAsset = (TextAsset) Resources.Load (aFile, typeof(TextAsset));
			tXmlDoc.LoadXml(textAsset.text);
		}

		// Each "Text" element anywhere in the document becomes one step; when no file was loaded,
		// the list is empty.
		XmlNodeList tTextNodeList = tXmlDoc.GetElementsByTagName("Text");

		// Create tutorial step
		foreach (XmlNode rXmlNode in tTextNodeList)
		{
			XmlNodeList tStepInfoList = rXmlNode.ChildNodes;
			C_TutorialStep tTutorialStep = new C_TutorialStep();
			tTutorialStep.SetUpDefaultValues();
					
			// These defaults stand when a child is absent: a step with no xID is stored under ID
			// 0, and a missing body or target is stored as an empty string.
			int tStepID = 0;
			string tStepText = string.Empty;
			string tObjectToPoint = string.Empty;

			foreach (XmlNode tStepInfoNode in tStepInfoList) 
			{
				// Children are matched by exact element name and unknown names are ignored.
				// int.Parse, Enum.Parse and bool.Parse throw on malformed values, and the
				// exception leaves Initialize with only the steps added before it.
				if(tStepInfoNode.Name == "xID")
				{
					tStepID = int.Parse(tStepInfoNode.InnerText);
					tTutorialStep.SetStepId(tStepID);
				}

				if(tStepInfoNode.Name == "xBody")
				{
					tTutorialStep.SetText(tStepInfoNode.InnerText);
					tStepText = tStepInfoNode.InnerText;
				}
				if(tStepInfoNode.Name == "xGameObjectToPoint")
				{
					tTutorialStep.SetObjectToPoint(tStepInfoNode.InnerText);
					tObjectToPoint = tStepInfoNode.InnerText;
				}
				if (tStepInfoNode.Name == "xActivateTutorialObject")
				{
					tTutorialStep.SetObjectTutorialToActivate(tStepInfoNode.InnerText);
				}
				if (tStepInfoNode.Name == "xDeactivateTutorialObject")
				{
					tTutorialStep.SetObjectTutorialToDeactivate(tStepInfoNode.InnerText);
				}
				if (tStepInfoNode.Name == "xReleaseCollider")
				{
					tTutorialStep.SetObjectToActivateCollider(tStepInfoNode.InnerText);
				}
				if (tStepInfoNode.Name == "xNextStepChangeState")
				{
					// The text must be an EGameState member name, and this Enum.Parse overload is
					// case-sensitive.
					tTutorialStep.SetGameStateToLockUntil((EGameState)System.Enum.Parse(typeof(EGameState), tStepInfoNode.InnerText));
				}
				if (tStepInfoNode.Name == "xShowQuestSpeech")
				{
					tTutorialStep.SetShowQuestSpeech(bool.Parse(tStepInfoNode.InnerText));
				}
				if (tStepInfoNode.Name == "xChangeStateWhenButtonPressed")
				{
					tTutorialStep.SetButtonToChangeStateWhenPressed(tStepInfoNode.InnerText);
				}
				if (tStepInfoNode.Name == "xLockColliders")
				{
					// Each xGameObject child names one object whose collider is locked; other
					// child elements are skipped.
					XmlNodeList tCollidersInfoList = tStepInfoNode.ChildNodes;
					foreach (XmlNode tColliderInfoNode in tCollidersInfoList) 
					{
						if(tColliderInfoNode.Name == "xGameObject")
						{
							tTutorialStep.SetObjectToDeactivateCollider(tColliderInfoNode.InnerText);
						}
					}
				}
				// Works like xLockColliders, but each named object's collider is released through
				// the same setter as a single xReleaseCollider entry.
				if (tStepInfoNode.Name == "xReleaseColliders")
				{
					XmlNodeList tCollidersInfoList = tStepInfoNode.ChildNodes;
					foreach (XmlNode tColliderInfoNode in tCollidersInfoList) 
					{
						if(tColliderInfoNode.Name == "xGameObject")
						{
							tTutorialStep.SetObjectToActivateCollider(tColliderInfoNode.InnerText);
						}
					}
				}
			}
			// Dictionary.Add throws on a repeated key, so two steps sharing an xID, or two without
			// one, stop loading at the second.
			mTutorialDictionary.Add(tStepID, tStepText);
			mTutorialStepObject.Add(tStepID, tObjectToPoint);
			mTutorialStepDictionary.Add(tStepID, tTutorialStep);
		}

	}

	public void DebugLoadedTutorialInfo()
	{
		for (int iCounter = 1; iCounter <= mTutorialDictionary.Count; iCounter++) 
		{

		}
	}

	public string GetTutorialText(int aTextId)
	{
		if (mTutorialDictionary.ContainsKey(aTextId))
		{
			return mTutorialDictionary[aTextId];
		}
		return string.Empty;
	}

	public string GetStepObject(int aTextId)
	{
		if (mTutorialStepObject.ContainsKey(aTextId))
		{
			return mTutorialStepObject[aTextId];
		}
		return string.Empty;
	}

	public C_TutorialStep GetTutorialStep(int aTutorialId)
	{
		// Unlike the other getters this has no key check, so an unknown ID throws
		// KeyNotFoundException.
		return mTutorialStepDictionary[aTutorialId];
	}
}
