/*
 * Combat indicator display. The setters add fixed decorations, so the getters return decorated
 * text: SetTurnSpeed("2") makes GetTextSpeed return "2x", and SetTextTurn("3") gives "Turn: 3".
 */
using UnityEngine;

public class C_CombatArrowLogic : MonoBehaviour
{
	public tk2dTextMesh mTurnTextMesh;
	public tk2dTextMesh mSpeed;

	public tk2dSprite mArrowSprite;
	public tk2dSprite mCircleSprite;	

	public void SetTurnSpeed(string aTextToSet)
	{
		mSpeed.text = aTextToSet + "x";
	}

	public void SetTextTurn(string aTextToSet)
	{
		mTurnTextMesh.text = "Turn: " + aTextToSet;
	}

	public string GetTextTurn()
	{
		return mTurnTextMesh.text;
	}

	public string GetTextSpeed()
	{
		return mSpeed.text;
	}

}
