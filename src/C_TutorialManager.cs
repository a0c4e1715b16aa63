/*
 * Drives the step-by-step tutorial. StartTutorial loads step 1. UpdateTutorial, called each frame,
 * advances mTutorialStep when NextStepTutorial finds the current step's condition met, then
 * applies the new step. Applying a step shows or hides the speech items, points the bouncing
 * cursor at a named object, enables and disables colliders by name through the main game
 * controller, and toggles the three sample card graphics. ButtonPressed records the name a
 * button-gated step waits for. When a step number has no text, EndTutorial restores all colliders,
 * hides the tutorial items and runs the "endtutorial" Gamedonia script, whose reply goes to
 * OnEndedTutorial.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public class C_TutorialManager : C_GenericController {

	public tk2dSprite mInjrosSprite;
	public tk2dTextMesh mQuestText;
	public tk2dSprite mBackgroundTextSprite;
	public tk2dSprite mCursor;

	/// <summary>
	/// Counts from 1. Reaching 12 starts the tutorial combat, and the first number whose text is
	/// empty ends the tutorial.
	/// </summary>
	private int mTutorialStep; 
	private C_TutorialStep mTutorialStepContainer;

	/// <summary>
	/// Name from the last ButtonPressed call. NextStepTutorial clears it once it matches, so one
	/// press advances only one step.
	/// </summary>
	private string mButtonPressed;

	private Vector3 mCursorInitialPosition;
	private Vector3 mCursorMovingTo;
	private bool mMovingBack;
	/// <summary>
	/// Length in seconds of each leg of the cursor's out-and-back motion; ResetCursorMove sets it
	/// back to 0.5.
	/// </summary>
	private float mTimeToMoveCursor = 0.5f;
	private float mActualTimeToMoveCursor;

	public C_CardGraphic mCreatureTutorial;
	public C_CardGraphic mSpellTutorial;
	public C_CardGraphic mCaptainTutorial;

	public override void Initialize(C_MainGameController aMainGameController,
			C_CardsInformation aCardsInformation,
			C_TutorialInformation aTutorialInformation,
			C_QuestInformation aQuestInformation,
			C_Database aDatabase)
	{
		base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation,aDatabase);
		mTutorialStepContainer = new C_TutorialStep();
	}

	public void StartTutorial()
	{
		mTutorialStep = 1;
		this.gameObject.SetActive(true);
		mInjrosSprite.gameObject.SetActive(true);
		mQuestText.gameObject.SetActive(true);
		mBackgroundTextSprite.gameObject.SetActive(true);		
		// All colliders are switched off first, so only those the step lists for activation can be
		// clicked.
		mMainGameController.AllCollidersTo(false);
		mCursor.gameObject.SetActive(false);
		mCreatureTutorial.gameObject.SetActive(false);
		mSpellTutorial.gameObject.SetActive(false);
		mCaptainTutorial.gameObject.SetActive(false);

		mTutorialStepContainer = mTutorialInformation.GetTutorialStep(mTutorialStep);
		
		if(!mTutorialStepContainer.GetShowQuestSpeech())
		{
			SetTutorialItemsTo(false);
		}
		else
		{
			mQuestText.text = mTutorialStepContainer.GetText();
			SetTutorialItemsTo(true);
		}

		// Activation runs before deactivation, so a name in both lists ends with its collider
		// disabled.
		SetTheCursor(mTutorialStepContainer.GetObjectToPoint());
		ActivateColliderOfObject(mTutorialStepContainer.GetObjectToActivateCollider());
		DeactivateColliderOfObject(mTutorialStepContainer.GetObjectToDeactivateCollider());
	}

	public void UpdateTutorial()
	{
		
		// At most one step is advanced per frame.
		if(NextStepTutorial())
		{
			mTutorialStep++;//Change Tutorial
			
			// Step 12 switches to the battleground and starts the scripted combat; step 12 is
			// still loaded below if it has text.
			if(mTutorialStep == 12)
			{				
				mMainGameController.ChangeActualGameState(EGameState.Battlegrounds);
				mMainGameController.mBattlegroundController.mCombatModule.DoTutorialCombat();
			}


			// An empty text for the new step number marks the end of the tutorial.
			if(mTutorialInformation.GetTutorialText(mTutorialStep) != string.Empty)
			{				
				mTutorialStepContainer = mTutorialInformation.GetTutorialStep(mTutorialStep);
				
				if(!mTutorialStepContainer.GetShowQuestSpeech())
				{
					SetTutorialItemsTo(false);
				}
				else
				{
					mQuestText.text = mTutorialStepContainer.GetText();
					SetTutorialItemsTo(true);	
				}

				SetTheCursor(mTutorialStepContainer.GetObjectToPoint());
				ActivateColliderOfObject(mTutorialStepContainer.GetObjectToActivateCollider());
				DeactivateColliderOfObject(mTutorialStepContainer.GetObjectToDeactivateCollider());

				// Only the three names below are recognised; any other name leaves the sample
				// cards as they are.
				if(mTutorialStepContainer.GetObjectTutorialToActivate() != string.Empty)
				{
					if(mTutorialStepContainer.GetObjectTutorialToActivate() == "TutorialCreature")
					{
						mCreatureTutorial.gameObject.SetActive(true);
					}
					else if(mTutorialStepContainer.GetObjectTutorialToActivate() == "TutorialSpell")
					{
						mSpellTutorial.gameObject.SetActive(true);
					}
					else if(mTutorialStepContainer.GetObjectTutorialToActivate() == "TutorialCaptain")
					{
						mCaptainTutorial.gameObject.SetActive(true);
					}
				}

				if(mTutorialStepContainer.GetObjectTutorialToDeactivate() != string.Empty)
				{
					if(mTutorialStepContainer.GetObjectTutorialToDeactivate() == "TutorialCreature")
					{
						mCreatureTutorial.gameObject.SetActive(false);
					}
					else if(mTutorialStepContainer.GetObjectTutorialToDeactivate() == "TutorialSpell")
					{
						mSpellTutorial.gameObject.SetActive(false);
					}
					else if(mTutorialStepContainer.GetObjectTutorialToDeactivate() == "TutorialCaptain")
					{
						mCaptainTutorial.gameObject.SetActive(false);
					}
				}
			}
			else 
			{
				EndTutorial();
			}
		}
		
		// The cursor keeps moving every frame, whether or not the step changed.
		MoveCursor();		
	}

	public void SetTutorialItemsTo(bool aValue)
	{
		mQuestText.gameObject.SetActive(aValue);
		mInjrosSprite.gameObject.SetActive(aValue);
		mBackgroundTextSprite.gameObject.SetActive(aValue);
	}

	public bool NextStepTutorial()
	{		
		// Conditions are checked in order and only the first one set counts. A lock state waits
		// for that game state and ignores clicks and buttons. A skip button waits for that button
		// name. Otherwise any left mouse press advances the step.
		if(mTutorialStepContainer.GetGameStateToLockUntil() != EGameState.None)
		{
			if(mMainGameController.GetCurrentGameState() == mTutorialStepContainer.GetGameStateToLockUntil())
			{
				return true;
			}
		}
		else if(mTutorialStepContainer.GetSkipPressingButton() != string.Empty)
		{			
			if(mTutorialStepContainer.GetSkipPressingButton() == mButtonPressed)
			{
				mButtonPressed = string.Empty;
				return true;
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			return true;
		}

		return false;
	}

	public void MoveCursor()
	{
		if(mCursor.enabled)
		{
			mActualTimeToMoveCursor += Time.deltaTime;

			if(!mMovingBack)
			{
				// Multiplying by 2 maps a 0.5 s leg onto 0..1 before easing; at 0.25 s, for
				// example, the input is 0.5. When the elapsed time passes mTimeToMoveCursor, the
				// direction flips and the clock restarts, which gives a repeating out-and-back
				// motion.
				mCursor.transform.position = Vector3.Lerp(mCursorInitialPosition, mCursorMovingTo, Easing.EaseInOut(mActualTimeToMoveCursor * 2.0f, EasingType.Linear));
			}
			else
			{
				mCursor.transform.position = Vector3.Lerp(mCursorMovingTo, mCursorInitialPosition, Easing.EaseInOut(mActualTimeToMoveCursor * 2.0f, EasingType.Linear));
			}

			if(mActualTimeToMoveCursor > mTimeToMoveCursor)
			{
				mMovingBack = !mMovingBack;
				mActualTimeToMoveCursor = 0;
			}
		}
	}

	public void ResetCursorMove()
	{
		mCursorInitialPosition = mCursor.transform.position;
		// The far end of the motion is 2 units right of and 1 unit below the start, with z set to
		// 0.
		mCursorMovingTo = new Vector3(mCursorInitialPosition.x + 2.0f, mCursorInitialPosition.y - 1.0f, 0);
		mTimeToMoveCursor = 0.5f;
	}

	public void SetTheCursor(string aObjectToPoint)
	{
		if(aObjectToPoint != string.Empty)
		{	
			GameObject lObjectToPoint = mMainGameController.GetColliderObject(aObjectToPoint);
			if(lObjectToPoint != null)
			{
				mCursor.gameObject.SetActive(true);
				// The cursor sits 1.5 units right of and below the target and keeps the target's
				// z.
				mCursor.transform.position = new Vector3(lObjectToPoint.transform.position.x + 1.5f, lObjectToPoint.transform.position.y - 1.5f, lObjectToPoint.transform.position.z);
				mCursorInitialPosition = mCursor.transform.position;
			}
			else if(aObjectToPoint.Contains("Tutorial"))
			{
				lObjectToPoint = GameObject.Find(aObjectToPoint);
				if(lObjectToPoint != null)
				{
					mCursor.gameObject.SetActive(true);
					mCursor.transform.position = new Vector3(lObjectToPoint.transform.position.x + 1.5f, lObjectToPoint.transform.position.y - 1.5f, lObjectToPoint.transform.position.z);
					mCursorInitialPosition = mCursor.transform.position;
				}
			}
			else
			{
				mCursor.gameObject.SetActive(false);
			}
		}
		else
		{
			mCursor.gameObject.SetActive(false);
		}

		// Runs in every case, so the motion restarts from wherever the cursor now is, even when
		// the cursor is hidden.
		ResetCursorMove();
	}

	public void ActivateColliderOfObject(List<string> aObjectToActivateCollider)
	{
		// Empty names, and names the controller cannot resolve, are skipped.
		for(int lObjectIndex = 0; lObjectIndex < aObjectToActivateCollider.Count; lObjectIndex++)
		{
			if(aObjectToActivateCollider[lObjectIndex] != string.Empty)
			{	
				GameObject lColliderObject = mMainGameController.GetColliderObject(aObjectToActivateCollider[lObjectIndex]);
				if(lColliderObject != null)
				{
					lColliderObject.GetComponent<Collider>().enabled = true; 
				}
			}			
		}
	}

	public void DeactivateColliderOfObject(List<string> aObjectToDeactivateCollider)
	{
		for(int lObjectIndex = 0; lObjectIndex < aObjectToDeactivateCollider.Count; lObjectIndex++)
		{
			if(aObjectToDeactivateCollider[lObjectIndex] != string.Empty)
			{				
				GameObject lColliderObject = mMainGameController.GetColliderObject(aObjectToDeactivateCollider[lObjectIndex]);
				if(lColliderObject != null)
				{
					lColliderObject.GetComponent<Collider>().enabled = false; 
				}
			}			
		}
	}

	public void EndTutorial()
	{
		mInjrosSprite.gameObject.SetActive(false);
		mQuestText.gameObject.SetActive(false);
		mBackgroundTextSprite.gameObject.SetActive(false);		
		// Undoes the AllCollidersTo(false) from StartTutorial so the game is interactive again.
		mMainGameController.AllCollidersTo(true);
		mMainGameController.EndTutorial();
		mCursor.gameObject.SetActive(false);
		mCreatureTutorial.gameObject.SetActive(false);
		mSpellTutorial.gameObject.SetActive(false);
		mCaptainTutorial.gameObject.SetActive(false);
		// The script is sent with no parameters. The popup below is shown right away, without
		// waiting for the reply.
		Dictionary<string, object> lParameters = new Dictionary<string,object>();
		GamedoniaScripts.Run("endtutorial", lParameters, OnEndedTutorial);
		mMainGameController.SetPopupWindow("Congratulations, tutorial completed!",
				                           ERewardType.BoosterNovice, 3,
				                           ERewardType.Card, 10,
				                           ERewardType.Gold, 1000,
				                           true, 
				                           false, 
				                           string.Empty, 
				                           "AleniaWolf",
				                           string.Empty);

	}

	public void OnEndedTutorial(
				bool aSuccess,
				object aResponseObject)
	{
		// On failure nothing is granted or saved locally.
		if (aSuccess)
		{
			//Servicio Terminado Exitoso
			mMainGameController.SetPopupWindow("Congratulations, tutorial completed!",
				ERewardType.BoosterNovice, 3,
				ERewardType.Card, 10,
				ERewardType.Gold, 1000,
				true, 
				false, 
				string.Empty, 
				"AleniaWolf",
				string.Empty);

			// Grants the starter reward cards and saves the starter deck in the format the deck
			// loader expects: every id, the captain's and each card's, followed by "*".
			mMainGameController.AddCardToCollection(1, 10);
			mMainGameController.SaveDeck("3*1*1*1*1*1*1*1*1*1*1*");
		}
	}

	public void ButtonPressed(string aButtonName)
	{
		// Kept for NextStepTutorial to compare against the step's skip button; it stays until a
		// step matches it.
		mButtonPressed = aButtonName;
	}

	public int GetTutorialStep()
	{
		return mTutorialStep;
	}
}
