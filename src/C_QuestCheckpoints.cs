using UnityEngine;

/// <summary>
/// Holds the quest checkpoint button and turns it on or off.
/// </summary>
public class C_QuestCheckpoints : MonoBehaviour 
{
	//On and off button(s)
	public tk2dUIItem mButton;


	private void GetSprite()
	{
	}

	//Gets called to update the graphics
	public void GameObjectStateTo(bool aStateToPut)
	{
		// Turning the button's GameObject on or off also shows or hides it.
		mButton.gameObject.SetActive(aStateToPut);
	}
}
