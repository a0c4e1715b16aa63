/*
 * Base popup that shows or hides a background, optional text, an OK button and an optional cancel
 * button together. SetWindowStats sets the text and whether only OK is offered, and can show the
 * window at once. WindowActivated toggles every part and records the state in mWindowActivated,
 * and subclasses reach the game controller stored by Initialize.
 */
using UnityEngine;

public class C_PopupWindow : MonoBehaviour {

    public tk2dSprite mBackground;
    public tk2dTextMesh mWindowText;
    
    public tk2dUIItem mOkButton;
    public tk2dUIItem mCancelButton;

    public bool mWindowActivated;

    protected C_MainGameController mMainGameController;

    protected bool mOnlyOkButton;
    protected bool mInstantPopup = true;

    public void Initialize(C_MainGameController aMainGameController)
    {
        mMainGameController = aMainGameController;
    }

    public virtual void SetWindowStats(string aTextToPut, bool aOnlyOkButton, bool aActivateNow)
    {
        if (mWindowText != null)
        {
            mWindowText.text = aTextToPut;
        }

        mInstantPopup = aActivateNow;

        mOnlyOkButton = aOnlyOkButton;

        if(aActivateNow)
        {
            WindowActivated(true);
        }
    }

    public virtual void WindowActivated(bool aValue)
    {
        gameObject.SetActive(aValue);

        mBackground.gameObject.SetActive(aValue);
        
        if (mWindowText != null)
        {
            mWindowText.gameObject.SetActive(aValue);
        }

        mOkButton.gameObject.SetActive(aValue);

        // With only OK, the cancel button is left untouched and keeps whatever state it had.
        if (!mOnlyOkButton && mCancelButton != null)
        {
            mCancelButton.gameObject.SetActive(aValue);
        }

        mWindowActivated = aValue;
    }

    public virtual void Clicked(tk2dUIItem clickedUIItem)
    {
        // Buttons are recognised by GameObject name, so the scene object must be named exactly
        // "OkButtonPopup".
        if (clickedUIItem.name == "OkButtonPopup")
        {
            WindowActivated(false);
        }
    }
}
