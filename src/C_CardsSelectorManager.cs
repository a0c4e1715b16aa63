/*
 * Shows the player's owned cards in pages of eight slots, filtered by cost or color.
 * GetPlayerCollection fills mCardsQuantity, which maps card id to owned count, and every filter,
 * page and display check reads it, so it must run first. Clicks are matched by element name:
 * filters reset to page one, paging moves through mPage, and a card click is routed by
 * mCurrentActions. GetIndexFromPage and GetLastPage walk the card indices from 1 and count owned
 * cards that pass the filter, which turns a page number into a starting card index and a page
 * limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_CardsSelectorManager : MonoBehaviour
{
	private C_MainGameController mMainGameController;
	private C_CardsInformation mCardsInformation;
    private C_DeckCreationController mDeckCreationController;
    private C_ShopController mShopController;

    /// <summary>
    /// Page size.
    /// </summary>
    private int mNumberOfElements = 8;

	public List<C_CardGraphic> mCollectionList;
	public List<tk2dTextMesh> mCardQuantitiesTextMeshes;
	public List<tk2dUIItem> mSearchFilters;

	/// <summary>
	/// Filled with Dictionary.Add in GetPlayerCollection, so a second call throws on duplicate ids.
	/// Add and SubstractCardQuantity use the indexer with +=, so an unknown id throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<int, int> mCardsQuantity;

	private int mTotalCards;
	private int mLastCardId = -1;
	public tk2dUIItem mCancelButton;
	public tk2dUIItem mBackButton;
	public tk2dUIItem mForwardButton;
	public tk2dTextMesh mPageTextMesh;

	/// <summary>
	/// Zero-based; the page text shows mPage + 1.
	/// </summary>
	private int mPage;
	private EFilterType mFilter = EFilterType.None;
    private ESelectorPossibilities mCurrentActions;

    public void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_ShopController aShopController,C_DeckCreationController aDeckCreationController)
	{
		mMainGameController = aMainGameController;
		mCardsInformation = aCardsInformation;
		mCardsQuantity = new Dictionary<int, int>();
		AllCardsTo(false);
		SetButtonsAndBoard(false);
		InitializeGraphics();
        mCurrentActions = ESelectorPossibilities.None;
        mShopController = aShopController;
        mDeckCreationController = aDeckCreationController;
	}

    public void SetSelectorCurrentActions(ESelectorPossibilities aSelectorPossibilities)
    {
        mCurrentActions = aSelectorPossibilities;
    }

    public ESelectorPossibilities GetSelectorCurrentActions()
    {
        return mCurrentActions;
    }

    /// <summary>
    /// Always opens at page 0 and keeps the current filter.
    /// </summary>
    public void ActivateSelector(ESelectorPossibilities aSelectorPosibilities)
	{
		gameObject.SetActive(true);
        SetSelectorCurrentActions(aSelectorPosibilities);
		ShowCollectionCards(0);
		SetButtonsAndBoard(true);
		FiltersTo(true);
	}

	public void DeactivateSelector()
	{
		gameObject.SetActive(false);
		AllCardsTo(false);
		SetButtonsAndBoard(false);
		FiltersTo(false);
	}

	public void Clicked(tk2dUIItem clickedUIItem)
	{
		// Names "Filter0" to "Filter10" map to cost zero through six, then green, brown and red,
		// and index 10 clears the filter.
		if(clickedUIItem.name.Contains("Filter"))
		{
			for(int lFilterIndex = 0;lFilterIndex < mSearchFilters.Count;lFilterIndex++)
			{
				if(clickedUIItem.name == "Filter" + lFilterIndex.ToString())
				{
					switch(lFilterIndex)
					{
					case 0:
						mFilter = EFilterType.CostZero;
						break;
					case 1:
						mFilter = EFilterType.CostOne;
						break;
					case 2:
						mFilter = EFilterType.CostTwo;
						break;
					case 3:
						mFilter = EFilterType.CostThree;
						break;
					case 4:
						mFilter = EFilterType.CostFour;
						break;
					case 5:
						mFilter = EFilterType.CostFive;
						break;
					case 6:
						mFilter = EFilterType.CostSix;
						break;
					case 7:
						mFilter = EFilterType.ColorGreen;
						break;
					case 8:
						mFilter = EFilterType.ColorBrown;
						break;
					case 9:
						mFilter = EFilterType.ColorRed;
						break;
					case 10:
						mFilter = EFilterType.None;
                        break;
                    }

                    ShowCollectionCards(0);
					mPageTextMesh.text = "Page: 1";
				
				}
			}
		}

        // Slot "CardCollectionN" maps to mCollectionList[N]. Only deck construction reacts, and it
        // receives the slot's graphic together with the quantity map.
        if (clickedUIItem.name.Contains("CardCollection"))
        {
            for (int lCardIndex = 0; lCardIndex < mCollectionList.Count; lCardIndex++)
            {
                if (clickedUIItem.name == "CardCollection" + lCardIndex.ToString())
                {
                    switch (mCurrentActions)
                    {
                        case ESelectorPossibilities.ConstructingDeck:
                            mDeckCreationController.CheckIfPutCardInTheDeckAndDoAnimation(mCollectionList[lCardIndex], mCardsQuantity);
                            break;
                        case ESelectorPossibilities.Auctioning:
                            break;
                        case ESelectorPossibilities.SellingCards:
                            break;
                    }
                }
            }
        }

        // CanGetNewPage stops paging past GetLastPage for the current filter.
        if (clickedUIItem.name == "NextPage")
		{
			if(CanGetNewPage())
			{
				mPage +=1;
				mPageTextMesh.text = "Page: "+ (mPage+1).ToString();
				ShowCollectionCards(mPage);
			}
		}

		if(clickedUIItem.name == "PreviousPage")
		{
			if(mPage > 0)
			{
				mPage -= 1;
				mPageTextMesh.text = "Page: "+ (mPage+1).ToString();
                ShowCollectionCards(mPage);
			}
		}

		if(clickedUIItem.name == "Cancel")
		{
            switch (mCurrentActions)
            {
                case ESelectorPossibilities.ConstructingDeck:
                    mDeckCreationController.CancelClicked();
                    break;
                case ESelectorPossibilities.Auctioning:
                    break;
                case ESelectorPossibilities.SellingCards:
                    break;
            }
			
		}
	
	}

	/// <summary>
	/// Every known card gets an entry, including those owned zero times; mTotalCards counts only
	/// distinct ids with a quantity above zero.
	/// </summary>
	public void GetPlayerCollection()
	{
		Dictionary<int, C_Card> lCardList = mCardsInformation.GetAllCards();
		mTotalCards = 0;
		foreach(KeyValuePair<int, C_Card> lCardInList in lCardList)
		{
			int lQuantity = mMainGameController.GetCardQuantityFromLoadedUser(lCardInList.Key);
			mCardsQuantity.Add(lCardInList.Key, lQuantity);
			if(lQuantity > 0)
			{
				mTotalCards += 1;
			}
		}
	}

	public void FiltersTo(bool aValue)
	{
		for(int lFilter = 0; lFilter < mSearchFilters.Count; lFilter++)
		{
			mSearchFilters[lFilter].gameObject.SetActive(aValue);
		}
	}

	public void ShowCollection()
	{
	}

	public void InitializeGraphics()
	{
		for(int lCollectionIndex = 0; lCollectionIndex < mCollectionList.Count;lCollectionIndex++)
		{
			mCollectionList[lCollectionIndex].InitializeGraphic(mMainGameController);
		}
	}

	/// <summary>
	/// Every slot is hidden first so that slots left over from a fuller previous page do not stay
	/// visible. The loop walks card indices from the page's starting index, up to and including the
	/// dictionary's count, and stops after eight owned matches.
	/// </summary>
	public void ShowCollectionCards(int aPage)
	{
		mPage = aPage;
		for(int lCardIndex = 0; lCardIndex < mCollectionList.Count; lCardIndex++)
		{
			mCollectionList[lCardIndex].gameObject.SetActive(false);
			mCardQuantitiesTextMeshes[lCardIndex].gameObject.SetActive(false);
		}
		int lStartingIndex = GetIndexFromPage(aPage, mFilter);
		int lNumberOfCardsActivated = 0;
        for (int lCardIndex = lStartingIndex;( lCardIndex <= mCardsQuantity.Count)&&( lNumberOfCardsActivated<mNumberOfElements); lCardIndex++)
		{
			if((mCardsInformation.GetCardWithFilters(mFilter, lCardIndex)!= null)&&(mCardsQuantity[mCardsInformation.GetCardWithFilters(mFilter, lCardIndex).GetCardId()] > 0))
			{
				mCollectionList[lNumberOfCardsActivated].SetCardValues(mCardsInformation.GetCard(lCardIndex));
                
                mCollectionList[lNumberOfCardsActivated].gameObject.SetActive(true);
				mCardQuantitiesTextMeshes[lNumberOfCardsActivated].gameObject.SetActive(true);
				// Shows the owned count, for example "3 x".
				mCardQuantitiesTextMeshes[lNumberOfCardsActivated].text = mCardsQuantity[mCardsInformation.GetCardWithFilters(mFilter, lCardIndex).GetCardId()].ToString() + " x";

                lNumberOfCardsActivated++;
			}
		}
	}

	/// <summary>
	/// Returns the index of match number aPage × 8 + 1. Page 0 stops at the first owned match, and
	/// page 1 stops once the counter reaches 9, at the ninth. With no matches it returns 1.
	/// </summary>
	public int GetIndexFromPage(int aPage, EFilterType aFilterToApply)
	{
		int lCard = 1;
		for(int lCardCounter = 0,lCardCount = 1; lCardCounter <= (aPage*mNumberOfElements) && (lCardCount <= mCardsInformation.GetTotalCards()); lCardCount++)
		{
			if((mCardsInformation.GetCardWithFilters(aFilterToApply, lCardCount)!= null)&&(mCardsQuantity[mCardsInformation.GetCardWithFilters(mFilter, lCardCount).GetCardId()] > 0))
			{
				lCardCounter+=1;
				lCard = lCardCount;
			}
		}
		if(aPage == 0)
		{
			return lCard;
		}
		return lCard ;
	}

	/// <summary>
	/// Also toggles the filter buttons, along with the card slots and their quantity labels.
	/// </summary>
	public void AllCardsTo(bool aValue)
	{
		for(int lCardIndex = 0; lCardIndex < mCollectionList.Count; lCardIndex++)
		{
			mCollectionList[lCardIndex].gameObject.SetActive(aValue);
		}
		FiltersTo(aValue);
		for(int lCardIndex = 0; lCardIndex < mCardQuantitiesTextMeshes.Count; lCardIndex++)
		{
			mCardQuantitiesTextMeshes[lCardIndex].gameObject.SetActive(aValue);
		}
	}

	public void SetButtonsAndBoard(bool aValue)
	{
		mBackButton.gameObject.SetActive(aValue);
		mForwardButton.gameObject.SetActive(aValue);
		mCancelButton.gameObject.SetActive(aValue);
		mPageTextMesh.gameObject.SetActive(aValue);
	}

	public bool CanGetNewPage()
	{
		if(mPage >= GetLastPage(mFilter))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Works out the last zero-based page by subtracting eight while more than eight remain. For
	/// example, 8 matches give 0, 16 give 1, 17 give 2, and none gives 0.
	/// </summary>
	public int GetLastPage(EFilterType aFilterToApply)
	{
		int lPageNumber = 0;
		int lActualNumberOfCards = 0;
		for(int lCardCount = 1; lCardCount <= mCardsInformation.GetTotalCards(); lCardCount++)
		{
			if((mCardsInformation.GetCardWithFilters(aFilterToApply, lCardCount)!= null)&&(mCardsQuantity[mCardsInformation.GetCardWithFilters(mFilter, lCardCount).GetCardId()] > 0))
			{
				lActualNumberOfCards+=1;
			}
		}
		for(;lActualNumberOfCards > mNumberOfElements ;)
		{
			lActualNumberOfCards -= mNumberOfElements;
			lPageNumber+=1;
		}
		return lPageNumber;
	}

	public void AddCardQuantity(int aCardId, int aCardQuantity)
	{
		mCardsQuantity[aCardId] += aCardQuantity;
	}

	public void SubstractCardQuantity(int aCardId, int aCardQuantity)
	{
		mCardsQuantity[aCardId] -= aCardQuantity;
	}
}
