/*
 * Drives the ranked battle menu: a top-20 ladder fetched from Gamedonia, the player's league and
 * progress bar, and a five-win daily quest with a claim button. Pressing play checks local energy
 * and asks the server script dobattle for an opponent. It then runs the combat locally with the
 * returned decks and random string, reports the outcome through finishbattle, and flags a switch
 * to the battle state. Handlers and server callbacks only set flags or UI;
 * UpdateBattlegroundMenuController turns the flags into the next game state, and StartState and
 * EndState reset them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Gamedonia;

public class C_BattlegroundMenuController : C_GenericController 
{
	/// <summary>
	/// Click and result flags read by UpdateBattlegroundMenuController; AllButtonsTo clears all of
	/// them at once.
	/// </summary>
	private bool mClickedMainMenu = false;
	private bool mClickedPlayLadder = false;
	private bool mClickedSelectDeck = false;
	private bool mChangeToBattle = false;

	public tk2dUIScrollableArea mPlayerLadderArea;
	public tk2dUILayout mPrefabPlayerLadder;
	/// <summary>
	/// Ladder rows as data, and the row layouts built for them; layouts are kept and reused across
	/// refreshes, indexed the same as the data.
	/// </summary>
	List< SPlayerLadderStruct > mPlayerLadderList;
	List< tk2dUILayout > mLayoutList;
	
	public tk2dTextMesh mWarnings;
	
	public tk2dSprite mRewardsBar;
	public tk2dTextMesh mTodayVictoriesMesh;
	public tk2dUIItem mClaimRewards;
	public tk2dClippedSprite mRewardsBarCompletionPercent;
	public tk2dTextMesh mFinishedTodayDaily;

	public tk2dClippedSprite mLeagueCompletionBar;
	public tk2dSprite mLeagueBackground;
	public tk2dTextMesh mLeagueMesh;
	public tk2dTextMesh mLeaguePercent;
	public tk2dSprite mLeagueMedal;

	/// <summary>
	/// Daily wins are clamped to 5 when set. mTop20Cut becomes the mmr of the 20th ladder entry and
	/// is the upper bound of the highest league below top 20.
	/// </summary>
	private int mTodayVictories = 0;
	private float mSelfMMR = 0f;
	private bool mImTop20 = false;
	private float mTop20Cut = 1f;
	
	public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
	{
		base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
		InitializeLists();
		mClaimRewards.gameObject.SetActive(false);
		mWarnings.text = string.Empty;
	}

	public void InitializeLists()
	{
		mPlayerLadderList = new List<SPlayerLadderStruct>();
		mLayoutList = new List<tk2dUILayout>();
	}

	public override void Clicked(tk2dUIItem clickedUIItem)
	{
		base.Clicked(clickedUIItem);
		
		if (clickedUIItem.name == "GoToMainMenu")
		{
			mClickedMainMenu = true;
		}
		
		if (clickedUIItem.name == "PlayAGame")
		{
			mClickedPlayLadder = true;
			// Energy below 2 is rejected locally before calling the server, which repeats its own
			// energy check, read in OnDoBattleCompleted.
			if(mMainGameController.GetEnergy() < 2)
			{
				PrepareErrorFadeOut("Not enough energy", 5f, EasingType.Linear);
				return;
			}
			else
			{
				// The script gets an empty argument set; the answer arrives in
				// OnDoBattleCompleted.
				Dictionary<string, object> lArgs = new Dictionary<string, object>();
				
				GamedoniaScripts.Run("dobattle", lArgs, OnDoBattleCompleted);
			}
		}
		
		if (clickedUIItem.name == "GoToSelectDeck")
		{
			mClickedSelectDeck = true;
		}

		if (clickedUIItem.name == "ClaimRewards")
		{
			Dictionary<string, object> lArgs = new Dictionary<string, object>();

			GamedoniaScripts.Run("claimpvprewards", lArgs, OnClaimedRewards);
		}
	}

	/// <summary>
	/// On success, marks today's pvp reward as claimed and hands the server response to the main
	/// controller's reward handling, together with the completion text. A failure changes nothing.
	/// </summary>
	public void OnClaimedRewards(bool aSuccess, object aResponseObject)
	{
		if(aSuccess)
		{
			mMainGameController.SetTodayClaimedPvpReward(true);
			mFinishedTodayDaily.text = "Today Pvp Quest Completed!";
			mMainGameController.GetRewards(true, aResponseObject, false, mFinishedTodayDaily.text);
		}
	}

	/// <summary>
	/// True shows the daily quest bar, counter and claim button; false shows only the completed
	/// message. With true, the claim button stays visible only at 5 or more wins while the reward
	/// is unclaimed.
	/// </summary>
	public void DailyPvpObjectsTo(bool aValue)
	{
		mRewardsBar.gameObject.SetActive(aValue);
		mTodayVictoriesMesh.gameObject.SetActive(aValue);
		mClaimRewards.gameObject.SetActive(aValue);
		mRewardsBarCompletionPercent.gameObject.SetActive(aValue);
		mFinishedTodayDaily.gameObject.SetActive(!aValue);


		if(aValue)
		{
			if(mTodayVictories >= 5)
			{
				mTodayVictories = 5;
				
				if(!mMainGameController.GetTodayClaimedPvpReward())
				{
					mClaimRewards.gameObject.SetActive(aValue);
				}
			}
			else
			{
				mClaimRewards.gameObject.SetActive(false);
			}
			mTodayVictoriesMesh.text = mTodayVictories + "/5 Wins";
			// The clipped sprite is shifted left by the missing fraction: 3 wins give x = 3 × 0.2
			// − 1 = −0.4, and 5 wins give 0, a full bar.
			mRewardsBarCompletionPercent.ClipRect = new Rect(mTodayVictories * 0.2f - 1, 0, 1, 1f);
		}
	}

	public void SetTodayVictories(int aTodayVictories)
	{
		mTodayVictories = aTodayVictories;

		if(mTodayVictories >= 5) //Quest has 5 wins, show the claim button if the reward is not claimed yet.
		{
			mTodayVictories = 5; //This is just to not go over bounds.

			if(!mMainGameController.GetTodayClaimedPvpReward())
			{
				mClaimRewards.gameObject.SetActive(true);
			}
		}
		else
		{
			mClaimRewards.gameObject.SetActive(false);
		}

		mTodayVictoriesMesh.text = mTodayVictories + "/5 Wins";
		mRewardsBarCompletionPercent.ClipRect = new Rect(mTodayVictories * 0.2f - 1, 0, 1, 1f);
	}

	/// <summary>
	/// Stopping every coroutine first makes a new message restart the fade at full opacity instead
	/// of two fades writing the same color.
	/// </summary>
	private void PrepareErrorFadeOut(string aMessageToShow, float aTime, EasingType aEasingType)
	{
		StopAllCoroutines();
		StartCoroutine(MessageErrorAndFadeOut(aMessageToShow, aTime, aEasingType));
	}
	
	private IEnumerator MessageErrorAndFadeOut(string aMessageToShow, float time, EasingType ease = EasingType.Linear,
	                                           Func<double, EasingType, float> easingFunction = null)
	{
		easingFunction = easingFunction ?? Easing.EaseInOut;
		mWarnings.text = aMessageToShow;
		//fade out message shown
		float t = 0f;
		// Real time is used so the fade keeps running even when Time.timeScale is 0.
		var lastTime = Time.realtimeSinceStartup;
		
		Color initialColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 1f);
		Color endColor = new Color (mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 0f);
		
		while (t < 1.0f)
		{
			mWarnings.color = Color.Lerp(initialColor, endColor , easingFunction(t, ease));
			// t grows by elapsed seconds divided by time, so with time 5 the text goes from opaque
			// to transparent over about five seconds.
			t += (Time.realtimeSinceStartup - lastTime) / time;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
	}

	/// <summary>
	/// Expects a dictionary checked in order: hasEnoughEnergy, then returnedOk, then the battle
	/// data. Each flag gates the next step, and each failure shows its own fading message.
	/// </summary>
	public void OnDoBattleCompleted(bool aSuccess, object aResponseObject)
	{
		if(aSuccess)
		{
			var dataAsDict = aResponseObject as Dictionary<string, object>;
			
			bool lHasEnoughEnergy = bool.Parse(dataAsDict["hasEnoughEnergy"].ToString());
			if(lHasEnoughEnergy)
			{
				bool lEnemyFound = bool.Parse(dataAsDict["returnedOk"].ToString());
				if(lEnemyFound)
				{
					string lMyDeck = dataAsDict["myDeck"].ToString();
					string lEnemyDeck = dataAsDict["opponentDeck"].ToString();
					string lEnemyId = dataAsDict["opponentId"].ToString();
					string lRandomString = dataAsDict["randomString"].ToString();
					string lPlayer1 = dataAsDict["player1"].ToString();
					string lPlayerName = dataAsDict["playerNickname"].ToString();
					string lOpponentName = dataAsDict["opponentNickname"].ToString();
					string lIdBattle = dataAsDict["idBattle"].ToString();
					int lEnergyToSubstract = int.Parse(dataAsDict["energyToSubstract"].ToString());

					// Energy is deducted by the amount the server sends, not by the local
					// threshold of 2.
					mMainGameController.SubstractEnergy(lEnergyToSubstract);

					bool lImPlayer1 = mMainGameController.CompareUsername(lPlayer1);

					// Combat is resolved on this client from the server's decks and random string.
					// A result of 1 means player 1 won, 0 means player 2 won, and anything else is
					// a draw.
					int lBattleResult = mMainGameController.DoCombat(lMyDeck, lEnemyDeck, lRandomString, lImPlayer1, lPlayerName, lOpponentName);

					Dictionary<string, object> lArgs = new Dictionary<string, object>();

					if(lBattleResult == 1) //Player1 won.
					{
						lArgs.Add("Winner", 1);
						lArgs.Add("Looser", 2);
						lArgs.Add("IsADraw", false);
					}
					else if (lBattleResult == 0) //Player2 won.
					{
						lArgs.Add("Winner", 2);
						lArgs.Add("Looser", 1);
						lArgs.Add("IsADraw", false);
					}
					else // Is a draw
					{
						// A draw sends no Winner or Looser keys.
						lArgs.Add("IsADraw", true);
					}

					lArgs.Add("idBattle", lIdBattle);
					lArgs.Add("player1", lPlayer1);
					lArgs.Add("opponentId", lEnemyId);

					GamedoniaScripts.Run ("finishbattle", lArgs, OnBattleFinished);

					// Set once finishbattle is sent, without waiting for its reply, so the next
					// update moves to the battle screen.
					mChangeToBattle = true;
				}
				else //No opponent found.
				{
					PrepareErrorFadeOut("Don't have an opponent in your rank", 5f, EasingType.Linear);
				}
			}
			else
			{
				PrepareErrorFadeOut("Not enough energy [Server Response]", 5f, EasingType.Linear);
				mMainGameController.GetEnergy();
			}
		}
		else
		{
			PrepareErrorFadeOut("Unexpected Error", 5f, EasingType.Linear);
		}
	}

	/// <summary>
	/// Only a won battle updates anything: rewards, the stored mmr and the daily win count, all
	/// taken from the response. Losses and draws are only logged.
	/// </summary>
	public void OnBattleFinished (bool aSuccess, object aResponseObject)
	{
		Debug.Log("battle finished");
		
		if (aSuccess)
		{
			var dataAsDict = aResponseObject as Dictionary<string, object>;
			
			if(bool.Parse(dataAsDict["won"].ToString()))
			{
				mMainGameController.GetRewardsBattle(aSuccess, aResponseObject);
				mMainGameController.SetMMR(int.Parse(dataAsDict["mmr"].ToString()));

				TodayWinsRefresh(int.Parse(dataAsDict["todayWins"].ToString()));
			}
		}
	}

	/// <summary>
	/// Once today's reward is claimed, the counter is left untouched.
	/// </summary>
	public void TodayWinsRefresh(int aTodayWins)
	{
		if(!mMainGameController.GetTodayClaimedPvpReward())
		{
			SetTodayVictories(aTodayWins);
		}
	}

	public void AddLadderPlayer(int aPosition, string aPlayerName, int aPoints, int aLevel)
	{
		SPlayerLadderStruct lPlayer = new SPlayerLadderStruct();
		lPlayer.sPosition = aPosition;
		lPlayer.sPlayerName = aPlayerName;
		lPlayer.sPoints = aPoints;
		lPlayer.sLevel = aLevel;
		
		mPlayerLadderList.Add(lPlayer);
	}
	
	/// <summary>
	/// Rows are stacked downward from y 0, each placed below the previous one by its layout height,
	/// and the total height becomes the scroll area's content length. Existing layouts are reused
	/// by index; new ones are instantiated only when the list is longer than before.
	/// </summary>
	public void SetUpLadderPlayers()
	{
		float lYPositionToStart = 0;
		
		for(int i = 0; i < mPlayerLadderList.Count; i++)
		{
			if(i >= mLayoutList.Count)
			{
				tk2dUILayout lLayout = Instantiate(mPrefabPlayerLadder);
				lLayout.transform.parent = (mPlayerLadderArea.contentContainer.transform);
				lLayout.transform.localPosition = new Vector3(0f, lYPositionToStart, 0f);
				lLayout.gameObject.SetActive(true);
				
				GetLadderPlayer(lLayout.transform, i);
				
				lYPositionToStart -= (lLayout.GetMaxBounds().y - lLayout.GetMinBounds().y);
				
				mLayoutList.Add(lLayout);
			}
			else
			{
				tk2dUILayout lLayout = mLayoutList[i];
				lLayout.transform.parent = (mPlayerLadderArea.contentContainer.transform);
				lLayout.transform.localPosition = new Vector3(0f, lYPositionToStart, 0f);
				
				lLayout.gameObject.SetActive(true);
				
				GetLadderPlayer(lLayout.transform, i);
				
				lYPositionToStart -= (lLayout.GetMaxBounds().y - lLayout.GetMinBounds().y);
			}
		}
		
		mPlayerLadderArea.ContentLength = Mathf.Abs(lYPositionToStart);
	}
	
	/// <summary>
	/// Fills the row's child text meshes by name, so the prefab must contain PlayerPoints,
	/// PlayerName, PlayerPosition and PlayerLevel.
	/// </summary>
	private void GetLadderPlayer(Transform aLadder, int aLadderToGet)
	{
		tk2dTextMesh lPointsText = aLadder.Find("PlayerPoints").GetComponent<tk2dTextMesh>();
		lPointsText.text = mPlayerLadderList[aLadderToGet].sPoints.ToString() + "";
		
		tk2dTextMesh lNameText = aLadder.Find("PlayerName").GetComponent<tk2dTextMesh>();
		lNameText.text = mPlayerLadderList[aLadderToGet].sPlayerName;
		
		tk2dTextMesh lPositionText = aLadder.Find("PlayerPosition").GetComponent<tk2dTextMesh>();
		lPositionText.text = mPlayerLadderList[aLadderToGet].sPosition + "";
		
		tk2dTextMesh lLevelText = aLadder.Find("PlayerLevel").GetComponent<tk2dTextMesh>();
		
		lLevelText.text = "Lvl " + mPlayerLadderList[aLadderToGet].sLevel.ToString();
	}
	
	/// <summary>
	/// Checked in priority order: main menu, then battle, then deck selection, which also tells the
	/// main controller to come back to this menu.
	/// </summary>
	public EGameState UpdateBattlegroundMenuController()
	{
		if(mClickedMainMenu)
			return EGameState.Lobby;
		if(mChangeToBattle)
			return EGameState.Battlegrounds;
		if(mClickedSelectDeck)
		{
			mMainGameController.SetGameStateToGoBack(EGameState.BattlegroundMenu);
			mMainGameController.SetGameStateToGo(EGameState.BattlegroundMenu);
			return EGameState.DeckChoosing;
		}
		
		return EGameState.BattlegroundMenu;
	}
	
	public void StartState()
	{
		AllButtonsTo(false);
		gameObject.SetActive(true);
		mWarnings.gameObject.SetActive(true);
		mWarnings.text = string.Empty;
		
		// Requests 20 users sorted by profile.mmr descending; OnSearchedUsers builds the ladder
		// from the reply.
		GamedoniaUsers.Search("{}", 20, "{profile.mmr:-1}", 0, OnSearchedUsers);
	}
	
	public void EndState()
	{
		AllButtonsTo(false);
		mWarnings.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Positions are the list index + 1. The player counts as top 20 when a listed nickname equals
	/// their own name, and the 20th entry's mmr becomes mTop20Cut. League status is refreshed even
	/// when the search fails, with mImTop20 reset to false and the previous cut kept.
	/// </summary>
	public void OnSearchedUsers(bool aSuccess, IList aList)
	{
		mImTop20 = false;
		if (aSuccess)
		{
			mPlayerLadderList.Clear();
			for (int i = 0; i < aList.Count ; i++)
			{
				IDictionary _userData = (IDictionary)aList[i];
				IDictionary _userProfile = (IDictionary)_userData["profile"];
				AddLadderPlayer(i + 1, _userProfile["nickname"].ToString(), int.Parse( _userProfile["mmr"].ToString()), int.Parse(_userProfile["playerLevel"].ToString()));

				if(_userProfile["nickname"].ToString() == mMainGameController.mUserInfo.sName)
				{
					mImTop20 = true;
				}

				if(i == 19)
				{
					mTop20Cut = int.Parse(_userProfile["mmr"].ToString());
				}
			}
			
			SetUpLadderPlayers();
			
		}
		
		GetMyselfLeagueStatus();
	}
	
	private void AllButtonsTo(bool aValue)
	{
		mClickedMainMenu = aValue;
		mClickedPlayLadder = aValue;
		mClickedSelectDeck = aValue;
		mChangeToBattle = aValue;
	}
	
	/// <summary>
	/// Top-20 players get the Grand Master text and medal with no bar. Otherwise progress is (mmr −
	/// bot) / (top − bot): mmr 1300 gives (1300 − 1250) / (1400 − 1250) ≈ 0.33, a clip x of −0.67
	/// and 33%.
	/// </summary>
	public void GetMyselfLeagueStatus()
	{
		if(mImTop20)
		{
			LeagueBarTo(false);
			mLeagueMesh.gameObject.SetActive(true);
			mLeagueMesh.text = "Current league: Grand Master \nCongratulations!";
			mLeagueMedal.SetSprite("GrandMaster");
		}
		else
		{
			LeagueBarTo(true);

			mSelfMMR = mMainGameController.GetMMR();

			float lBot = GetLeagueBot(mSelfMMR);
			float lTop = GetLeagueTop(mSelfMMR);
			string lName = GetLeagueName(mSelfMMR);

			mLeagueMedal.SetSprite(lName);

			Debug.Log("self mmr / actual league top: " + (mSelfMMR - lBot) / (lTop - lBot));
			mLeagueCompletionBar.ClipRect = new Rect((mSelfMMR - lBot) / (lTop - lBot) - 1, 0, 1, 1f);

			mLeagueMesh.text = "Currently in " + lName + " League"
				+ "\nProgress towards next league:";

			mLeaguePercent.text = (int)(((mSelfMMR - lBot) / (lTop - lBot)) * 100) + "%";
		}
	}

	private void LeagueBarTo(bool aValue)
	{
		mLeagueBackground.gameObject.SetActive(aValue);
		mLeagueCompletionBar.gameObject.SetActive(aValue);
		mLeagueMesh.gameObject.SetActive(aValue);
		mLeaguePercent.gameObject.SetActive(aValue);
	}

	/// <summary>
	/// League floors: below 1100 it is 0, then 1100, 1250, 1400, and 1550 for everything from 1550
	/// up.
	/// </summary>
	public float GetLeagueBot(float aMMR)
	{
		if(aMMR < 1100)
		{
			return 0;
		}
		else if(aMMR < 1250)
		{
			return 1100;
		}
		else if(aMMR < 1400)
		{
			return 1250;
		}
		else if(aMMR < 1550)
		{
			return 1400;
		}
		else if(aMMR < 1650)
		{
			return 1550;
		}
		else
		{
			return 1550;
		}
	}

	/// <summary>
	/// Matching ceilings; from 1550 up, the ceiling is mTop20Cut, the mmr of the 20th ladder entry.
	/// </summary>
	public float GetLeagueTop(float aMMR)
	{
		if(aMMR < 1100)
		{
			return 1100;
		}
		else if(aMMR < 1250)
		{
			return 1250;
		}
		else if(aMMR < 1400)
		{
			return 1400;
		}
		else if(aMMR < 1550)
		{
			return 1550;
		}
		else if(aMMR < 1650)
		{
			return mTop20Cut;
		}
		else
		{
			return mTop20Cut;
		}
	}

	/// <summary>
	/// Bronze, Silver, Gold, Diamond and Master use the same thresholds as GetLeagueBot, with top
	/// 20 overriding to GrandMaster. The name also selects the medal sprite.
	/// </summary>
	public string GetLeagueName(float aMMR)
	{
		if(mImTop20)
		{
			return ELeagues.GrandMaster.ToString();
		}

		if(aMMR < 1100)
		{
			return ELeagues.Bronze.ToString();
		}
		else if(aMMR < 1250)
		{
			return ELeagues.Silver.ToString();
		}
		else if(aMMR < 1400)
		{
			return ELeagues.Gold.ToString();
		}
		else if(aMMR < 1550)
		{
			return ELeagues.Diamond.ToString();
		}
		else
		{
			return ELeagues.Master.ToString();
		}
	}
}
