/*
 * Runs the login and registration screen against the Gamedonia backend. A login click sends the
 * email and password, and OnLogin then runs the "getlastversion" server script. OnGetLastVersion
 * checks that reply against GameVersion, saves or clears the remembered email, and requests the
 * news list and the user profile; GotMe then hands the profile to the login controller. Register
 * takes two presses: the first expands the form, the second validates it and creates the account,
 * and success collapses it again. Every failure shows through one fading warning text, and
 * InitializeClientLogic must run before any click because every callback uses the controller it
 * stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gamedonia;
using Gamedonia.MiniJSON;
using UnityEngine;

/*
 * 
 *  Clients State machie to LOGIN
 * 
 * 
 */

public class C_ClientLogicAdvanced : MonoBehaviour 
{
    private bool mConnected = false;

    // Data

    private string mUsername = string.Empty;
    private string mPassword = string.Empty;
    private string mRepeatPassword = string.Empty;
    private string mEmail = string.Empty;
    private string mErrorMessage = string.Empty;

    // Account storage

    private bool mEnabled = false;
    private C_LoginController mLoginController;

    public GameObject mNameTextInput;
    public GameObject mEmailTextInput;
    public GameObject mPasswordTextInput;
    public GameObject mConfirmTextInput;

    public tk2dTextMesh mServerStatus;
    public tk2dTextMesh mWarnings;

    public tk2dUITextInput mNameInput;
    public tk2dUITextInput mEmailInput;
    public tk2dUITextInput mPasswordInput;
    public tk2dUITextInput mRepeatPasswordInput;

    public tk2dUIItem mLoginButton;
    public tk2dUIItem mRegisterButton;

    private bool mRegistering = false;

    public tk2dSprite mRememberMe;

    private int mOffsetYEnteringFields = 40;

    /// <summary>
    /// When true, ClickedLogin sends nothing and a valid registration calls FakeOnCreateUser
    /// instead of the backend; the value is also forwarded to the login controller.
    /// </summary>
    private bool mTesting;

    /// <summary>
    /// Set once a login request is sent and cleared on a login failure or when the version reply
    /// arrives, so repeated clicks cannot start parallel logins.
    /// </summary>
    private bool mLoginInProgress;
    /// <summary>
    /// Makes GotMe report the logged-in state to the controller only for the first successful
    /// profile.
    /// </summary>
    private bool mLoggedIn;

    /// <summary>
    /// Compared with the gameVersion the server script returns; only an exact match lets login
    /// continue.
    /// </summary>
    public int GameVersion = 1;

    public void InitializeClientLogic(C_LoginController aLoginController)
    {
        mLoginController = aLoginController;
        mLoginController.SetIsTesting(mTesting);
        mServerStatus.text = string.Empty;
        // Alpha 0 keeps the warning text invisible until a message sets it to full alpha and fades
        // it out.
        mWarnings.color = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 0);

        // An empty stored value counts as no stored email, which is what OnGetLastVersion writes
        // when remember-me is off.
        if(PlayerPrefs.HasKey("storedEmail") && 
           PlayerPrefs.GetString("storedEmail") != string.Empty )
        {
            mEmailInput.Text = PlayerPrefs.GetString("storedEmail");
            // The email also becomes the field's placeholder, and the visible remember-me sprite
            // marks the option as on.
            mEmailInput.emptyDisplayText = mEmailInput.Text;
            mRememberMe.gameObject.SetActive(true);
        }
        
