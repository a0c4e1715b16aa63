/// <summary>
/// Popup for buying essence chests, set up with empty text and only an OK button. Clicked matches
/// the clicked item's GameObject name against the five chest names and passes the matching EBuyType
/// to the game controller's BuyEssences, while "CancelButtonBuyEssences" hides the window. Any
/// other name does nothing, because the base OK handling is not called. GetEssenceNumber maps the
/// same names to essence counts and returns 0 for unknown names.
/// </summary>
public class C_PopupWindowBuyEssences : C_PopupWindow {

    public void SetWindowStats(bool aActivateNow)
    {
        base.SetWindowStats(string.Empty, true, aActivateNow);
    }

    public override void Clicked(tk2dUIItem clickedUIItem)
    {
        if (clickedUIItem.name == "GoldenChest")
        {
            mMainGameController.BuyEssences(EBuyType.GoldenChest);
        }

        if(clickedUIItem.name == "SilverChest")
        {
            mMainGameController.BuyEssences(EBuyType.SilverChest);
        }

        if (clickedUIItem.name == "BronzeChest")
        {
            mMainGameController.BuyEssences(EBuyType.BronzeChest);
        }

        if (clickedUIItem.name == "OakChest")
        {
            mMainGameController.BuyEssences(EBuyType.OakChest);
        }

        if (clickedUIItem.name == "LittleIronChest")
        {
            mMainGameController.BuyEssences(EBuyType.LittleIronChest);
        }

        if (clickedUIItem.name == "CancelButtonBuyEssences")
        {
            WindowActivated(false);
        }
    }

    private int GetEssenceNumber(string aEssencesToGet)
    {
        switch (aEssencesToGet)
        {
            case "GoldenChest":
                return 6000;
            case "SilverChest":
                return 2300;
            case "BronzeChest":
                return 1125;
            case "OakChest":
                return 550;
            case "LittleIronChest":
                return 100;
            default:
                return 0;
        }
    }
}
