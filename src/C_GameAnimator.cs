/*
 * Drives the visual side of a card battle in Unity. It holds the scene's card slots, sand-watch
 * cost markers, highlight markers, fader and effect animator, and plays back the animation records
 * that the main game controller hands over. DoAllAnimations walks the records front to back. It
 * resolves each one to a card slot with GetCard, then runs DoAnimation, which does setup in
 * DoThingsAtStartOfAnimationType, per-frame motion in DoAnimationIteration and cleanup in
 * FinishAnimation. Playback speed is shared state: Time.timeScale is set to mTurnSpeed / 8, and
 * animation progress is measured in scaled time, so speed changes and pauses take effect at once.
 * Clicking a card freezes time and shows an enlarged copy with its ability text over a darkening
 * fader; resuming restores the speed. InitializeAnimator must run first, because pausing and
 * playback use the controller and card data it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_GameAnimator : MonoBehaviour 
{
    /// <summary>
    /// Battleground slots for each side, indexed by board position. RemoveCardFromBattleground
    /// clears index 9 directly, so each list needs at least ten entries.
    /// </summary>
    public List<C_CardGraphic> mGraphicCardBattlegroundHero = new List<C_CardGraphic>();
    public List<C_CardGraphic> mGraphicCardBattlegroundVillain = new List<C_CardGraphic>();
    /// <summary>
    /// Hand slots for each side, indexed by hand position. RemoveCardFromHand clears index 9
    /// directly, so each list needs at least ten entries.
    /// </summary>
    public List<C_CardGraphic> mGraphicCardHandHero = new List<C_CardGraphic>();
    public List<C_CardGraphic> mGraphicCardHandVillain = new List<C_CardGraphic>();

    /// <summary>
    /// Single slots for each side's discard and captain. They are dereferenced without checks in
    /// the reset and collider code, so each must be assigned in the scene.
    /// </summary>
    public C_CardGraphic mGraphicCardDiscardHero;
    public C_CardGraphic mGraphicCardDiscardVillain;

    public C_CardGraphic mCaptainCardHero;
    public C_CardGraphic mCaptainCardVillain;

    /// <summary>
    /// One spell slot shared by both sides. PlaySpell grows and fades it, then disables it at the
    /// end.
    /// </summary>
    public C_CardGraphic mSpellCard;

    /// <summary>
    /// The small marker highlights a drawn card. The big marker highlights a board card that is
    /// attacking, played, stunned, damaged, healed or using an ability. FinishAnimation hides both
    /// after every animation.
    /// </summary>
    public tk2dSprite mMarkerSprite;
    public tk2dSprite mBigMarkerSprite;
    public tk2dSprite mBoard;
    public tk2dSprite mAnnounce;
    public tk2dSprite mAnnounceCaptainSprite;

    /// <summary>
    /// Hourglass sprites and their cost labels, parallel to the hand slot lists: entry i belongs to
    /// hand slot i. RemoveCardFromHand shifts them along with the cards, so these lists must be as
    /// long as the hand lists.
    /// </summary>
    public List<tk2dSprite> mSandWatchSpritesHero = new List<tk2dSprite>();
    public List<tk2dSprite> mSandWatchSpritesVillain = new List<tk2dSprite>();
    public List<tk2dTextMesh> mTextSandWatchSpritesHero = new List<tk2dTextMesh>();
    public List<tk2dTextMesh> mTextSandWatchSpritesVillain = new List<tk2dTextMesh>();

    private C_MainGameController mMainGameController;
    /// <summary>
    /// Holds the turn counter and speed labels and the arrow sprite that Arrow animations rotate.
    /// The collider on the arrow sprite's parent is toggled together with the card colliders.
    /// </summary>
    public C_CombatArrowLogic mCombatArrowLogic;

    private bool mPaused = false;
    /// <summary>
    /// Pause overlay: an enlarged card copy, its backdrop, label, ability text, tooltip and return
    /// button. PauseItemsAndTimeScaleSetTo always shows or hides them together.
    /// </summary>
    public C_CardGraphic mPausedCard;
    public tk2dSprite mPausedSprite;
    public tk2dTextMesh mPausedTextMesh;
    public tk2dTextMesh mPausedAbilities;
    public tk2dTextMesh mPausedTooltip;
    /// <summary>
    /// Full-screen sprite whose alpha BlackenerScreen raises to 0.8 and ClearScreen lowers again.
    /// </summary>
    public tk2dSprite mFader;
    public tk2dUIItem mReturnToGame;

    /// <summary>
    /// Plays effect clips over a card. The initial position captured in InitializeAnimator is the
    /// home spot that each AnimatorDoAnimation call offsets from, by 2 units up or down.
    /// </summary>
    public tk2dSpriteAnimator mAnimator;
    public Vector3 mAnimatorInitialPosition;

    /// <summary>
    /// Vertical offset handed to DoAnimation. Drawn and played cards start this far from their
    /// slot, and Attack lunges ten times this far, 2.5 units with the default value.
    /// </summary>
    public float mCardMaxOffsetY = 0.25f;

    /// <summary>
    /// Length of a timed animation in scaled seconds. At the default speed of 2 the time scale is
    /// 0.25, so 0.4 scaled seconds last 1.6 real seconds.
    /// </summary>
    float mAnimationTime = 0.4f;
    /// <summary>
    /// Factor by which a spell card grows relative to its start scale while it fades out.
    /// </summary>
    public float mMaxScaleMultiplier = 1.2f;
    /// <summary>
    /// Speed step: 2 at start, and ArrowClicked moves it through 4, 8 and 1. Time.timeScale is this
    /// divided by 8, so 8 is normal speed and 1 is one eighth.
    /// </summary>
    int mTurnSpeed = 2;

    private C_CardsInformation mCardsInformation;

    /// <summary>
    /// Stores the controller and card lookup used by pausing and playback. It records the effect
    /// animator's home position before anything moves it, then hides every board element so a match
    /// starts from an empty view.
    /// </summary>
    public void InitializeAnimator(C_MainGameController aMainGameController, C_CardsInformation aCardsInformation)
    {
        mMainGameController = aMainGameController;
        mCardsInformation = aCardsInformation;
        // Captured once here. AnimatorDoAnimation returns to this spot on every call, so the ±2
        // offsets never add up.
        mAnimatorInitialPosition = mAnimator.transform.position;

        // Everything stays hidden until DoAllAnimations shows the board and arrow and animations
        // switch slots on.
        DisableAllGameCards();
    }

    /// <summary>
    /// Hides every card slot, sand watch, marker, pause element, the board, the arrow and the
    /// effect animator. Card slots go through DisableCard so they clear their own state; plain
    /// sprites and texts are simply deactivated. Every referenced object must be assigned, since
    /// none of them is null-checked.
    /// </summary>
    public void DisableAllGameCards()
    {
        for(int i = 0; i < mGraphicCardBattlegroundHero.Count; i++)
        {
            mGraphicCardBattlegroundHero[i].DisableCard();
        }
        for(int i = 0; i < mGraphicCardBattlegroundVillain.Count; i++)
        {
            mGraphicCardBattlegroundVillain[i].DisableCard();
        }
        for (int i = 0; i < mGraphicCardHandHero.Count; i++)
        {
            mGraphicCardHandHero[i].DisableCard();
        }
        for (int i = 0; i < mGraphicCardHandVillain.Count; i++)
        {
            mGraphicCardHandVillain[i].DisableCard();
        }

        for (int i = 0; i < mSandWatchSpritesHero.Count; i++)
        {
            mSandWatchSpritesHero[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mSandWatchSpritesVillain.Count; i++)
        {
            mSandWatchSpritesVillain[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mTextSandWatchSpritesHero.Count; i++)
        {
            mTextSandWatchSpritesHero[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mTextSandWatchSpritesVillain.Count; i++)
        {
            mTextSandWatchSpritesVillain[i].gameObject.SetActive(false);
        }

        // The single slots are handled one by one because they are separate fields, not lists.
        mGraphicCardDiscardHero.DisableCard();
        mGraphicCardDiscardVillain.DisableCard();
        
        mCaptainCardHero.DisableCard();
        mCaptainCardVillain.DisableCard();

        mSpellCard.DisableCard();

        mMarkerSprite.gameObject.SetActive(false);
        mBigMarkerSprite.gameObject.SetActive(false);
        mAnnounce.gameObject.SetActive(false);
        mBoard.gameObject.SetActive(false);
        mCombatArrowLogic.gameObject.SetActive(false);

        mPausedCard.gameObject.SetActive(false);
        mPausedSprite.gameObject.SetActive(false);
        mPausedTextMesh.gameObject.SetActive(false);
        mPausedAbilities.gameObject.SetActive(false);
        mPausedTooltip.gameObject.SetActive(false);
        mReturnToGame.gameObject.SetActive(false);
        mFader.gameObject.SetActive(false);

        // The effect animator is reactivated only by AnimatorDoAnimation for types that play a
        // clip.
        mAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the animator to its starting state between matches. It hides everything, resets the
    /// speed step to 2 and the turn label to 1, ends running playback and fades, and puts the
    /// camera back at x 0.
    /// </summary>
    public void RecycleGameAnimator()
    {
        DisableAllGameCards();
        mTurnSpeed = 2;
        // The labels are reset here because DoAllAnimations does not set them when playback
        // starts; it only applies the time scale.
        mCombatArrowLogic.SetTextTurn("1");
        mCombatArrowLogic.SetTurnSpeed(mTurnSpeed.ToString());
        // Ends any DoAllAnimations playback, card animation or fade still running on this
        // component, so none of them keeps writing to the board after the reset.
        StopAllCoroutines();
        mMainGameController.mMainCamera.transform.position = new Vector3(0, 0, -20);
        mPaused = false;
    }

    /// <summary>
    /// Opens the pause view for the slot that was clicked. A slot matches when its name equals the
    /// clicked item's name. Side-specific slots also require the item's grandparent to be named
    /// "Player" for hero slots or "Opponent" for villain slots, so a hero and a villain slot with
    /// the same name are not confused. The spell slot is matched by name alone. Each matching slot
    /// triggers PauseCombat.
    /// </summary>
    public void Clicked(tk2dUIItem clickedUIItem)
    {
        for (int i = 0; i < mGraphicCardBattlegroundHero.Count; i++)
        {
            // The item must have a parent and a grandparent, or the name lookup throws before the
            // comparison can fail.
            if (clickedUIItem.name == mGraphicCardBattlegroundHero[i].name && clickedUIItem.transform.parent.transform.parent.name == "Player")
            {
                PauseCombat(mGraphicCardBattlegroundHero[i]);
            }
        }
        for (int i = 0; i < mGraphicCardBattlegroundVillain.Count; i++)
        {
            if (clickedUIItem.name == mGraphicCardBattlegroundVillain[i].name && clickedUIItem.transform.parent.transform.parent.name == "Opponent")
            {
                PauseCombat(mGraphicCardBattlegroundVillain[i]);
            }
        }
        for (int i = 0; i < mGraphicCardHandHero.Count; i++)
        {
            if (clickedUIItem.name == mGraphicCardHandHero[i].name && clickedUIItem.transform.parent.transform.parent.name == "Player")
            {
                PauseCombat(mGraphicCardHandHero[i]);
            }
        }
        for (int i = 0; i < mGraphicCardHandVillain.Count; i++)
        {
            if (clickedUIItem.name == mGraphicCardHandVillain[i].name && clickedUIItem.transform.parent.transform.parent.name == "Opponent")
            {
                PauseCombat(mGraphicCardHandVillain[i]);
            }
        }
        if (clickedUIItem.name == mGraphicCardDiscardHero.name && clickedUIItem.transform.parent.transform.parent.name == "Player")
        {
            PauseCombat(mGraphicCardDiscardHero);
        }
        if (clickedUIItem.name == mGraphicCardDiscardVillain.name && clickedUIItem.transform.parent.transform.parent.name == "Opponent")
        {
            PauseCombat(mGraphicCardDiscardVillain);
        }
        if (clickedUIItem.name == mCaptainCardHero.name && clickedUIItem.transform.parent.transform.parent.name == "Player")
        {
            PauseCombat(mCaptainCardHero);
        }
        if (clickedUIItem.name == mCaptainCardVillain.name && clickedUIItem.transform.parent.transform.parent.name == "Opponent")
        {
            PauseCombat(mCaptainCardVillain);
        }
        if (clickedUIItem.name == mSpellCard.name)
        {
            PauseCombat(mSpellCard);
        }
    }

    /// <summary>
    /// Leaves the pause view. PauseItemsAndTimeScaleSetTo(false) hides the overlay, restores the
    /// speed-based time scale and starts the fade-out coroutine that re-enables clicks.
    /// </summary>
    public void Unpause()
    {
        ClearScreen();
        PauseItemsAndTimeScaleSetTo(false);
    }

    /// <summary>
    /// Tells the controller that combat is paused, then looks up the full data for the clicked
    /// slot's card. It fills the enlarged card and ability text before showing the overlay and
    /// freezing time.
    /// </summary>
    public void PauseCombat(C_CardGraphic aCardToShow)
    {
        mMainGameController.PauseCombat(true);
        // The lookup table depends on the slot's card type: captains and tokens have their own
        // tables, and every other type uses the regular card table. All three are keyed by the
        // slot's card id.
        C_Card lCard = aCardToShow.mCardType == ECardType.Captain ? mCardsInformation.GetCaptain(aCardToShow.GetCardId())
            : aCardToShow.mCardType == ECardType.Token ? mCardsInformation.GetToken(aCardToShow.GetCardId()) : mCardsInformation.GetCard(aCardToShow.GetCardId());
        mPausedCard.SetCardValues(lCard);
        // The ability text is built from the looked-up card data, not read from the slot.
        mPausedAbilities.text = lCard.GetTextFromAbilities();
        PauseItemsAndTimeScaleSetTo(true);
    }

    /// <summary>
    /// Shows or hides the whole pause overlay at once and switches time and the fader. Pausing sets
    /// Time.timeScale to 0, which halts DoAnimation's progress because it advances by real time
    /// multiplied by the time scale. The fades run on real time, so they still play while time is
    /// frozen.
    /// </summary>
    public void PauseItemsAndTimeScaleSetTo(bool aValue)
    {
        mPausedCard.gameObject.SetActive(aValue);
        mPausedAbilities.gameObject.SetActive(aValue);
        mPausedSprite.gameObject.SetActive(aValue);
        mPausedTextMesh.gameObject.SetActive(aValue);
        mPausedTooltip.gameObject.SetActive(aValue);
        mReturnToGame.gameObject.SetActive(aValue);
        if (aValue)
        {
            // With the time scale at 0, pending DoAnimation loops keep yielding each frame without
            // advancing.
            Time.timeScale = 0;
            StartCoroutine(BlackenerScreen());
        }
        else
        {
            // Resuming restores the current speed: speed 4 gives 0.5, for example. The fade-out
            // started next turns the card colliders back on when it ends.
            Time.timeScale = mTurnSpeed / 8f;
            
            StartCoroutine(ClearScreen());
        }
    }

    /// <summary>
    /// Fades the fader in to 80 percent black using real time, so it works while Time.timeScale is
    /// 0. Colliders are disabled first so cards behind the overlay cannot be clicked.
    /// </summary>
    IEnumerator BlackenerScreen()
    {
        AllCombatCollidersTo(false);            
        mFader.gameObject.SetActive(true);
        float lCurrentRealTime = Time.realtimeSinceStartup;
        float t = 0;

        while (t < 0.8f)
        {
            // t grows four times as fast as real time, so the fade reaches 0.8 after about 0.2
            // real seconds. Lerping from clear to black makes the alpha equal t, so t of 0.4 gives
            // a 40 percent overlay.
            t += (Time.realtimeSinceStartup - lCurrentRealTime) * 4;
            lCurrentRealTime = Time.realtimeSinceStartup;
            mFader.color = Color.Lerp(Color.clear, Color.black, t);

            yield return null;
        }

        // Pins alpha at exactly 0.8, because the last frame's step may have overshot it.
        mFader.color = new Color(mFader.color.r, mFader.color.g, mFader.color.b, 0.8f);
    }

    /// <summary>
    /// Fades the fader from its current colour toward clear over about 0.2 real seconds, then
    /// re-enables card colliders and hides the fader. Starting from alpha 0.8, t of 0.5 gives an
    /// alpha of 0.4, and the loop ends when t reaches 0.8, at an alpha of about 0.16.
    /// </summary>
    IEnumerator ClearScreen()
    {
        float lCurrentRealTime = Time.realtimeSinceStartup;
        float t = 0;
        // The start colour is captured once, so the fade lerps from a fixed colour instead of
        // compounding on each frame's result.
        Color lInitialColor = mFader.color;

        while (t < 0.8f)
        {
            t += (Time.realtimeSinceStartup - lCurrentRealTime) * 4;
            lCurrentRealTime = Time.realtimeSinceStartup;
            mFader.color = Color.Lerp(lInitialColor, Color.clear, t);
            // Snaps to fully clear once the alpha falls to 0.05 or below. From 0.8 that needs t of
            // about 0.94, so it happens only when the last step overshoots or the fade started
            // fainter.
            if (mFader.color.a <= 0.05f)
            {
                mFader.color = Color.clear;
            }
            yield return null;
        }

        // Colliders come back only after the fade and before the fader is hidden, so clicks during
        // the fade-out do nothing.
        AllCombatCollidersTo(true);
        mFader.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns click detection on or off for every card slot and the arrow by toggling their Collider
    /// components. Each of these objects must carry a Collider, or the access fails.
    /// </summary>
    public void AllCombatCollidersTo(bool aValue)
    {
        for (int i = 0; i < mGraphicCardBattlegroundHero.Count; i++)
        {
            mGraphicCardBattlegroundHero[i].gameObject.GetComponent<Collider>().enabled = aValue;
        }
        for (int i = 0; i < mGraphicCardBattlegroundVillain.Count; i++)
        {
            mGraphicCardBattlegroundVillain[i].gameObject.GetComponent<Collider>().enabled = aValue;
        }
        for (int i = 0; i < mGraphicCardHandHero.Count; i++)
        {
            mGraphicCardHandHero[i].gameObject.GetComponent<Collider>().enabled = aValue;
        }
        for (int i = 0; i < mGraphicCardHandVillain.Count; i++)
        {
            mGraphicCardHandVillain[i].gameObject.GetComponent<Collider>().enabled = aValue;
        }

        mGraphicCardDiscardHero.gameObject.GetComponent<Collider>().enabled = aValue;
        mGraphicCardDiscardVillain.gameObject.GetComponent<Collider>().enabled = aValue;
        mCaptainCardHero.gameObject.GetComponent<Collider>().enabled = aValue;
        mCaptainCardVillain.gameObject.GetComponent<Collider>().enabled = aValue;
        mSpellCard.gameObject.GetComponent<Collider>().enabled = aValue;

        mCombatArrowLogic.mArrowSprite.transform.parent.gameObject.GetComponent<Collider>().enabled = aValue;
    }

	/// <summary>
	/// Plays a turn's animation records in order, then its end records. Records are consumed from
	/// the front of the caller's lists, so both lists are empty when this finishes. Instant and
	/// parallel types are started without waiting, so the next record begins in the same frame;
	/// every other type is awaited. End records always run one at a time, and aAnimationEndStruct
	/// may be null.
	/// </summary>
	public IEnumerator DoAllAnimations(List<SAnimationStruct> aAnimationStruct, List<SAnimationEndStruct> aAnimationEndStruct)
    {
        // Shows the board and arrow, re-enables clicks and applies the current speed, since a
        // reset or the pause view may have changed them.
        mBoard.gameObject.SetActive(true);
        mCombatArrowLogic.gameObject.SetActive(true);
        AllCombatCollidersTo(true);
        Time.timeScale = mTurnSpeed / 8f;

        // The list is read at index 0 and shortened after each record, not iterated, so it is
        // drained in place.
        while (aAnimationStruct.Count > 0)
        {
            if (GetIfParallelAnimation(aAnimationStruct[0].sAnimationType))
            {
                // GetCard and sCard.GetCardType are evaluated here, before the coroutine starts.
                // Every record therefore needs a non-null sCard and a position that is valid for
                // the slot list its type uses.
                StartCoroutine(DoAnimation(aAnimationStruct[0].sCard, aAnimationStruct[0].sHero, aAnimationStruct[0].sAnimationType, aAnimationStruct[0].sPositionToAffect, new Vector3(0, mCardMaxOffsetY, 0), GetCard(aAnimationStruct[0].sAnimationType, aAnimationStruct[0].sPositionToAffect, aAnimationStruct[0].sHero, aAnimationStruct[0].sPower, aAnimationStruct[0].sCard.GetCardType() == ECardType.Captain), aAnimationStruct[0].sPower));
            }
            else
            {
                yield return StartCoroutine(DoAnimation(aAnimationStruct[0].sCard, aAnimationStruct[0].sHero, aAnimationStruct[0].sAnimationType, aAnimationStruct[0].sPositionToAffect, new Vector3(0, mCardMaxOffsetY, 0), GetCard(aAnimationStruct[0].sAnimationType, aAnimationStruct[0].sPositionToAffect, aAnimationStruct[0].sHero, aAnimationStruct[0].sPower, aAnimationStruct[0].sCard.GetCardType() == ECardType.Captain), aAnimationStruct[0].sPower));
            }

            // Removal is guarded so an already-empty list does not throw.
            if (aAnimationStruct.Count > 0)
            {
                aAnimationStruct.RemoveAt(0);
            }
        }

        if (aAnimationEndStruct != null)
        {
            while (aAnimationEndStruct.Count > 0)
            {
                // Each end step is awaited, so a Delay step holds back the state change that
                // follows it.
                yield return StartCoroutine(DoEndAnimation(aAnimationEndStruct[0].sAnimationType, aAnimationEndStruct[0].sLevel, aAnimationEndStruct[0].sStateToChange));

                aAnimationEndStruct.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Runs one animation record. It records the target slot's position and scale, does the type's
    /// setup, and steps the type's per-frame motion until mAnimationTime of scaled time has passed.
    /// It then runs the cleanup and puts the slot back where, and at the size, it started.
    /// </summary>
    IEnumerator DoAnimation(C_Card aCardAnimating, bool aIsMine, EAnimationType aAnimationType, int aPosition, Vector3 aInitialOffset, C_CardGraphic aCardToAffect, int aPower)
    {
        float t = 0;
        Vector3 originalPosition = aCardToAffect.transform.position;
        Vector3 originalScale = aCardToAffect.transform.localScale;

        // PauseFromTutorial holds playback until the tutorial reaches step 30. It is not a
        // parallel type, so DoAllAnimations waits here too.
        if(aAnimationType == EAnimationType.PauseFromTutorial)
        {
            while(mMainGameController.mTutorialManager.GetTutorialStep() < 30)
            {
                yield return null;
            }
        }

        // Hero cards are offset upward and villain cards downward, so each side's lunges and
        // incoming cards move in opposite directions.
        if(!aIsMine)
        {
            aInitialOffset = -aInitialOffset;
        }
        DoThingsAtStartOfAnimationType(aCardAnimating, aAnimationType, aCardToAffect, aPosition, aInitialOffset, aIsMine, aPower);


        // Runs after setup, so the slots that removal types emptied during setup, and the fallback
        // slot GetCard gives to Arrow, are not shown again.
        if(HasToActivate(aCardToAffect, aAnimationType))
        {
            aCardToAffect.gameObject.SetActive(true);
        }
        // Instant types skip the timed loop entirely, but still get FinishAnimation and the
        // position restore.
        if(GetIfAnimationIsInstant(aAnimationType))
        {
            t = mAnimationTime;
        }

        // Measured in real time and scaled by hand, so a change to Time.timeScale mid-animation
        // changes the speed from the next frame.
        float lastTime = Time.realtimeSinceStartup;

        // Progress is real frame time multiplied by Time.timeScale. At speed 8 (scale 1) the 0.4
        // second animation takes 0.4 real seconds, and at speed 1 (scale 0.125) it takes 3.2.
        // While paused at scale 0 it does not advance.
        while (t < mAnimationTime)
        {
            if (mAnimationTime < 0)
            {
                mAnimationTime = 0.1f;
            }

            // The last argument is the fraction of progress. It is computed before t advances and
            // while t is below mAnimationTime, so it is always under 1 here; the exact end state
            // is left to FinishAnimation.
            DoAnimationIteration(aCardAnimating, aAnimationType, aCardToAffect, aPosition, originalPosition, t, aInitialOffset, originalScale * mMaxScaleMultiplier, aIsMine, t / mAnimationTime);
            t += (Time.realtimeSinceStartup - lastTime) * Time.timeScale;
            lastTime = Time.realtimeSinceStartup;

            yield return null;
        }

        FinishAnimation(aCardAnimating, aAnimationType, aCardToAffect, aPosition, originalPosition, t, aInitialOffset, originalScale * mMaxScaleMultiplier, aIsMine);
        // Restoring position and scale undoes the Attack lunge, the draw and play offsets and the
        // spell growth, so the slot sits at its scene position for the next record.
        aCardToAffect.transform.position = originalPosition;
        aCardToAffect.transform.localScale = originalScale;

        // Hides the small marker again after cleanup, which also covers types whose setup showed
        // it.
        mMarkerSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies one frame of a timed animation. aLerpingTime runs from 0 toward 1 and never reaches
    /// 1 here; FinishAnimation sets any exact end state. Types without a case have no per-frame
    /// motion, though their timed loop still runs.
    /// </summary>
    public void DoAnimationIteration(C_Card aCardAnimating, EAnimationType aAnimationType, C_CardGraphic aCardToAffect, int aPosition, Vector3 aOriginalPosition, float aCurrentTotalTimeOfAnimation, Vector3 aNormalOffset, Vector3 aFinalScale, bool aIsMine, float aLerpingTime)
    {
        switch (aAnimationType)
        {
            case EAnimationType.Attack:
                // Attack goes out over the first half and back over the second. With an offset of
                // 0.25, a fraction of 0.25 puts the card 1.25 units out, and 0.5 puts it at the
                // full 2.5.
                if (aLerpingTime < 0.5f)
                {
                    aCardToAffect.transform.position = Vector3.Lerp(aOriginalPosition, aOriginalPosition + aNormalOffset * 10, aLerpingTime * 2);
                }
                else
                {
                    aCardToAffect.transform.position = Vector3.Lerp(aOriginalPosition + aNormalOffset * 10, aOriginalPosition, (aLerpingTime - 0.5f) * 2);
                }
                break;
            // Position 0 pans the camera from x 28 to x 0, and position 1 pans the reverse. The
            // slot GetCard returned plays no part here.
            case EAnimationType.MoveCamera:
                if (aPosition == 0)
                {
                    mMainGameController.mMainCamera.transform.position = Vector3.Lerp(new Vector3(28, 0, -20), new Vector3(0, 0, -20), aLerpingTime);
                }
                if (aPosition == 1)
                {
                    mMainGameController.mMainCamera.transform.position = Vector3.Lerp(new Vector3(0, 0, -20), new Vector3(28, 0, -20), aLerpingTime);
                }
                break;
            case EAnimationType.DestroyCreature:
                break;
            case EAnimationType.DrawCard:
                // Lerps from the card's current position, not its start, so each frame closes a
                // growing share of the remaining gap. The card eases into its slot from the offset
                // applied during setup.
                aCardToAffect.transform.position = Vector3.Lerp(aCardToAffect.transform.position, aOriginalPosition, aLerpingTime);
                break;
            case EAnimationType.PlayACard:
                break;
            case EAnimationType.PlayCreature:
                aCardToAffect.transform.position = Vector3.Lerp(aCardToAffect.transform.position, aOriginalPosition, aLerpingTime);
                break;
            case EAnimationType.PlaySpell:
                // Grows the spell card toward the enlarged scale while every visible part fades
                // from full to no alpha. At a fraction of 0.5, each part sits at half alpha.
                aCardToAffect.transform.localScale = Vector3.Lerp(aCardToAffect.transform.localScale, aFinalScale, aLerpingTime);
                aCardToAffect.mCardSprite.color = new Color(aCardToAffect.mCardSprite.color.r, aCardToAffect.mCardSprite.color.g, aCardToAffect.mCardSprite.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mCardSprite.color = new Color(aCardToAffect.mCardSprite.color.r, aCardToAffect.mCardSprite.color.g, aCardToAffect.mCardSprite.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mCost.color = new Color(aCardToAffect.mCost.color.r, aCardToAffect.mCost.color.g, aCardToAffect.mCost.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mOutlineSprite.color = new Color(aCardToAffect.mOutlineSprite.color.r, aCardToAffect.mOutlineSprite.color.g, aCardToAffect.mOutlineSprite.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityBackground.color = new Color(aCardToAffect.mAbilityBackground.color.r, aCardToAffect.mAbilityBackground.color.g, aCardToAffect.mAbilityBackground.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIcon1.color = new Color(aCardToAffect.mAbilityIcon1.color.r, aCardToAffect.mAbilityIcon1.color.g, aCardToAffect.mAbilityIcon1.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIcon2.color = new Color(aCardToAffect.mAbilityIcon2.color.r, aCardToAffect.mAbilityIcon2.color.g, aCardToAffect.mAbilityIcon2.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIcon3.color = new Color(aCardToAffect.mAbilityIcon3.color.r, aCardToAffect.mAbilityIcon3.color.g, aCardToAffect.mAbilityIcon3.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIcon4.color = new Color(aCardToAffect.mAbilityIcon4.color.r, aCardToAffect.mAbilityIcon4.color.g, aCardToAffect.mAbilityIcon4.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIconMalus1.color = new Color(aCardToAffect.mAbilityIconMalus1.color.r, aCardToAffect.mAbilityIconMalus1.color.g, aCardToAffect.mAbilityIconMalus1.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mAbilityIconMalus2.color = new Color(aCardToAffect.mAbilityIconMalus2.color.r, aCardToAffect.mAbilityIconMalus2.color.g, aCardToAffect.mAbilityIconMalus2.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                aCardToAffect.mCardName.color = new Color(aCardToAffect.mCardName.color.r, aCardToAffect.mCardName.color.g, aCardToAffect.mCardName.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                break;
            case EAnimationType.TakeDamage:
                // Fades the damage number from opaque toward invisible, keeping the red colour set
                // during setup.
                aCardToAffect.mNumberOverCard.color = new Color(aCardToAffect.mNumberOverCard.color.r, aCardToAffect.mNumberOverCard.color.g, aCardToAffect.mNumberOverCard.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                break;
            case EAnimationType.HealDamage:
                // Same fade as TakeDamage, applied to the green heal number.
                aCardToAffect.mNumberOverCard.color = new Color(aCardToAffect.mNumberOverCard.color.r, aCardToAffect.mNumberOverCard.color.g, aCardToAffect.mNumberOverCard.color.b, Mathf.Lerp(1, 0, aLerpingTime));
                break;
            case EAnimationType.Arrow:
                // The angle is 100 × (mAnimationTime − t) − 100 × t. With 0.4, the hero arrow
                // swings from 40 degrees at t 0 toward −40 degrees as t approaches 0.4; the
                // villain arrow mirrors it, from −40 toward 40.
                if (aIsMine)
                {
                    mCombatArrowLogic.mArrowSprite.transform.rotation = Quaternion.AngleAxis(100f * (mAnimationTime - aCurrentTotalTimeOfAnimation) - 100 * aCurrentTotalTimeOfAnimation, new Vector3(0, 0, 1));
                }
                else
                {
                    mCombatArrowLogic.mArrowSprite.transform.rotation = Quaternion.AngleAxis(-100f * (mAnimationTime - aCurrentTotalTimeOfAnimation) + 100 * aCurrentTotalTimeOfAnimation, new Vector3(0, 0, 1));
                }
                break;
            case EAnimationType.ReduceCost:
                // Spins the hand slot's sand watch from 0 toward −180 degrees, in step with
                // progress; at half time it is at −90. aPosition must be valid for the sand watch
                // lists.
                if (aIsMine)
                {
                    mSandWatchSpritesHero[aPosition].transform.rotation = Quaternion.Euler(0, 0, (-180) * (aCurrentTotalTimeOfAnimation / mAnimationTime));
                }
                else
                {
                    mSandWatchSpritesVillain[aPosition].transform.rotation = Quaternion.Euler(0, 0, -180 * (aCurrentTotalTimeOfAnimation / mAnimationTime));
                }
                break;
        }
    }

    /// <summary>
    /// Puts each type into its exact end state, then hides both markers and the effect animator.
    /// Types without a case only get the hiding.
    /// </summary>
    public void FinishAnimation(C_Card aCardAnimating, EAnimationType aAnimationType, C_CardGraphic aCardToAffect, int aPosition, Vector3 aFinalPosition, float aCurrentTimeOfAnimation, Vector3 aNormalOffset, Vector3 aFinalScale, bool aIsMine)
    {
        switch (aAnimationType)
        {
            case EAnimationType.Attack:
                break;
            case EAnimationType.MoveCamera:
                // Snaps the camera to the end of the pan, since the iteration loop stops before a
                // fraction of 1.
                if (aPosition == 0)
                {
                    mMainGameController.mMainCamera.transform.position = new Vector3(0, 0, -20);
                }
                if (aPosition == 1)
                {
                    mMainGameController.mMainCamera.transform.position = new Vector3(28, 0, -20);
                }
                break;
            case EAnimationType.DestroyCreature:
                break;
            case EAnimationType.DrawCard:
                break;
            case EAnimationType.PlayACard:
                break;
            case EAnimationType.PlayCreature:
                break;
            case EAnimationType.PlaySpell:
                // Zeroes the spell card's alpha and disables it. DoAnimation restores its scale
                // and position afterwards, ready for the next spell.
                aCardToAffect.mCardSprite.color = new Color(aCardToAffect.mCardSprite.color.r, aCardToAffect.mCardSprite.color.g, aCardToAffect.mCardSprite.color.b, 0);
                aCardToAffect.mCardSprite.color = new Color(aCardToAffect.mCardSprite.color.r, aCardToAffect.mCardSprite.color.g, aCardToAffect.mCardSprite.color.b, 0);
                aCardToAffect.mCost.color = new Color(aCardToAffect.mCost.color.r, aCardToAffect.mCost.color.g, aCardToAffect.mCost.color.b, 0);
                aCardToAffect.DisableCard();
                break;
            case EAnimationType.TakeDamage:
                // Leaves the damage number fully transparent, so it is invisible even though it
                // stays active.
                aCardToAffect.mNumberOverCard.color = new Color(aCardToAffect.mNumberOverCard.color.r, aCardToAffect.mNumberOverCard.color.g, aCardToAffect.mNumberOverCard.color.b, 0);
                break;
            case EAnimationType.HealDamage:
                aCardToAffect.mNumberOverCard.color = new Color(aCardToAffect.mNumberOverCard.color.r, aCardToAffect.mNumberOverCard.color.g, aCardToAffect.mNumberOverCard.color.b, 0);
                break;
            case EAnimationType.ReduceCost:
                if(aIsMine)
                {
                    // Returns the sand watch to upright after its half turn.
                    mSandWatchSpritesHero[aPosition].transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    mSandWatchSpritesVillain[aPosition].transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                break;
        }

        // Moves the small marker to the affected card before hiding it; DoAnimation hides it once
        // more after this returns.
        mMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
        mMarkerSprite.gameObject.SetActive(false);
        mBigMarkerSprite.gameObject.SetActive(false);

        mAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs one end-of-turn step. Delay waits aLevel seconds of real time, ignoring the speed
    /// setting, and returns at once for a level of 0 or less. ChangeState hands the given state to
    /// the controller. CameraZero moves the camera back to x 0 while keeping its y and z.
    /// </summary>
    IEnumerator DoEndAnimation(EAnimationFinish aAnimationFinish, int aLevel, EGameState aGameStateToChange)
    {
        if(aAnimationFinish == EAnimationFinish.Delay)
        {
            float t = 0;
            float lastTime = Time.realtimeSinceStartup;
            while (t < aLevel)
            {
                t += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;

                yield return null;
            }
        }

        if (aAnimationFinish == EAnimationFinish.ChangeState)
        {
            mMainGameController.ChangeActualGameState(aGameStateToChange);
        }
        if (aAnimationFinish == EAnimationFinish.CameraZero)
        {
            mMainGameController.mMainCamera.transform.position = new Vector3(0, mMainGameController.mMainCamera.transform.position.y, mMainGameController.mMainCamera.transform.position.z);
        }
    }

    /// <summary>
    /// Cycles the speed step on each click by doubling it and wrapping after 8: 2 → 4 → 8 → 1 → 2,
    /// with time scales of 0.25, 0.5, 1 and 0.125. The new scale applies at once, including to
    /// animations already running.
    /// </summary>
    public void ArrowClicked()
    {
        mTurnSpeed = mTurnSpeed * 2;
        if (mTurnSpeed > 8)
        {
            mTurnSpeed = 1;
        }
        mCombatArrowLogic.SetTurnSpeed(mTurnSpeed.ToString());
        Time.timeScale = mTurnSpeed / 8f;
    }

    /// <summary>
    /// Maps an animation record to the card slot it acts on. Most types use the battleground slot
    /// at aPosition on the acting side, and draw, cost reduction and hand removal use hand slots.
    /// Aim targets the opposing battleground and DamageAllEnemies the opposing captain. Types
    /// without a case, and PlayACard, which breaks out of the switch, fall back to the hero captain
    /// slot.
    /// </summary>
    public C_CardGraphic GetCard(EAnimationType aAnimationType, int aPosition, bool aIsMine, int aPower, bool aIsCaptain)
    {
        switch (aAnimationType)
        {
            case EAnimationType.Attack:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.DestroyCreature:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.DrawCard:
                if (aIsMine)
                {
                    return mGraphicCardHandHero[aPosition];
                }
                else
                {
                    return mGraphicCardHandVillain[aPosition];
                }
            case EAnimationType.PlayACard:
                break;
            case EAnimationType.PlayCreature:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.PlaySpell:
                return mSpellCard;
            case EAnimationType.ReduceCost:
                if (aIsMine)
                {
                    return mGraphicCardHandHero[aPosition];
                }
                else
                {
                    return mGraphicCardHandVillain[aPosition];
                }
            case EAnimationType.RemoveFromHand:
                if (aIsMine)
                {
                    return mGraphicCardHandHero[aPosition];
                }
                else
                {
                    return mGraphicCardHandVillain[aPosition];
                }
            case EAnimationType.SetCaptain:
                if (aIsMine)
                {
                    return mCaptainCardHero;
                }
                else
                {
                    return mCaptainCardVillain;
                }
            case EAnimationType.DamageAllEnemies:
                if (aIsMine)
                {
                    return mCaptainCardVillain;
                }
                else
                {
                    return mCaptainCardHero;
                }
            // For these types, aIsCaptain overrides aPosition, so a captain target never indexes
            // the battleground list.
            case EAnimationType.TakeDamage:
            case EAnimationType.HealDamage:
            case EAnimationType.DoAbility:
            case EAnimationType.UpdateStats:
                if (aIsMine)
                {
                    if(aIsCaptain)
                    {
                        return mCaptainCardHero;
                    }
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    if (aIsCaptain)
                    {
                        return mCaptainCardVillain;
                    }
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Discard:
                if (aIsMine)
                {
                    return mGraphicCardDiscardHero;
                }
                else
                {
                    return mGraphicCardDiscardVillain;
                }
            case EAnimationType.Stun:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            // Aim picks the slot on the opposite side from the acting card.
            case EAnimationType.Aim:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
            case EAnimationType.GiveAttackAllies:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.GiveAttackRandomAlly:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Poison:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Berserk:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.GiveHealthAlly:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.GiveDamage:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.ReduceAtkEnemy:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.DamageEnemy:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Regenerate:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Protect:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
            case EAnimationType.Resurrect:
                if (aIsMine)
                {
                    return mGraphicCardBattlegroundHero[aPosition];
                }
                else
                {
                    return mGraphicCardBattlegroundVillain[aPosition];
                }
        }
        // Fallback for MoveCamera, Arrow, the result types, PlayACard and any other unmatched
        // type. The caller still records and restores this slot's position, so it must exist.
        return mCaptainCardHero;
    }

    
    /// <summary>
    /// True unless the type is Arrow or one of the removal types; those leave the slot's visibility
    /// as setup left it.
    /// </summary>
    public bool HasToActivate(C_CardGraphic aCardGraphic, EAnimationType aAnimationType)
    {
        if(aAnimationType == EAnimationType.Arrow || aAnimationType == EAnimationType.RemoveFromHand || aAnimationType == EAnimationType.RemoveFromBattleground)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Plays an effect clip at the x of the given position, raised or lowered 2 units from the
    /// animator's home y. Attack and Aim go up for the hero and down for the villain; every other
    /// clip goes down for the hero and up for the villain. Types without a case leave the animator
    /// at home and do not activate it.
    /// </summary>
    public void AnimatorDoAnimation(EAnimationType aAnimationType, Vector3 aPosition, bool aIsMine)
    {
        // Resetting first keeps each offset relative to the home position, not to the previous
        // effect's spot.
        mAnimator.transform.position = mAnimatorInitialPosition;
        switch (aAnimationType)
        {
            case EAnimationType.Attack:
                mAnimator.gameObject.SetActive(true);
                // The z of the current position is kept, so clips always draw at the animator's
                // home depth.
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Attack");
                break;
            case EAnimationType.Stun:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Stun");
                break;
            case EAnimationType.HealDamage:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Heal");
                break;
            case EAnimationType.Aim:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Aim");
                break;
            case EAnimationType.GiveAttackAllies:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("GiveAttackAllies");
                break;
            case EAnimationType.GiveAttackRandomAlly:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("GiveAttackRandomAlly");
                break;
            case EAnimationType.Poison:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Poison");
                break;
            case EAnimationType.Regenerate:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Regenerate");
                break;
            case EAnimationType.Protect:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Protect");
                break;
            case EAnimationType.Berserk:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Berserk");
                break;
            case EAnimationType.GiveHealthAlly:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("GiveHealthAlly");
                break;
            case EAnimationType.GiveDamage:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("GiveAttackAllies");
                break;
            case EAnimationType.DamageEnemy:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("DmgEnemy");
                break;
            case EAnimationType.ReduceAtkEnemy:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("ReduceAtkEnemy");
                break;
            case EAnimationType.Resurrect:
                mAnimator.gameObject.SetActive(true);
                if (aIsMine)
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y - 2, mAnimator.transform.position.z);
                }
                else
                {
                    mAnimator.transform.position = new Vector3(aPosition.x, mAnimatorInitialPosition.y + 2, mAnimator.transform.position.z);
                }
                mAnimator.Play("Resurrect");
                break;
        }
    }

    /// <summary>
    /// Setup for one animation before any motion. Depending on the type, it refreshes the slot's
    /// shown card data, places markers, starts effect clips, shifts hand or battleground slots, or
    /// shows the result banner. aInitialOffset arrives already flipped for the villain side.
    /// </summary>
    public void DoThingsAtStartOfAnimationType(C_Card aCardAnimating, EAnimationType aAnimationType, C_CardGraphic aCardToAffect, int aPosition, Vector3 aInitialOffset, bool aIsMine, int aPower)
    {
        switch (aAnimationType)
        {
            case EAnimationType.Attack:
                // The effect clip is placed from the slot's position before the card data is
                // refreshed.
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                // Refreshes the attacker's board values before the lunge begins.
                aCardToAffect.SetCardValues(aCardAnimating, EBoardZone.Battleground);
                break;
            case EAnimationType.Stun:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                break;
            case EAnimationType.Aim:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.GiveAttackAllies:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.GiveAttackRandomAlly:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.Poison:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.Berserk:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.GiveHealthAlly:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.GiveDamage:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.ReduceAtkEnemy:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.DamageEnemy:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.Regenerate:
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.Protect:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.Resurrect:
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                break;
            case EAnimationType.DestroyCreature:
                break;
            case EAnimationType.Discard:
                // Shows the discarded card in the side's discard slot. As an instant type, it has
                // no timed phase.
                aCardToAffect.SetCardValues(aCardAnimating);
                break;
            case EAnimationType.DrawCard:
                mMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mMarkerSprite.gameObject.SetActive(true);
                // Moves the drawn card off its slot by the initial offset; DrawCard's iteration
                // then eases it back in.
                aCardToAffect.transform.position = aCardToAffect.transform.position + aInitialOffset;
                
                aCardToAffect.SetCardValues(aCardAnimating);
                break;
            case EAnimationType.PlayACard:
                break;
            case EAnimationType.PlayCreature:
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                // Same offset-then-ease-in as DrawCard, but filling the slot with battleground
                // values.
                aCardToAffect.transform.position = aCardToAffect.transform.position + aInitialOffset;
                aCardToAffect.SetCardValues(aCardAnimating, EBoardZone.Battleground);
                break;
            case EAnimationType.PlaySpell:
                aCardToAffect.SetCardValues(aCardAnimating);
                break;
            case EAnimationType.RemoveFromHand:
                // Removal happens entirely here in setup, because removal is an instant type with
                // no timed phase.
                if(aIsMine)
                {
                    RemoveCardFromHand(mGraphicCardHandHero, aPosition, true);
                }
                else
                {
                    RemoveCardFromHand(mGraphicCardHandVillain, aPosition, false);
                }
                break;
            case EAnimationType.RemoveFromBattleground:
                if (aIsMine)
                {
                    RemoveCardFromBattleground(mGraphicCardBattlegroundHero, aPosition);
                }
                else
                {
                    RemoveCardFromBattleground(mGraphicCardBattlegroundVillain, aPosition);
                }
                break;
            case EAnimationType.ReduceCost:
                // The cost text must hold an integer, or int.Parse throws. "3" becomes "2", and
                // the same slot's sand watch label shows "2". Values are not clamped, so 0 becomes
                // −1.
                int lCost = int.Parse(aCardToAffect.mCost.text);
                aCardToAffect.mCost.text = (lCost - 1).ToString();

                if (aIsMine)
                {
                    mSandWatchSpritesHero[aPosition].gameObject.SetActive(true);
                    mTextSandWatchSpritesHero[aPosition].gameObject.SetActive(true);
                    mTextSandWatchSpritesHero[aPosition].text = aCardToAffect.mCost.text;
                }
                else
                {
                    mSandWatchSpritesVillain[aPosition].gameObject.SetActive(true);
                    mTextSandWatchSpritesVillain[aPosition].gameObject.SetActive(true);
                    mTextSandWatchSpritesVillain[aPosition].text = aCardToAffect.mCost.text;
                }
                break;
            case EAnimationType.TakeDamage:
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                // Shows the power as a red number over the card and updates the health label from
                // the card's current life. The iteration then fades the number.
                aCardToAffect.mNumberOverCard.gameObject.SetActive(true);
                aCardToAffect.mNumberOverCard.text = aPower.ToString();
                aCardToAffect.mNumberOverCard.color = Color.red;
                aCardToAffect.mHealth.text = aCardAnimating.GetCurrentLife().ToString();
                break;
            case EAnimationType.HealDamage:
                // Healing also plays the "Heal" clip, placed on the side opposite to Attack's.
                AnimatorDoAnimation(aAnimationType, aCardToAffect.transform.position, aIsMine);
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                aCardToAffect.mNumberOverCard.gameObject.SetActive(true);
                aCardToAffect.mNumberOverCard.text = aPower.ToString();
                // Green marks healing where TakeDamage uses red; both fade the same way.
                aCardToAffect.mNumberOverCard.color = Color.green;
                aCardToAffect.mHealth.text = aCardAnimating.GetCurrentLife().ToString();
                break;
            case EAnimationType.UpdateStats:
                aCardToAffect.SetCardValues(aCardAnimating, EBoardZone.Battleground);
                break;
            case EAnimationType.SetCaptain:
                aCardToAffect.SetCardValues(aCardAnimating);
                break;
            case EAnimationType.DoAbility:
                mBigMarkerSprite.gameObject.transform.position = aCardToAffect.gameObject.transform.position;
                mBigMarkerSprite.gameObject.SetActive(true);
                break;
            case EAnimationType.Win:
                // Each result banner also shows a sprite named after the hero captain, read from
                // the hero captain slot.
                mAnnounce.gameObject.SetActive(true);
                mAnnounce.SetSprite("Victory");

                mAnnounceCaptainSprite.gameObject.SetActive(true);
                mAnnounceCaptainSprite.SetSprite(mCaptainCardHero.GetCaptainName());
                break;
            case EAnimationType.Lost:
                mAnnounce.gameObject.SetActive(true);
                mAnnounce.SetSprite("Defeat");
                mAnnounceCaptainSprite.gameObject.SetActive(true);
                mAnnounceCaptainSprite.SetSprite(mCaptainCardHero.GetCaptainName());
                break;
            case EAnimationType.DrawBattle:
                mAnnounce.gameObject.SetActive(true);
                mAnnounce.SetSprite("Draw");
                mAnnounceCaptainSprite.gameObject.SetActive(true);
                mAnnounceCaptainSprite.SetSprite(mCaptainCardHero.GetCaptainName());
                break;
            case EAnimationType.Arrow:
                // For Arrow, the position field carries the turn number shown on the arrow.
                mCombatArrowLogic.SetTextTurn(aPosition.ToString());
                break;
        }
    }

    /// <summary>
    /// Removes the battleground card at aPosition and closes the gap. Each later slot whose
    /// successor holds a valid card copies that card one place down and is enabled, and each slot
    /// whose successor is empty is disabled. For example, with slots 0–3 filled and aPosition 1:
    /// slot 1 takes card 2, slot 2 takes card 3, and slot 3 is disabled.
    /// </summary>
    void RemoveCardFromBattleground(List<C_CardGraphic> aListToRemoveCard, int aPosition)
    {
        aListToRemoveCard[aPosition].DisableCard();
        // The loop stops one short of the end so that i + 1 stays inside the list.
        for (int i = aPosition; i < aListToRemoveCard.Count - 1; i++)
        {
            if (aListToRemoveCard[i + 1].GetValidCard())
            {
                aListToRemoveCard[i].CopyCard(aListToRemoveCard[i + 1]);
                aListToRemoveCard[i].EnableCard();
            }
            else
            {
                aListToRemoveCard[i].DisableCard();
            }
        }

        // Index 9 is the last slot when the list has ten entries. It is cleared unconditionally
        // because any card it held has already been copied down.
        aListToRemoveCard[9].DisableCard();
    }

    /// <summary>
    /// Same shift as RemoveCardFromBattleground, applied to hand slots. Each slot's sand watch
    /// moves with its card: the cost label is taken from the copied card and the hourglass
    /// visibility from the next slot. Emptied slots hide their sand watch. aIsMine chooses between
    /// the hero and villain sand watch lists.
    /// </summary>
    void RemoveCardFromHand(List<C_CardGraphic> aListToRemoveCard, int aPosition, bool aIsMine)
    {
        aListToRemoveCard[aPosition].DisableCard();
        for (int i = aPosition; i < aListToRemoveCard.Count - 1; i++)
        {
            if(aListToRemoveCard[i + 1].GetValidCard())
            {
                aListToRemoveCard[i].CopyCard(aListToRemoveCard[i + 1]);
                aListToRemoveCard[i].EnableCard();
                
                if (aIsMine)
                {
                    // The label is read after the copy, so it shows the moved card's cost,
                    // including any earlier reduction.
                    mTextSandWatchSpritesHero[i].text = aListToRemoveCard[i].mCost.text;
                    mSandWatchSpritesHero[i].gameObject.SetActive(mSandWatchSpritesHero[i + 1].gameObject.activeSelf);
                    mTextSandWatchSpritesHero[i].gameObject.SetActive(mTextSandWatchSpritesHero[i + 1].gameObject.activeSelf);
                }
                else
                {
                    mTextSandWatchSpritesVillain[i].text = aListToRemoveCard[i].mCost.text;
                    mSandWatchSpritesVillain[i].gameObject.SetActive(mSandWatchSpritesVillain[i + 1].gameObject.activeSelf);
                    mTextSandWatchSpritesVillain[i].gameObject.SetActive(mTextSandWatchSpritesVillain[i + 1].gameObject.activeSelf);
                }
            }
            else
            {
                if(aIsMine)
                {
                    mSandWatchSpritesHero[i].gameObject.SetActive(false);
                    mTextSandWatchSpritesHero[i].gameObject.SetActive(false);
                }
                else
                {
                    mSandWatchSpritesVillain[i].gameObject.SetActive(false);
                    mTextSandWatchSpritesVillain[i].gameObject.SetActive(false);
                }
                aListToRemoveCard[i].DisableCard();
            }
        }

        // Clears index 9, the last slot when the hand list has ten entries, because its card has
        // already been copied down.
        aListToRemoveCard[9].DisableCard();
    }

    /// <summary>
    /// Enables the slot for a board zone. Battleground and hand use aPosition, discard ignores it,
    /// and any other zone does nothing.
    /// </summary>
    void EnableGameObject(EBoardZone aBoardZone, int aPosition, bool aHero)
    {
        switch (aBoardZone)
        {
            case EBoardZone.Battleground:
                if (aHero)
                {
                    mGraphicCardBattlegroundHero[aPosition].EnableCard();
                }
                else
                {
                    mGraphicCardBattlegroundVillain[aPosition].EnableCard();
                }
                break;
            case EBoardZone.Discard:
                if (aHero)
                {
                    mGraphicCardDiscardHero.EnableCard();
                }
                else
                {
                    mGraphicCardDiscardVillain.EnableCard();
                }
                break;
            case EBoardZone.Hand:
                if (aHero)
                {
                    mGraphicCardHandHero[aPosition].EnableCard();
                }
                else
                {
                    mGraphicCardHandVillain[aPosition].EnableCard();
                }
                break;
        }

    }

    /// <summary>
    /// Mirrors EnableGameObject, disabling the chosen slot instead.
    /// </summary>
    void DisableGameObject(EBoardZone aBoardZone, int aPosition, bool aHero)
    {
        switch (aBoardZone)
        {
            case EBoardZone.Battleground:
                if (aHero)
                {
                    mGraphicCardBattlegroundHero[aPosition].DisableCard();
                }
                else
                {
                    mGraphicCardBattlegroundVillain[aPosition].DisableCard();
                }
                break;
            case EBoardZone.Discard:
                if (aHero)
                {
                    mGraphicCardDiscardHero.DisableCard();
                }
                else
                {
                    mGraphicCardDiscardVillain.DisableCard();
                }
                break;
            case EBoardZone.Hand:
                if (aHero)
                {
                    mGraphicCardHandHero[aPosition].DisableCard();
                }
                else
                {
                    mGraphicCardHandVillain[aPosition].DisableCard();
                }
                break;
        }
    }

    /// <summary>
    /// Instant types do all their work in setup and skip DoAnimation's timed loop.
    /// </summary>
    bool GetIfAnimationIsInstant(EAnimationType aCheckAnimation)
    {
        return aCheckAnimation == EAnimationType.RemoveFromBattleground || aCheckAnimation == EAnimationType.RemoveFromHand
            || aCheckAnimation == EAnimationType.SetCaptain || aCheckAnimation == EAnimationType.UpdateStats || aCheckAnimation == EAnimationType.Discard;
    }

    /// <summary>
    /// Parallel types are started by DoAllAnimations without waiting: every instant type, plus
    /// DoAbility and ReduceCost, which still run a timed loop that may overlap the next record.
    /// </summary>
    bool GetIfParallelAnimation(EAnimationType aCheckAnimation)
    {
        return GetIfAnimationIsInstant(aCheckAnimation) || GetIfAnimationCanBeDoneAtSameTime(aCheckAnimation);
    }

    /// <summary>
    /// The two types that animate but may overlap the record after them.
    /// </summary>
    bool GetIfAnimationCanBeDoneAtSameTime(EAnimationType aCheckAnimation)
    {
        return aCheckAnimation == EAnimationType.DoAbility || aCheckAnimation == EAnimationType.ReduceCost;
    }
}