        Debug.Log("initialize client logic");
    }

    public void HoveringCard()
    {
    }

    public void DisHoveringCard()
    {

    }

    public void Activate(bool aValue)
    {
        mEnabled = aValue;
    }

    private void OnCreateNews(bool success, IDictionary news)
    {
        if (success)
        {

        }
        else
        {
            Debug.Log(Gamedonia.Gamedonia.getLastError().ToString());
        }
    }

    private void OnSearchNews(bool aSuccess, IList aNews)
    {
        if (aSuccess)
        {
            // Each result must carry string "Title" and "Text" entries; a value of another type
            // makes the cast throw.
            foreach (IDictionary news in aNews)
            {
                mLoginController.AddNew((string)news["Title"], (string)news["Text"]);
            }

            // Called after the loop even when the search returned no entries, so the controller
            // learns the news list is complete.
            mLoginController.NewsSettedUp();
        }
        else
        {
            Debug.Log(Gamedonia.Gamedonia.getLastError().ToString());
        }
    }

    private void OnLogin(bool success)
    {
        if (success)
        {
            Dictionary<string, object> userData = new Dictionary<string, object>();

            // The script takes no parameters, so an empty dictionary is sent; its reply decides in
            // OnGetLastVersion whether login goes on.
            GamedoniaScripts.Run("getlastversion", userData, OnGetLastVersion);
        }
        else
        {
            mErrorMessage = Gamedonia.Gamedonia.getLastError().ToString();
            PrepareMessageErrorAndFadeOut(mErrorMessage, 5, EasingType.Linear);

            // Only the failure path clears the flag here; on success it stays set until the
            // version reply arrives.
            mLoginInProgress = false;
        }
    }

    private void OnGetLastVersion(bool success, object aResponseObject)
    {
        // Cleared before either outcome so the user can retry after any version reply.
        mLoginInProgress = false;

        if (success)
        {
            Dictionary<string, object> lResponse = aResponseObject as Dictionary<string, object>;

            // The value goes through ToString before parsing so the reply's numeric type does not
            // matter; for example GameVersion 1 with a reply of 1 continues, while a reply of 2
            // shows the message below.
            if (GameVersion == int.Parse(lResponse["gameVersion"].ToString()))
            {
                // The remember-me sprite's visibility is the setting itself; when hidden, an empty
                // string is written so InitializeClientLogic restores nothing next time.
                if (mRememberMe.gameObject.activeSelf)
                {
                    PlayerPrefs.SetString("storedEmail", mEmailInput.Text);
                }
                else
                {
                    PlayerPrefs.SetString("storedEmail", string.Empty);
                }

                // Requests up to ten News entries ordered by timestamp descending, so the newest
                // come first; results arrive in OnSearchNews.
                GamedoniaData.Search("News", "{}", 10, "{timestamp:-1}", 0, OnSearchNews);

                // Sent right after the news request; neither callback waits for the other.
                Gamedonia.GamedoniaUsers.GetMe(GotMe);
            }
            else
            {
                // The 500 passed as time makes this message fade over 500 seconds instead of the 5
                // used elsewhere.
                PrepareMessageErrorAndFadeOut("Get Last Game Version, can't login", 500, EasingType.Linear);
            }
        }
        else
        {
            mErrorMessage = Gamedonia.Gamedonia.getLastError().ToString();
            PrepareMessageErrorAndFadeOut(mErrorMessage, 5, EasingType.Linear);
        }
    }

    private void GotMe(bool success, GDUserProfile aUser)
    {
        if (!success)
        {
            mErrorMessage = Gamedonia.Gamedonia.getLastError().ToString();
            PrepareMessageErrorAndFadeOut(mErrorMessage, 5, EasingType.Linear);
        }
        else if (!mLoggedIn)
        {
            mLoginController.GotUserInformation(aUser);

            mLoginController.LoggedIn(true);
            mLoggedIn = true;

            if(mTesting)
            {
                mLoginController.SetIsTesting(true);
            }
        }
    }

    private void FakeOnCreateUser()
    {
        // Only marks the controller as logged in; no profile is passed, unlike the backend path
        // through GotMe.
        mLoginController.LoggedIn(true);
    }

    private void OnCreateUser(bool success)
    {
        if (success)
        {
            // Success returns to the login layout rather than logging in, so the user must then
            // press login.
            mRegistering = false;

            // Moves both buttons up by the same 4.5 units ClickedRegister moved them down, so the
            // two offsets must stay equal.
            mLoginButton.transform.position = new Vector3(mLoginButton.transform.position.x,
                                                          mLoginButton.transform.position.y + 4.5f,
                                                          mLoginButton.transform.position.z);

            mRegisterButton.transform.position = new Vector3(mRegisterButton.transform.position.x,
                                                             mRegisterButton.transform.position.y + 4.5f,
                                                             mRegisterButton.transform.position.z);

            mNameTextInput.gameObject.SetActive(false);
            mConfirmTextInput.gameObject.SetActive(false);
        }
        else
        {
            mErrorMessage = Gamedonia.Gamedonia.getLastError().ToString();
            PrepareMessageErrorAndFadeOut(mErrorMessage, 5, EasingType.Linear);
        }
    }

    public void ClickedLogin(tk2dUIItem clickedUIItem)
    {
        if (!mTesting)
        {
            // Ignores the click while a previous request has not been answered.
            if (mLoginInProgress)
            {
                return;
            }

            Gamedonia.GamedoniaUsers.LoginUserWithEmail(mEmailInput.Text, mPasswordInput.Text, OnLogin);

            mLoginInProgress = true;
        }
    }

    public void ClickedRegister(tk2dUIItem clickedUIItem)
    {
        if (mRegistering)
        {
            // The nickname field is not required; only email, password and confirmation must be
            // non-empty, and the two passwords must match.
            if (mEmailInput.Text != string.Empty && mPasswordInput.Text != string.Empty && mRepeatPasswordInput.Text != string.Empty && mPasswordInput.Text == mRepeatPasswordInput.Text)
            {
                if (!mTesting)
                {
                    Gamedonia.Credentials credentials = new Gamedonia.Credentials();
                    credentials.email = mEmailInput.Text;
                    credentials.password = mPasswordInput.Text;

                    Gamedonia.GDUser user = new Gamedonia.GDUser();
                    user.credentials = credentials;
                    user.profile.Add("nickname", mNameInput.Text);
                    // The client's local time is stored as the registration date.
                    user.profile.Add("registerDate", DateTime.Now);
                    Gamedonia.GamedoniaUsers.CreateUser(user, OnCreateUser);
                }
                else
                {
                    FakeOnCreateUser();
                }
            }
            else
            {
                PrepareMessageErrorAndFadeOut("Fill all the fields correctly", 5, EasingType.Linear);
                Debug.Log(mErrorMessage);
            }
        }
        else
        {
            // The first press only switches to the registration layout; the account is sent on the
            // next press.
            mRegistering = true;

            mLoginButton.transform.position = new Vector3(mLoginButton.transform.position.x,
                                                          mLoginButton.transform.position.y - 4.5f,
                                                          mLoginButton.transform.position.z);

            mRegisterButton.transform.position = new Vector3(mRegisterButton.transform.position.x,
                                                             mRegisterButton.transform.position.y - 4.5f,
                                                             mRegisterButton.transform.position.z);

            mNameTextInput.gameObject.SetActive(true);
            mConfirmTextInput.gameObject.SetActive(true);
        }
    }

    public void ClickedRememberMe()
    {
        // The toggle state lives only in the sprite's active flag, which OnGetLastVersion reads
        // after a successful version check.
        if (mRememberMe.gameObject.activeSelf)
        {
            mRememberMe.gameObject.SetActive(false);
        }
        else
        {
            mRememberMe.gameObject.SetActive(true);
        }
    }

    public void PrepareMessageErrorAndFadeOut(string aMessage, float aTime, EasingType aEasingType)
    {
        // Stops every coroutine on this component so a new message restarts the fade instead of
        // two fades fighting over the text color.
        StopAllCoroutines();

        StartCoroutine(MessageErrorAndFadeOut(aMessage, aTime, aEasingType));
    }

    private IEnumerator MessageErrorAndFadeOut(string aMessageToShow,
                                               float time,
                                               EasingType ease = EasingType.Linear,
                                               Func<double, EasingType, float> easingFunction = null)
    {
        // Falls back to Easing.EaseInOut when no function is passed, and ease is handed to it as
        // its second argument.
        easingFunction = easingFunction ?? Easing.EaseInOut;

        mWarnings.text = aMessageToShow;

        var t = 0f;
        // Real time since startup keeps the fade at its length even when Time.timeScale is changed
        // or zero.
        var lastTime = Time.realtimeSinceStartup;

        // Both colors keep the current RGB, so the fade only moves alpha from 1 to 0.
        var initialColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 1);
        var endColor = new Color(mWarnings.color.r, mWarnings.color.g, mWarnings.color.b, 0);

        while (t < 1)
        {
            mWarnings.color = Color.Lerp(initialColor, endColor, easingFunction(t, ease));
            // t grows by the share of the duration elapsed since the previous frame; for example
            // with time 5 and 0.1 seconds per frame it grows by 0.02, and the loop ends after
            // about 50 frames.
            t += (Time.realtimeSinceStartup - lastTime) / time;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
    }
}
