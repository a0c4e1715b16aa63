/*
 * Drives the login screen: it animates rotating circles and fading light sprites each frame and
 * waits for the client logic to report a login. Initialize hooks up mClientLogic and hides
 * everything until StartState shows it. Once LoggedIn(true) is called, UpdateLoginController
 * requests player data, unless testing mode is on, and returns Lobby so the caller can switch
 * state. News and user profile callbacks from the client logic pass straight through to the main
 * controller.
 */
using UnityEngine;


public class C_LoginController : C_GenericController
{
    #region Members

    public tk2dSprite mBackgroundLoginSprite;
    public C_ClientLogicAdvanced mClientLogic;

    public tk2dSprite mLogo;

    public tk2dSprite mExteriorCircle;
    public tk2dSprite mInteriorCircle;

    public tk2dSprite mGodrays1;
    public tk2dSprite mGodrays2;
    public tk2dSprite mGodrays3;
    private float mRandomLightSeed1;
    private float mRandomLightSeed2;
    private float mRandomLightSeed3;
    private bool mGodrays1GoingUp;
    private bool mGodrays2GoingUp;
    private bool mGodrays3GoingUp;

    public tk2dSprite mGodrays1Floor;
    public tk2dSprite mGodrays2Floor;
    public tk2dSprite mGodrays3Floor;
    private float mRandomLightSeed1Floor;
    private float mRandomLightSeed2Floor;
    private float mRandomLightSeed3Floor;
    private bool mGodrays1GoingUpFloor;
    private bool mGodrays2GoingUpFloor;
    private bool mGodrays3GoingUpFloor;

    private bool mSomeoneIsHavingJamaququen;

    private bool mLoggedIn;

    protected bool mIsTesting;

    #endregion

    #region Initializing

    /// <summary>
    /// The client logic gets a back reference to this controller so it can call LoggedIn, AddNew
    /// and GotUserInformation.
    /// </summary>
    public override void Initialize(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation, C_TutorialInformation aTutorialInformation, C_QuestInformation aQuestInformation, C_Database aDatabase)
    {
        base.Initialize(aMainGameController, aCardsInformation, aTutorialInformation, aQuestInformation, aDatabase);
        mClientLogic.InitializeClientLogic(this);
        mLoggedIn = false;
        AllElementsTo(false);

        // Each light fades at its own random rate of 0.1 to 0.3 alpha per second; the direction
        // flags start false, so every light fades out first.
        mRandomLightSeed1 = Random.Range(0.1f, 0.3f);
        mRandomLightSeed2 = Random.Range(0.1f, 0.3f);
        mRandomLightSeed3 = Random.Range(0.1f, 0.3f);
        mGodrays1GoingUp = false;
        mGodrays2GoingUp = false;
        mGodrays3GoingUp = false;

        mRandomLightSeed1Floor = Random.Range(0.1f, 0.3f);
        mRandomLightSeed2Floor = Random.Range(0.1f, 0.3f);
        mRandomLightSeed3Floor = Random.Range(0.1f, 0.3f);
        mGodrays1GoingUpFloor = false;
        mGodrays2GoingUpFloor = false;
        mGodrays3GoingUpFloor = false;
    }

    #endregion

    #region Update and Controller

    /// <summary>
    /// Polled each frame; the animations always advance, and the returned state changes to Lobby
    /// only after LoggedIn(true).
    /// </summary>
    public EGameState UpdateLoginController()
    {
        CirclesRotation();
        LightsFlowing();
        if (mLoggedIn)
        {
            // In testing mode player data is not requested here, because SetIsTesting already
            // fetched the decks.
            if (!mIsTesting)
            {
                mMainGameController.GetPlayerData();
            }
            return EGameState.Lobby;
        }
        return EGameState.Login;
    }

    public void CirclesRotation()
    {
        // The two circles turn in opposite directions at 10 degrees per second.
        mExteriorCircle.transform.Rotate(new Vector3(0, 0, (Time.deltaTime) * 10));
        mInteriorCircle.transform.Rotate(new Vector3(0, 0, -(Time.deltaTime) * 10));
    }

    public void LightsFlowing()
    {
        mGodrays1GoingUp = LightFlow(mGodrays1, mRandomLightSeed1, mGodrays1GoingUp);
        mGodrays2GoingUp = LightFlow(mGodrays2, mRandomLightSeed2, mGodrays2GoingUp);
        mGodrays3GoingUp = LightFlow(mGodrays3, mRandomLightSeed3, mGodrays3GoingUp);

        mGodrays1GoingUpFloor = LightFlow(mGodrays1Floor, mRandomLightSeed1Floor, mGodrays1GoingUpFloor);
        mGodrays2GoingUpFloor = LightFlow(mGodrays2Floor, mRandomLightSeed2Floor, mGodrays2GoingUpFloor);
        mGodrays3GoingUpFloor = LightFlow(mGodrays3Floor, mRandomLightSeed3Floor, mGodrays3GoingUpFloor);

        if (!mSomeoneIsHavingJamaququen)
        {
        }
    }

    /// <summary>
    /// Moves alpha up or down by rate times frame time and flips direction once alpha reaches 1 or
    /// 0; the caller stores the returned direction. At rate 0.2 a full fade takes 5 seconds.
    /// </summary>
    public bool LightFlow(tk2dSprite aSpriteToFlow, float aRandomNumber, bool aGoingUp)
    {
        if (aGoingUp)
        {
            aSpriteToFlow.color = new Color(aSpriteToFlow.color.r, aSpriteToFlow.color.g, aSpriteToFlow.color.b, aSpriteToFlow.color.a + (Time.deltaTime * aRandomNumber));
            if (aSpriteToFlow.color.a >= 1f)
            {
                aGoingUp = false;
            }
        }
        else
        {
            aSpriteToFlow.color = new Color(aSpriteToFlow.color.r, aSpriteToFlow.color.g, aSpriteToFlow.color.b, aSpriteToFlow.color.a - (Time.deltaTime * aRandomNumber));
            if (aSpriteToFlow.color.a <= 0f)
            {
                aGoingUp = true;
            }
        }
        return aGoingUp;
    }

    #endregion

    #region State Machine

    public void EndState()
    {
        AllElementsTo(false);
    }

    public void StartState()
    {
        AllElementsTo(true);
    }
    #endregion

    #region Frontend

    public void NewsSettedUp()
    {
        mMainGameController.NewsSettedUp();
    }

    /// <summary>
    /// Also turns the client logic's input on or off with the visuals, so the login UI works only
    /// while this screen is active.
    /// </summary>
    private void AllElementsTo(bool aValue)
    {
        gameObject.SetActive(aValue);
        mBackgroundLoginSprite.gameObject.SetActive(aValue);
        mClientLogic.Activate(aValue);
    }

    public void LoggedIn(bool aValue)
    {
        mLoggedIn = aValue;
    }

    public void AddNew(string aTitle, string aText)
    {
        mMainGameController.AddNew(aTitle, aText);
    }

    public void GotUserInformation(GDUserProfile aUser)
    {
        mMainGameController.GotUserInformation(aUser);
    }
    #endregion

    #region IsTesting

    /// <summary>
    /// Turning testing on requests the player's decks at once, and UpdateLoginController then skips
    /// GetPlayerData.
    /// </summary>
    public void SetIsTesting(bool aValue)
    {
        mIsTesting = aValue;
        if (aValue)
        {
            mMainGameController.GetPlayerDecks();
        }
    }

    public bool GetIsTesting()
    {
        return mIsTesting;
    }

    #endregion
}
