/*
 * Hosts the battle screen. It wires up the combat module at startup and keeps the screen hidden
 * until StartState. Clicks are forwarded to the game animator. EndState tears down the combat
 * module and animator, clears the stored deck strings and unpauses combat. DoCombat records both
 * decks and the shared random pile, then returns the combat module's result unchanged.
 */
using UnityEngine;

public class C_BattlegroundController : C_GenericController
{
	public C_CombatModule mCombatModule;
	public C_GameAnimator mGameAnimator;
	
    private bool mCombatRunning = false;

	private string mPlayerDeck;
	private string mEnemyDeck;
	private string mRandomStack;
	
	public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
	{
		base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
		mCombatModule.InitializeModule(aDatabase, aCardsInformation, aMainGameController);
		gameObject.SetActive(false);
	}

	public override void Clicked (tk2dUIItem clickedUIItem)
	{
		base.Clicked (clickedUIItem);
		
		// The turn arrow gets its own handler first and is then passed on, like every other click.
		if (clickedUIItem.name == "TurnArrow")
		{
			mGameAnimator.ArrowClicked();
		}
		
		mGameAnimator.Clicked(clickedUIItem);
	}

	public EGameState UpdateBattlegroundController()
	{
		// The branch is empty, so this always returns Battlegrounds whatever the flags are.
		if (!mCombatRunning && !mMainGameController.IsTutorialRunning())
		{
		}
		return EGameState.Battlegrounds;
	}
	
	public void EndState()
	{
		gameObject.SetActive(false);
		mCombatModule.EndCombat();
		mCombatModule.RecycleCombatModule();
		mGameAnimator.RecycleGameAnimator();
		mCombatRunning = false;
		
		mPlayerDeck = string.Empty;
		mEnemyDeck = string.Empty;
		mRandomStack = string.Empty;
		
		mMainGameController.PauseCombat(false);
	}

	public void StartState()
	{
		gameObject.SetActive(true);
	}
	
	public int DoCombat(string aMyDeck, string aOpponentDeck, string aRandomPile, bool aImRealPlayer1, string aPlayerName, string aOpponentName)
	{
		mPlayerDeck = aMyDeck;
		mEnemyDeck = aOpponentDeck;
		mRandomStack = aRandomPile;
		return mCombatModule.DoCombatClient(mPlayerDeck, mEnemyDeck, mRandomStack, aImRealPlayer1, aPlayerName, aOpponentName);
	}
}
