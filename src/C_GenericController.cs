/*
 * Shared base for the screen controllers. Initialize stores the main controller and the card,
 * quest, tutorial and database objects for subclasses, and Clicked forwards UI clicks to the main
 * controller.
 */
using UnityEngine;

public class C_GenericController : MonoBehaviour 
{
    protected C_MainGameController mMainGameController;
    protected C_CardsInformation mCardsInformation;
    protected C_QuestInformation mQuestInformation;
    protected C_TutorialInformation mTutorialInformation;
    protected C_Database mDatabase;
    #region PUBLIC METHODS
    /// <summary>
    /// C_DeckCreationController calls this before its own name checks, so the main controller sees
    /// each click first.
    /// </summary>
    public virtual void Clicked( tk2dUIItem clickedUIItem )
    {
        mMainGameController.ButtonClicked(clickedUIItem);
    }

    public virtual void Initialize(C_MainGameController aMainGameController,
        C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation,
        C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        mMainGameController = aMainGameController;
        mCardsInformation = aCardsInformation;
        mQuestInformation = aQuestInformation;
        mTutorialInformation = aTutorialInformation;
        mDatabase = aDatabase;
    }
    #endregion

    #region PRIVATE METHODS
    #endregion
}
