/*
 * Shows the player's header bar: gold, essences, name, level, energy count, a minutes:seconds
 * energy timer, and clipped-sprite bars for energy and level progress. InitializeBar sets the
 * texts once and stores the main game controller, which UpdateInformation later reads to refresh
 * gold, essences and level. UpdateBarManager redraws the energy text, the timer and both bars from
 * values the caller supplies.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public class C_UpperBarManager : MonoBehaviour {

	public tk2dTextMesh mGoldsQuantity;
	public tk2dTextMesh mEssencesQuantity;
	public tk2dTextMesh mName;
	public tk2dTextMesh mLevel;
	public tk2dTextMesh mCurrentEnergy;
	public tk2dTextMesh mEnergyTimer;
	public tk2dClippedSprite mEnergyBar;
	public tk2dClippedSprite mLevelBar;

	private C_MainGameController mMainGameController;

	public void InitializeBar(C_MainGameController aMainGameController, 
		string aGoldsQuantity, 
		string aEssencesQuantity, 
		string aName, 
		string aLevel, 
		float aCurrentPercentEnergy, 
		float aCurrentPercentLevel,
		int aEnergyActual, 
		int aEnergyMax,
		int aTimeLeftToRechargeEnergy)
	{
		mGoldsQuantity.text = aGoldsQuantity;
		mEssencesQuantity.text = aEssencesQuantity;
		mName.text = aName;
		mLevel.text = aLevel;
		mMainGameController = aMainGameController; 
		UpdateBarManager(aCurrentPercentEnergy, aCurrentPercentLevel, aEnergyActual, aEnergyMax, aTimeLeftToRechargeEnergy); 
	}

	public void UpdateBarManager(float aCurrentPercentEnergy, float aCurrentPercentLevel, int aEnergyActual, int aEnergyMax, int aTimeLeftToRechargeEnergy)
	{		
		SetUpSeconds(aTimeLeftToRechargeEnergy);	
		mCurrentEnergy.text = aEnergyActual.ToString() + "/" + aEnergyMax.ToString();
		// The percent is a 0..1 fraction. The clip rect is shifted left by 1 minus that fraction,
		// so 0.75 gives a rect from -0.25 to 0.75 and three quarters of the sprite stay visible.
		mEnergyBar.ClipRect = (new Rect(aCurrentPercentEnergy - 1, 0, 1, 1));
		mLevelBar.ClipRect = (new Rect(aCurrentPercentLevel - 1, 0, 1, 1));
	}

	public void UpdateBarManagerLevel(float aCurrentPercentLevel)
	{
		mLevelBar.ClipRect = (new Rect(aCurrentPercentLevel - 1, 0, 1, 1));
	}

	public void SetUpSeconds(int aTimeLeftToRechargeEnergy)
	{
		// Integer division gives whole minutes, and the seconds are padded to two digits; for
		// example, 125 becomes "2:05" and 600 becomes "10:00".
		string lTimerText = Mathf.Floor(aTimeLeftToRechargeEnergy / 60) + ":"; 
		if(aTimeLeftToRechargeEnergy %60 <= 9)
			lTimerText += "0" + (aTimeLeftToRechargeEnergy %60).ToString();
		
		else
			lTimerText += (aTimeLeftToRechargeEnergy %60).ToString();		
		
		mEnergyTimer.text = lTimerText;
	}

	public void ShowBar(bool aValue)
	{
		this.gameObject.SetActive(aValue);
	}

	public void UpdateInformation()
	{
		// InitializeBar must run first, since it is what sets mMainGameController.
		mGoldsQuantity.text = mMainGameController.GetGolds().ToString();
		mEssencesQuantity.text = mMainGameController.GetEssences().ToString();
		mLevel.text = "Level " + mMainGameController.GetLevel().ToString();
	}
}
