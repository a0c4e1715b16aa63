/*
 * Level-up popup that shows up to three rewards, each as a sprite and a label. SetWindowStats
 * picks each sprite through SetRewardSprite, stores the reward types, writes the labels and then
 * calls the base version, which may show the window at once. WindowActivated extends the base show
 * and hide: on show, a slot whose type is None stays hidden, and on hide every slot and the cancel
 * button are turned off. The types are stored before the base call because showing reads them.
 */
using System;
using UnityEngine;

public class C_PopupWindowLevelUp : C_PopupWindow 
{
    public tk2dSprite mReward1;
    public tk2dSprite mReward2;
    public tk2dSprite mReward3;

    public tk2dTextMesh mRewardTextMesh1;
    public tk2dTextMesh mRewardTextMesh2;
    public tk2dTextMesh mRewardTextMesh3;

    /// <summary>
    /// Read by WindowActivated to decide which reward slots to show.
    /// </summary>
    private ERewardType mReward1Type;
    private ERewardType mReward2Type;
    private ERewardType mReward3Type;

    /// <summary>
    /// The card name arguments serve as sprite names only for Card rewards but are appended to
    /// every label, so other rewards should pass an empty string.
    /// </summary>
    public void SetWindowStats(string aTextToPut, ERewardType aReward1Type, int aReward1Quantity, ERewardType aReward2Type, int aReward2Quantity, ERewardType aReward3Type, int aReward3Quantity, bool aOnlyOkButton, bool aActivateNow, string spriteName1_OnlyForCards, string spriteName2_OnlyForCards, string spriteName3_OnlyForCards)
    {
        SetRewardSprite(aReward1Type, mReward1, spriteName1_OnlyForCards);
        SetRewardSprite(aReward2Type, mReward2, spriteName2_OnlyForCards);
        SetRewardSprite(aReward3Type, mReward3, spriteName3_OnlyForCards);

        mReward1Type = aReward1Type;
        mReward2Type = aReward2Type;
        mReward3Type = aReward3Type;

        //Reward Quantity* Reward Type-CardName

        mRewardTextMesh1.text = aReward1Quantity.ToString() + " " + aReward1Type.ToString() + " " + spriteName1_OnlyForCards;
        // For example, quantity 3 with Gold and an empty card name gives the label "3 Gold " with
        // a trailing space.
        mRewardTextMesh2.text = aReward2Quantity.ToString() + " " + aReward2Type.ToString() + " " + spriteName2_OnlyForCards;
        mRewardTextMesh3.text = aReward3Quantity.ToString() + " " + aReward3Type.ToString() + " " + spriteName3_OnlyForCards;

        // Called last because it may activate the window right away, and WindowActivated needs the
        // types and sprites set above.
        base.SetWindowStats(aTextToPut, aOnlyOkButton, aActivateNow);
    }

    public override void WindowActivated(bool aValue)
    {
        // The base already shows the cancel button when it exists and OK-only is off; the block
        // below repeats that for this popup.
        base.WindowActivated(aValue);

        if (aValue)
        {
            // Requires mCancelButton to be assigned, since this path has no null check.
            if (!mOnlyOkButton)
            {
                mCancelButton.gameObject.SetActive(aValue);
            }

            // A None slot keeps whatever sprite it last had but stays hidden.
            if (mReward1Type != ERewardType.None)
            {
                mReward1.gameObject.SetActive(aValue);
                mRewardTextMesh1.gameObject.SetActive(aValue);
            }

            if (mReward2Type != ERewardType.None)
            {
                mReward2.gameObject.SetActive(aValue);
                mRewardTextMesh2.gameObject.SetActive(aValue);
            }

            if (mReward3Type != ERewardType.None)
            {
                mReward3.gameObject.SetActive(aValue);
                mRewardTextMesh3.gameObject.SetActive(aValue);
            }
        }
        else
        {
            // Closing hides all three slots regardless of type, so no slot stays visible from an
            // earlier reward set.
            mRewardTextMesh1.gameObject.SetActive(aValue);
            mRewardTextMesh2.gameObject.SetActive(aValue);
            mRewardTextMesh3.gameObject.SetActive(aValue);

            mReward1.gameObject.SetActive(aValue);
            mReward2.gameObject.SetActive(aValue);
            mReward3.gameObject.SetActive(aValue);

            mCancelButton.gameObject.SetActive(aValue);
        }
    }

    //Show the reward obtained in the box
    private void SetRewardSprite(ERewardType aRewardToAssign, tk2dSprite aRewardToAssignSprite_and_Collection, string aCardName)
    {
        // Each type selects a sprite collection from the game controller and a sprite name, and
        // sets a scale for that kind of image; None and unlisted types leave sprite and scale
        // unchanged.
        switch (aRewardToAssign)
        {
            case ERewardType.BoosterAlenia:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "AleniaPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);

                break;
            case ERewardType.Card:
                // For cards the collection is looked up by card name, and the sprite has the same
                // name as the card.
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCardCollectionFromName(aCardName), aCardName);
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.15f, 0.15f, 1);
                break;
            case ERewardType.Essence:

                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(), "QuestRewardEssences");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1f, 1f, 1);

                break;
            case ERewardType.BoosterExpert:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "ExpertPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);

                break;
            case ERewardType.Gold:

                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(), "QuestGoldReward");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1.2f, 1.2f, 1);

                break;
            case ERewardType.BoosterKaar:

                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "KaarPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);

                break;
            case ERewardType.BoosterMirya:

                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "MiryaPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);

                break;
            case ERewardType.BoosterNovice:

                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "NovicePack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);
                break;
            case ERewardType.BoosterAdvanced:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "AdvancedPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1);
                break;
            case ERewardType.Experience:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(), "ExpReward");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1f, 1f, 1);
                break;
            default:
                break;
        }

    }
}
