/*
 * Shows a popup for up to three quest rewards. SetWindowStats gives each slot a sprite and scale
 * through SetRewardSprite, stores the reward types, writes each label and then calls the base
 * three-argument overload. WindowActivated reads the stored types when showing, so only slots
 * whose type is not None appear, plus the cancel button unless only OK is allowed. When hiding, it
 * turns off every slot and the cancel button.
 */
using UnityEngine;

public class C_PopupWindowRewardsQuest : C_PopupWindow
{
    public tk2dSprite mReward1;
    public tk2dSprite mReward2;
    public tk2dSprite mReward3;
    public tk2dTextMesh mRewardTextMesh1;
    public tk2dTextMesh mRewardTextMesh2;
    public tk2dTextMesh mRewardTextMesh3;
    /// <summary>
    /// WindowActivated reads these types to decide which slots to show. None keeps a slot out of
    /// view.
    /// </summary>
    private ERewardType mReward1Type;
    private ERewardType mReward2Type;
    private ERewardType mReward3Type;

    /// <summary>
    /// The spriteNameN_OnlyForCards values are used as sprite names only for Card rewards, but they
    /// are appended to every label.
    /// </summary>
    public void SetWindowStats(string aTextToPut, ERewardType aReward1Type, int aReward1Quantity, ERewardType aReward2Type, int aReward2Quantity, ERewardType aReward3Type, int aReward3Quantity, bool aOnlyOkButton, bool aActivateNow, string spriteName1_OnlyForCards, string spriteName2_OnlyForCards, string spriteName3_OnlyForCards)
    {
        // Sprites are assigned here and not in WindowActivated, so each slot is ready before the
        // base call below shows the window.
        this.SetRewardSprite(aReward1Type, mReward1, spriteName1_OnlyForCards);
        this.SetRewardSprite(aReward2Type, mReward2, spriteName2_OnlyForCards);
        this.SetRewardSprite(aReward3Type, mReward3, spriteName3_OnlyForCards);
        // Stored before the base SetWindowStats call so that WindowActivated decides visibility
        // from this popup's types and not from earlier ones.
        mReward1Type = aReward1Type;
        mReward2Type = aReward2Type;
        mReward3Type = aReward3Type;

        // Each label is the quantity, the type name and the card name joined by spaces. For
        // example, 1, Card and "Foo" give "1 Card Foo".
        mRewardTextMesh1.text = aReward1Quantity.ToString() + " " + aReward1Type.ToString() + " " + spriteName1_OnlyForCards;
        mRewardTextMesh2.text = aReward2Quantity.ToString() + " " + aReward2Type.ToString() + " " + spriteName2_OnlyForCards;
        mRewardTextMesh3.text = aReward3Quantity.ToString() + " " + aReward3Type.ToString() + " " + spriteName3_OnlyForCards;

        // Has three arguments, so it calls the inherited overload and not this method.
        SetWindowStats(aTextToPut, aOnlyOkButton, aActivateNow);
    }

    public override void WindowActivated(bool aValue)
    {
        base.WindowActivated(aValue);

        if (aValue == true)
        {
            if (mOnlyOkButton == false)
            {
                mCancelButton.gameObject.SetActive(aValue);
            }

            // Slots with type None are not changed when showing, so they keep whatever state the
            // last hide left them in.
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
            // Hiding turns off all three slots whatever their type, which clears them before the
            // next showing.
            mRewardTextMesh1.gameObject.SetActive(aValue);
            mRewardTextMesh2.gameObject.SetActive(aValue);
            mRewardTextMesh3.gameObject.SetActive(aValue);

            mReward1.gameObject.SetActive(aValue);
            mReward2.gameObject.SetActive(aValue);
            mReward3.gameObject.SetActive(aValue);

            mCancelButton.gameObject.SetActive(aValue);
        }
    }

    /// <summary>
    /// Maps a reward type to a sprite collection and sprite name from mMainGameController and to a
    /// display scale. Boosters use 0.5, cards 0.15, gold 1.2, and essence and experience 1. For
    /// Card, aCardName is both the key that finds the collection and the sprite name.
    /// </summary>
    private void SetRewardSprite(ERewardType aRewardToAssign, tk2dSprite aRewardToAssignSprite_and_Collection, string aCardName)
    {
        switch (aRewardToAssign)
        {
            case ERewardType.BoosterAlenia:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "AleniaPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.Card:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCardCollectionFromName(aCardName), aCardName);
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.15f, 0.15f, 1.0f);
                break;
            case ERewardType.Essence:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(), "QuestRewardEssences");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1f, 1f, 1.0f);
                break;
            case ERewardType.BoosterExpert:
                aRewardToAssignSprite_and_Collection.SetSprite( mMainGameController.GetShopCollection(), "ExpertPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.Gold:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(),"QuestGoldReward");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1.2f, 1.2f, 1.0f);
                break;
            case ERewardType.BoosterKaar:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "KaarPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.BoosterMirya:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "MiryaPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.BoosterNovice:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "NovicePack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.BoosterAdvanced:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetShopCollection(), "AdvancedPack");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            case ERewardType.Experience:
                aRewardToAssignSprite_and_Collection.SetSprite(mMainGameController.GetCampaignCollection(), "ExpReward");
                aRewardToAssignSprite_and_Collection.scale = new Vector3(1f, 1f, 1.0f);
                break;
            // Unmatched types, None included, leave the sprite and scale as they were.
            default:
                break;
        }
    }
}
