/*
 * Shows and hides the list of quest checkpoint objects on a campaign screen. Initialize hides all
 * of them, and StartExecution and EndExecution switch them all on or off together.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_InsideCampaign : MonoBehaviour {

	private C_CampaignController mCampaignController;
	public List<C_QuestCheckpoints> mQuestPoints;
	
    void Clicked (tk2dUIItem clickedUIItem)
    {
		for (int lCounter = 0; lCounter < mQuestPoints.Count; lCounter++) 
		{
			if (clickedUIItem.name == "Quest" + lCounter)
			{			}
		}
    }
    
  /// <summary>
  /// Hides every checkpoint before SetQuestInfo runs, so nothing shows until StartExecution is
  /// called.
  /// </summary>
  public void Initialize(C_CampaignController aCampaignController)
    {
        mCampaignController = aCampaignController;
        AllButtonsState(false);
        SetQuestInfo();
    }
    
    public void StartExecution()
    {
        for(int i = 0; i < mQuestPoints.Count; i++)
        {
            mQuestPoints[i].GameObjectStateTo(true);
        }
    }
    
    public void EndExecution()
    {
        for(int i = 0; i < mQuestPoints.Count; i++)
        {
            mQuestPoints[i].GameObjectStateTo(false);
        }
    }

	/// <summary>
	/// Applies one visibility state to every checkpoint; an empty list does nothing.
	/// </summary>
	public void AllButtonsState(bool aValue)
	{
        for(int i = 0; i < mQuestPoints.Count; i++)
        {
            mQuestPoints[i].GameObjectStateTo(aValue);
        }
    }   

  private void SetQuestInfo()
{
for (int lCounter = 0; lCounter < mQuestPoints.Count; lCounter++) 
        {
        }SetSprites();}private void SetSprites()
{}}
