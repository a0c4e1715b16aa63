/*
 * Combat-state controller that only stores the shared references through the base Initialize. Its
 * update always returns EGameState.Combat, so it never asks to leave that state.
 */
using UnityEngine;
public class C_GameBoardController : C_GenericController 
{

    #region PUBLIC METHODS
    public override void Initialize(C_MainGameController aMainGameController, 
        C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, 
        C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
    }

    public EGameState UpdateGameBoardController()
    {
        return EGameState.Combat;
    }
    #endregion

    #region PRIVATE METHODS
    #endregion
}
