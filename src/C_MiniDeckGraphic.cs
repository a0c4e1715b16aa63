/*
 * Drives one small deck tile on a deck-choosing screen, showing a deck name, a captain portrait
 * and a border, and passing clicks to a shared controller. Initialize must run before any click,
 * because Clicked uses the stored controller.
 */
using UnityEngine;

public class C_MiniDeckGraphic : MonoBehaviour
{
    private ECaptain mCaptain;
    public tk2dTextMesh mDeckName;
    public tk2dSprite mCaptainSprite;
    public tk2dSprite mDeckBorder;
    public C_DeckChoosingController mDeckChoosingController;

    public void SetDeckName(string aDeckName)
    {
        mDeckName.text = aDeckName;
    }

    public string GetDeckName()
    {
        return mDeckName.text;
    }

    public void Initialize(C_DeckChoosingController aDeckChoosingController)
    {
        mDeckChoosingController = aDeckChoosingController;
    }

    public void Clicked(tk2dUIItem clickedUIItem)
    {
        // The tile's GameObject name goes to the controller first, then the clicked item.
        mDeckChoosingController.ClickedName(gameObject.name);
        mDeckChoosingController.Clicked(clickedUIItem);
    }

    public void SetCaptain(ECaptain aCaptainToSet)
    {
        mCaptain = aCaptainToSet;
        // Setting the captain refreshes the portrait at once, so GetCaptain and the shown sprite
        // agree.
        SetCaptainSprite();
    }

    public ECaptain GetCaptain()
    {
        return mCaptain;
    }

    public void SetCaptainSprite()
    {
        // An ECaptain value not listed here leaves the current sprite unchanged.
        switch (mCaptain)
        {
            case ECaptain.Dagaar:
                mCaptainSprite.SetSprite("captain6");
                break;
            case ECaptain.Injros:
                mCaptainSprite.SetSprite("captain3");
                break;
            case ECaptain.Nuala:
                mCaptainSprite.SetSprite("captain4");
                break;
            case ECaptain.Torgund:
                mCaptainSprite.SetSprite("captain5");
                break;
            case ECaptain.Tyedan:
                mCaptainSprite.SetSprite("captain1");
                break;
            case ECaptain.Vesth:
                mCaptainSprite.SetSprite("captain2");
                break;
            case ECaptain.None:
                mCaptainSprite.SetSprite("KaarMinicard");
                break;
        }
    }

    public void SetActive(bool aValue)
    {
        this.gameObject.SetActive(aValue);
    }

    public void SetSelected(bool aValue)
    {
        // Only the border sprite changes; the name and portrait stay as they are.
        if (aValue)
        {
            mDeckBorder.SetSprite("DeckChoosingDeckSelected");
        }
        else
        {
            mDeckBorder.SetSprite("DeckChoosingDeck");
        }
    }
}
