/*
 * Drives the campaign screen, where the player picks one of three factions, reviews that faction's
 * current quest, and then starts or cancels it. Clicked only records flags. The polled
 * UpdateCampaignController acts on them on its next call: it opens the quest overview for the
 * picked faction and returns the game state that should follow. Ending a pick through start or
 * cancel stores the faction as 1, 2 or 3 in mInLastFaction, which the GetCurrentQuest methods
 * read. Initialize must run first, because it captures the button positions that
 * MissionSelectionObjectsTo restores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_CampaignController : C_GenericController
{
	public tk2dUIItem mGoAlenia;
	public tk2dUIItem mGoMirya;
	public tk2dUIItem mGoKaar;
	public tk2dUIItem mGoBack;

	public tk2dUIItem mStartButton;
    public tk2dUIItem mCancelButton;
    
    public tk2dSprite mCampaignBackground;

    /// <summary>
    /// Per-faction quest numbers start at 1 and change only through SetQuestFactionNumber. They
    /// pick the quest shown in the overview and the keys built by the getters below.
    /// </summary>
    private int mAleniaQuestNumber = 1;
    private int mMiryaQuestNumber = 1;
    private int mKaarQuestNumber = 1;

    /// <summary>
    /// Captured once in Initialize so the faction buttons can be snapped back after MoveItem has
    /// shifted them.
    /// </summary>
    private Vector3 mGoAleniaOriginalPosition;
    private Vector3 mGoMiryaOriginalPosition;
    private Vector3 mGoKaarOriginalPosition;

    private bool mClickedGoAlenia;
	private bool mClickedGoMirya;
	private bool mClickedGoKaar;
	private bool mClickedGoBack;

    /// <summary>
    /// Set while a faction's overview is open, and cleared again in EndSubState.
    /// </summary>
    private bool mUpdatingAlenia;
    private bool mUpdatingMirya;
    private bool mUpdatingKaar;
    
    /// <summary>
    /// Raised by a faction click or by the end of StartMovingItems, and consumed by the next
    /// UpdateCampaignController call, which opens the overview once.
    /// </summary>
    private bool mEndAnimatingCampaign;
    private bool mHasToStartQuestCombat;
  
    public int mQuestNumber;
    public bool mStartPressed; 

    public C_QuestOverviewManager mQuestOverviewManager;
    /// <summary>
    /// Stays 0 until a faction pick has been ended; the getters treat 0 and unknown values as
    /// Mirya.
    /// </summary>
    private int mInLastFaction;

    public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
	{
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation,aDatabase);
        mGoAleniaOriginalPosition = mGoAlenia.transform.position;
        mGoMiryaOriginalPosition = mGoMirya.transform.position;
        mGoKaarOriginalPosition = mGoKaar.transform.position;
    
        AllButtonsGOTo(false);
        MissionSelectionObjectsTo(false);
        ResetAllClicks();
        mCampaignBackground.gameObject.SetActive(false);
        mQuestOverviewManager.Initialize(mQuestInformation, mMainGameController);
    }

    /// <summary>
    /// Each branch matches the item's name exactly. A faction click only sets flags, and the
    /// overview opens on the next update. Start and cancel both restore the faction buttons and
    /// close the overview; only start also sets mStartPressed.
    /// </summary>
    public override void Clicked(tk2dUIItem clickedUIItem)
    {
        base.Clicked(clickedUIItem);
        if(clickedUIItem.name == "GoAlenia")
        {
            mClickedGoAlenia = true;
            mEndAnimatingCampaign = true;
        }
        if (clickedUIItem.name == "GoMirya")
        {
            mClickedGoMirya = true;
            mEndAnimatingCampaign = true;
        }
        if (clickedUIItem.name == "GoKaar")
        {
            mClickedGoKaar = true;
            mEndAnimatingCampaign = true;
        }
        if (clickedUIItem.name == "GoBack")
        {
            mClickedGoBack = true;
        }
        if (clickedUIItem.name == "StartQuest")
        {
            AllButtonsGOTo(true);
            EndSubState();
            
            mStartPressed = true;
        }
        if (clickedUIItem.name == "CancelQuest")
        {
            AllButtonsGOTo(true);
            EndSubState();

        }
    }

    /// <summary>
    /// Records which faction was open as 1 (Alenia), 2 (Mirya) or 3 (Kaar) before clearing its
    /// flags, so the getters can still tell which quest was chosen. With no faction flag set, it
    /// only hides the cancel button and resets positions.
    /// </summary>
    public void EndSubState()
    {
        if(mClickedGoAlenia)
        {
            mQuestOverviewManager.EndOverview();
            mClickedGoAlenia = false;
            mUpdatingAlenia = false;
            mInLastFaction = 1;
        }
        if(mClickedGoMirya)
        {
            mQuestOverviewManager.EndOverview();
            mClickedGoMirya = false;
            mUpdatingMirya = false;
            mInLastFaction = 2;
        }
        if(mClickedGoKaar)
        {
            mQuestOverviewManager.EndOverview();
            mClickedGoKaar = false;
            mUpdatingKaar = false;
            mInLastFaction = 3;
        }
        MissionSelectionObjectsTo(false);
    }

    /// <summary>
    /// Checks run in priority order: back, then start, then quest combat, then a pending faction
    /// pick. On start it tells the main controller to go to Battlegrounds, and to return to
    /// Campaign, after deck choosing. For example, a start press after picking Kaar returns
    /// DeckChoosing, and GetCurrentQuestFaction then gives "Kaar".
    /// </summary>
    public EGameState UpdateCampaignController()
	{
		if(mClickedGoBack)
		{
			return EGameState.Lobby;
		}
        if(mStartPressed)
        {
            mMainGameController.SetGameStateToGo(EGameState.Battlegrounds);
            mMainGameController.SetGameStateToGoBack(EGameState.Campaign);
            return EGameState.DeckChoosing;
        }
        if (mHasToStartQuestCombat)
        {
            return EGameState.Battlegrounds;
        }
        if (mEndAnimatingCampaign)
        {
            mEndAnimatingCampaign = false;

            // Faction buttons are hidden while the overview is shown, and StartQuest or
            // CancelQuest brings them back.
            AllButtonsGOTo(false);
            if (mClickedGoAlenia)
            {
                mQuestOverviewManager.StartOverview(ECardFaction.Alenia, mAleniaQuestNumber);
                mUpdatingAlenia = true;
            }
            if (mClickedGoKaar)
            {
                mQuestOverviewManager.StartOverview(ECardFaction.Kaar, mKaarQuestNumber);
                mUpdatingKaar = true;
            }
            if (mClickedGoMirya)
            {
                mQuestOverviewManager.StartOverview(ECardFaction.Mirya, mMiryaQuestNumber);
                mUpdatingMirya = true;
            }
            MissionSelectionObjectsTo(true);
        }
		return EGameState.Campaign;
	}

	/// <summary>
	/// Resets the clicks and mStartPressed so that a press from a previous visit cannot trigger a
	/// transition right away.
	/// </summary>
	public void StartState()
	{
        gameObject.SetActive(true);
		base.gameObject.SetActive(true);
		AllButtonsGOTo(true);
        MissionSelectionObjectsTo(false);
        ResetAllClicks();
        mCampaignBackground.gameObject.SetActive(true);
        mStartPressed = false;
    }

    /// <summary>
    /// Closes the overview whether or not one is open, so leaving through GoBack still tears it
    /// down.
    /// </summary>
    public void EndState()
	{
        gameObject.SetActive(false);
        mQuestOverviewManager.EndOverview();
        AllButtonsGOTo(false);
		ResetAllClicks();
        mCampaignBackground.gameObject.SetActive(false);
        MissionSelectionObjectsTo(false);
        mStartPressed = false;
    }

	public void AllButtonsGOTo(bool aStateToPut)
	{
		mGoAlenia.gameObject.SetActive(aStateToPut);
		mGoBack.gameObject.SetActive(aStateToPut);
		mGoKaar.gameObject.SetActive(aStateToPut);
		mGoMirya.gameObject.SetActive(aStateToPut);
	}

	/// <summary>
	/// Also clears mHasToStartQuestCombat, but leaves mStartPressed and mInLastFaction unchanged.
	/// </summary>
	public void ResetAllClicks()
	{
		mClickedGoAlenia = false;
		mClickedGoMirya = false;
		mClickedGoKaar = false;
		mClickedGoBack = false;
        mHasToStartQuestCombat = false;
	}

    /// <summary>
    /// Makes the next UpdateCampaignController return Battlegrounds, unless back or start has
    /// already been pressed.
    /// </summary>
    public void StartQuestClicked()
    {
        mHasToStartQuestCombat = true;
    }
    /// <summary>
    /// Builds the quest key as the number followed by the faction name, for example Kaar quest 3
    /// gives "3Kaar". Case 0 and unknown values give "1Mirya" whatever the Mirya quest number is.
    /// </summary>
    public string GetCurrentQuestFactionID()
    {
        switch (mInLastFaction)
        {
            case 0:
                return (1 + "Mirya");
            case 1:
                return mAleniaQuestNumber.ToString() + "Alenia";
            case 2:
                return mMiryaQuestNumber.ToString() + "Mirya";
            case 3:
                return mKaarQuestNumber.ToString() + "Kaar";
            default:
                return (1 + "Mirya");
        }
    }

    public string GetCurrentQuestFaction()
    {
        switch(mInLastFaction)
        {
            case 0:
                return "Mirya";
            case 1:
                return "Alenia";
            case 2:
                return "Mirya";
            case 3:
                return "Kaar";
            default:
                return "Mirya";
        }
    }

    public int GetCurrentQuestNumber()
    {
        switch (mInLastFaction)
        {
            case 0:
                return mMiryaQuestNumber;
            case 1:
                return  mAleniaQuestNumber;
            case 2:
                return mMiryaQuestNumber;
            case 3:
                return mKaarQuestNumber;
            default:
                return mMiryaQuestNumber;
        }
    }

    /// <summary>
    /// Looks the quest up by the same number-plus-name key as GetCurrentQuestFactionID; only values
    /// 0 to 3 perform a lookup.
    /// </summary>
    public string GetCurrentQuestOpponentName()
    {
        switch (mInLastFaction)
        {
            case 0:
                return mQuestInformation.GetQuest(mMiryaQuestNumber.ToString() + "Mirya").GetQuestEnemyCaptain().ToString();
            case 1:
                return mQuestInformation.GetQuest(mAleniaQuestNumber.ToString() + "Alenia").GetQuestEnemyCaptain().ToString();
            case 2:
                return mQuestInformation.GetQuest(mMiryaQuestNumber.ToString() + "Mirya").GetQuestEnemyCaptain().ToString();
            case 3:
                return mQuestInformation.GetQuest(mKaarQuestNumber.ToString() + "Kaar").GetQuestEnemyCaptain().ToString();
            default:
                return "";
        }

    }

	/// <summary>
	/// Resets positions whether it shows or hides the cancel button, which undoes any MoveItem
	/// offset.
	/// </summary>
	public void MissionSelectionObjectsTo(bool aValue)
	{
        mCancelButton.gameObject.SetActive(aValue);
        mGoMirya.transform.position = mGoMiryaOriginalPosition;
        mGoAlenia.transform.position = mGoAleniaOriginalPosition;
        mGoKaar.transform.position = mGoKaarOriginalPosition;
        
    }

	/// <summary>
	/// Joins the quest's title and description with a newline.
	/// </summary>
	public string GetQuestText(string aQuestToGet)
	{
		return mQuestInformation.GetQuest(aQuestToGet).GetQuestTitle() + "\n" +	mQuestInformation.GetQuest(aQuestToGet).GetQuestDescription();
	}

	/// <summary>
	/// Shifts Kaar, Mirya and Alenia 30 units right, each starting 0.2 real seconds after the last.
	/// It waits for Alenia's 1-second move, so about 1.4 seconds pass before it raises
	/// mEndAnimatingCampaign.
	/// </summary>
	IEnumerator StartMovingItems()
	{
		Vector3 lTargetPosition = mGoKaar.transform.position + new Vector3(30,0,0);
        StartCoroutine(MoveItem(mGoKaar.transform, lTargetPosition, 1.0f, EasingType.Quadratic));
		yield return WaitForRealSeconds(0.2f);
		lTargetPosition = mGoMirya.transform.position + new Vector3(30, 0, 0);
        StartCoroutine(MoveItem(mGoMirya.transform, lTargetPosition, 1.0f, EasingType.Quadratic));
		yield return WaitForRealSeconds(0.2f);
		lTargetPosition = mGoAlenia.transform.position + new Vector3(30, 0, 0);
        yield return StartCoroutine(MoveItem(mGoAlenia.transform, lTargetPosition, 1.0f, EasingType.Quadratic));
		mEndAnimatingCampaign = true;
    }

    /// <summary>
    /// Falls back to Easing.EaseInOut when no easing function is given. Progress comes from real
    /// time, so Time.timeScale does not slow it down.
    /// </summary>
    IEnumerator MoveItem(Transform objectToMove, Vector3 position, float time, EasingType ease = EasingType.Linear, System.Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;

        float t = 0;
        var originalPosition = objectToMove.position;

        float lastTime = Time.realtimeSinceStartup;

        while (t < 1)
        {
            objectToMove.position = Vector3.Lerp(originalPosition, position, easingFunction(t, ease));
            // Advances t by the elapsed real time divided by the duration; with time 1.0 and
            // 0.016-second frames, t reaches 1 after about 63 frames.
            t += (Time.realtimeSinceStartup - lastTime) / time;
            lastTime = Time.realtimeSinceStartup;

            yield return null;
        }
    }


    /// <summary>
    /// Wraps Wait in a Coroutine so callers can yield on it.
    /// </summary>
    Coroutine WaitForRealSeconds(float time)
    {
        return StartCoroutine(Wait(time));
    }

    IEnumerator Wait(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < time)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Factions other than the three listed are ignored.
    /// </summary>
    public void SetQuestFactionNumber(ECardFaction aFaction, int aNumber)
    {
        switch(aFaction)
        {
            case ECardFaction.Alenia:
                mAleniaQuestNumber = aNumber;
                break;
            case ECardFaction.Mirya:
                mMiryaQuestNumber = aNumber;
                break;
            case ECardFaction.Kaar:
                mKaarQuestNumber = aNumber;
                break;
        }

    }
}
