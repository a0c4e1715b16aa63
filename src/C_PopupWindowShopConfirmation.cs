/*
 * Confirms the purchase of a booster pack with gold or essences at a chosen quantity.
 * SetWindowStats stores the booster and its unit costs and resets the quantity to 1. Clicked then
 * acts on the clicked item's name. More and Less keep the quantity between 1 and 100 and refresh
 * the totals. Each buy button checks the total against the balance from mMainGameController before
 * calling ShopPopupBuy and closing, and cancel just closes.
 */
using UnityEngine;

public class C_PopupWindowShopConfirmation : C_PopupWindow
{
    public tk2dUIItem mOkButtonEssences;
    public tk2dUIItem mMore;
    public tk2dUIItem mLess;
    public tk2dSprite mThingToBuy;
    public tk2dTextMesh mQuantity;
    private int mQuantityNumber = 0;
    public tk2dTextMesh mGoldCostTextMesh;
    public tk2dTextMesh mEssenceCostTextMesh;
    private int mGoldCost=0;
    private int mEssenceCost = 0;
    private EBoosterType mBoosterToBuy;

    public void SetWindowStats(string aTextToPut, bool aOnlyOkButton, bool aActivateNow, EBoosterType aBoosterToBuy, int aGoldCost, int aEssenceCost)
    {
        // The text is built from the pack's sprite name and then passed to the base overload
        // below.
        mWindowText.text = "You are going to buy: "+ GetBoosterSpriteName(aBoosterToBuy);
        mGoldCost = aGoldCost;
        mEssenceCost = aEssenceCost;
        mBoosterToBuy = aBoosterToBuy;
        mThingToBuy.SetSprite(GetBoosterSpriteName(aBoosterToBuy));
        mQuantity.text = "1";
        mQuantityNumber = 1;
        mGoldCostTextMesh.text = mGoldCost.ToString();
        mEssenceCostTextMesh.text = mEssenceCost.ToString();

        SetWindowStats(mWindowText.text, aOnlyOkButton, aActivateNow);
    }

    public override void Clicked(tk2dUIItem clickedUIItem)
    {
        if (clickedUIItem.name == "BuyWithEssencesPopup")
        {
            // The total is quantity times unit cost: 3 packs at 40 need at least 120 essences. If
            // the balance is short, nothing happens and the window stays open.
            if ((mQuantityNumber * mEssenceCost) <= mMainGameController.GetEssences())
            {
                mMainGameController.ShopPopupBuy(mBoosterToBuy, mQuantityNumber, ERewardType.Essence);
                this.WindowActivated(false);
            }
        }

        // The names compared are all different, so at most one of these branches runs per click.
        if (clickedUIItem.name == "BuyWithGoldPopup")
        {
            if ((mQuantityNumber*mGoldCost) <= mMainGameController.GetGolds() )
            {
                mMainGameController.ShopPopupBuy(mBoosterToBuy, mQuantityNumber, ERewardType.Gold);
                this.WindowActivated(false);
            }
        }

        if (clickedUIItem.name == "CancelButtonPopupShop")
        {
            this.WindowActivated(false);
        }

        if (clickedUIItem.name == "More")
        {
            ++mQuantityNumber;

            // Caps the quantity at 100; the texts below are refreshed after the cap, so they never
            // show more.
            if (mQuantityNumber > 100)
            {
                mQuantityNumber = 100;
            }
            mQuantity.text = mQuantityNumber.ToString();
            mGoldCostTextMesh.text = (mGoldCost * mQuantityNumber).ToString();
            mEssenceCostTextMesh.text = (mEssenceCost*mQuantityNumber).ToString();
        }

        if (clickedUIItem.name == "Less")
        {
            --mQuantityNumber;
            // The quantity never drops below 1, so a purchase always covers at least one pack.
            if (mQuantityNumber < 1)
            {
                mQuantityNumber = 1;
            }
            mQuantity.text = mQuantityNumber.ToString();
            mGoldCostTextMesh.text = (mGoldCost * mQuantityNumber).ToString();
            mEssenceCostTextMesh.text = (mEssenceCost * mQuantityNumber).ToString();
        }

    }

    /// <summary>
    /// Gives the sprite name used both for the pack image and in the window text. Unknown boosters
    /// get "missing".
    /// </summary>
    public string GetBoosterSpriteName(EBoosterType aBoosterToGetName)
    {
        switch (aBoosterToGetName)
        {
            case EBoosterType.BoosterAlenia:
                return "AleniaPack";
            case EBoosterType.BoosterExpert:
                return "ExpertPack";
            case EBoosterType.BoosterKaar:
                return "KaarPack";
            case EBoosterType.BoosterMirya:
                return "MiryaPack";
            case EBoosterType.BoosterNovice:
                return "NovicePack";
            case EBoosterType.BoosterAdvanced:
                return "AdvancedPack";
            default:
                return "missing";
        }
    }
}
