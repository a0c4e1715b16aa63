/*
 * Passes every UI click it receives on to the booster-opening, battleground and deck-creation
 * controllers, which Initialize must assign first.
 */
using UnityEngine;

public class C_CardManager : MonoBehaviour
{
	private C_MainGameController mMainGameController;
	private C_OpenBoostersController mOpenBoostersController;
	private C_BattlegroundController mBattlegroundController;
    private C_DeckCreationController mDeckCreationController;

    public void Initialize(C_MainGameController aMainGameController, C_OpenBoostersController aOpenBoostersController, C_BattlegroundController aBattlegroundController, C_DeckCreationController aDeckCreationController)
	{
		mMainGameController = aMainGameController;
		mOpenBoostersController = aOpenBoostersController;
		mBattlegroundController = aBattlegroundController;
        mDeckCreationController = aDeckCreationController;
    }

	/// <summary>
	/// Every controller receives each click and filters by item name itself; none of them is
	/// skipped.
	/// </summary>
	private void Clicked(tk2dUIItem clickedUIItem)
	{
		mOpenBoostersController.Clicked(clickedUIItem);
		mBattlegroundController.Clicked(clickedUIItem);
        mDeckCreationController.Clicked(clickedUIItem);
	}
}
