/*
 * Holds the data for one tutorial step. This covers its text, the name of an object to point at,
 * and collider objects to enable or disable. It also holds a game state that keeps the step
 * locked, whether the quest speech shows, a button whose press skips the step, and tutorial
 * objects to show or hide. SetUpDefaultValues must run before InitializeTutorialStep or the
 * collider setters, because it creates the two lists they append to.
 */
using System.Collections.Generic;
using UnityEngine;

public class C_TutorialStep
{
	/// <summary>
	/// A step id of -1 and EGameState.None are the unset values left by SetUpDefaultValues.
	/// </summary>
	private int mStepId = -1;
	private string mText = string.Empty;
	private string mGameObjectToPoint;
	private bool mShowQuestSpeech;
	private string mSkipPressingButton;
	private List<string> mGameObjectToActivateCollider;
	private List<string> mGameObjectToDeactivateCollider;	
	private EGameState mLockTutorialUntilThisGameState;
	private string mTutorialObjectToActivate;
	private string mTutorialObjectToDeactivate;

	/// <summary>
	/// Collider names are appended, not replaced, so calling this again on the same step
	/// accumulates entries; the tutorial objects to activate or deactivate are not set here.
	/// </summary>
	public void InitializeTutorialStep(int aStepId, string aText, string aGameObjectToPoint, string aGameObjectToActivateCollider, string aGameObjectToDeactivateCollider, EGameState aLockTutorialUntilThisGameState,  bool aShowQuestSpeech, string aSkipPressingButton)
	{
		mStepId = aStepId;
		mText = aText;
		mGameObjectToPoint = aGameObjectToPoint;
		mGameObjectToActivateCollider.Add(aGameObjectToActivateCollider);
		mGameObjectToDeactivateCollider.Add(aGameObjectToDeactivateCollider);
		mLockTutorialUntilThisGameState = aLockTutorialUntilThisGameState;
		mShowQuestSpeech = aShowQuestSpeech;
		mSkipPressingButton = aSkipPressingButton;
	}

	/// <summary>
	/// Resets every field, creates fresh collider lists and turns the quest speech on by default.
	/// </summary>
	public void SetUpDefaultValues()
	{
		mGameObjectToActivateCollider = new List< string >();
		mGameObjectToDeactivateCollider = new List< string >();
		mText = string.Empty;
		mGameObjectToPoint = string.Empty;
		mStepId = -1;
		mLockTutorialUntilThisGameState = EGameState.None;
		mShowQuestSpeech = true;
		mSkipPressingButton = string.Empty;
		mTutorialObjectToActivate = string.Empty;
		mTutorialObjectToDeactivate = string.Empty;
	}

	public int GetStepId()
	{
		return mStepId;
	}
	
	public void SetStepId(int aStepIdToSet)
	{
		mStepId = aStepIdToSet;
	}

	public string GetText()
	{
		return mText;
	}

	public void SetText(string aText)
	{
		mText = aText;
	}

	public string GetObjectToPoint()
	{
		return mGameObjectToPoint;
	}

	public void SetObjectToPoint(string aObject)
	{
		mGameObjectToPoint = aObject;
	}

	/// <summary>
	/// Returns the stored list itself, so changes made by the caller alter this step.
	/// </summary>
	public List< string > GetObjectToActivateCollider()
	{
		return mGameObjectToActivateCollider;
	}

	/// <summary>
	/// Adds one more name rather than replacing the list.
	/// </summary>
	public void SetObjectToActivateCollider(string aObjectToActivateCollider)
	{
		mGameObjectToActivateCollider.Add(aObjectToActivateCollider);
	}

	public List< string > GetObjectToDeactivateCollider()
	{
		return mGameObjectToDeactivateCollider;
	}

	public void SetObjectToDeactivateCollider(string aObjectToDeactivateCollider)
	{
		mGameObjectToDeactivateCollider.Add(aObjectToDeactivateCollider);
	}

	public EGameState GetGameStateToLockUntil()
	{
		return mLockTutorialUntilThisGameState;
	}

	public void SetGameStateToLockUntil(EGameState aGameStateToLockUntil)
	{
		mLockTutorialUntilThisGameState = aGameStateToLockUntil;
	}

	public bool GetShowQuestSpeech()
	{
		return mShowQuestSpeech;
	}

	public void SetShowQuestSpeech(bool aValue)
	{
		mShowQuestSpeech = aValue;
	}

	public string GetSkipPressingButton()
	{
		return mSkipPressingButton;
	}

	/// <summary>
	/// Sets the same value that GetSkipPressingButton returns.
	/// </summary>
	public void SetButtonToChangeStateWhenPressed(string aButton)
	{
		mSkipPressingButton = aButton;
	}

	public string GetObjectTutorialToActivate()
	{
		return mTutorialObjectToActivate;
	}

	public void SetObjectTutorialToActivate(string aObjectToActivate)
	{
		mTutorialObjectToActivate = aObjectToActivate;
	}

	public string GetObjectTutorialToDeactivate()
	{
		return mTutorialObjectToDeactivate;
	}

	public void SetObjectTutorialToDeactivate(string aObjectToDeactivate)
	{
		mTutorialObjectToDeactivate = aObjectToDeactivate;
	}
}
