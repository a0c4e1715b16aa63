/*
 * Drives one clickable deck thumbnail. Initialize stores the controller, and Clicked forwards this
 * GameObject's name and then the tk2d UI item to it. The sprite methods pick a captain graphic or
 * reset to a placeholder titled "New Deck".
 */
using UnityEngine;

public class C_DeckMiniature : MonoBehaviour {

    public tk2dSprite mDeckGraphic;
    public tk2dTextMesh mDeckTitle;

    public C_DeckChoosingController mDeckChoosingController;

    public void Initialize(C_DeckChoosingController aDeckChoosingController) {
        mDeckChoosingController = aDeckChoosingController;
    }
    public void Clicked(tk2dUIItem clickedUIItem) {
        // Initialize must have run first, or the controller is null here.
        mDeckChoosingController.ClickedName(this.gameObject.name);
        mDeckChoosingController.Clicked(clickedUIItem);

    }
    public void SetCardSprite(ECaptain aCaptainToSet) {
        // A captain with no case leaves the current sprite unchanged, and the title is not touched
        // here.
        switch (aCaptainToSet) {
            case ECaptain.Injros:
            mDeckGraphic.SetSprite("Injros");
            break;
            case ECaptain.Dagaar:
            mDeckGraphic.SetSprite("Dagaar");
            break;
            case ECaptain.Nuala:
            mDeckGraphic.SetSprite("Nuala");
            break;
            case ECaptain.Torgund:
            mDeckGraphic.SetSprite("Torgund");
            break;
            case ECaptain.Tyedan:
            mDeckGraphic.SetSprite("Tyedan");
            break;
            case ECaptain.Vesth:
            mDeckGraphic.SetSprite("Vesth");
            break;
        }
    }
    public void SetCardSpriteDefault() {
        mDeckGraphic.SetSprite("PlaceHolder");
        mDeckTitle.text = "New Deck";
    }


}
