/*
 * Shows the daily-login reward popup. SetWindowStats stores the number of completed days and then
 * calls the base three-argument overload. WindowActivated uses that count to mark earlier days as
 * done, hide later ones and highlight the next day, then starts a coroutine that animates the
 * newest completed day's check and marker. The day count must be set before the window is
 * activated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_PopupWindowLoginEveryday : C_PopupWindow
{
    public tk2dSprite mLogInEverydayRewardGrid;
    private int mNumberOfDays = 1;
    public List<tk2dSprite> mDayMarkers;
    public List<tk2dSprite> mChecks;

    public void SetWindowStats(string aTextToPut, bool aOnlyOkButton, bool aActivateNow, int aNumberOfCompletedDays)
    {
        mNumberOfDays = aNumberOfCompletedDays;

        this.SetWindowStats(aTextToPut, aOnlyOkButton, aActivateNow);
    }

    public override void WindowActivated(bool aValue)
    {
        base.WindowActivated(aValue);

        // Marks every completed day except the newest one. For example, 3 completed days marks
        // indices 0 and 1, and index 2 is left for the animation below.
        for (int i = 0; i < mNumberOfDays-1; ++i)
        {
            mDayMarkers[i].SetSprite("LIECompleted");
            mDayMarkers[i].gameObject.SetActive(aValue);
            mChecks[i].gameObject.SetActive(aValue);
        }

        // Hides the entries after the newest completed day. With 3 days, indices 3 and up are
        // hidden and index 2 is not changed.
        for (int i = mNumberOfDays; i < mChecks.Count; ++i)
        {
            mDayMarkers[i].gameObject.SetActive(false);
            mChecks[i].gameObject.SetActive(false);
        }

        // Index mNumberOfDays is the day after the newest completed one, shown as the current day.
        // With 3 days, index 3 gets LIEActualDay.
        if (mNumberOfDays < 10)
        {
            mDayMarkers[mNumberOfDays].gameObject.SetActive(true);
            mDayMarkers[mNumberOfDays].SetSprite("LIEActualDay");
        }
        
        mLogInEverydayRewardGrid.gameObject.SetActive(aValue);

        if (aValue == true)
        {
            // Index mNumberOfDays-1 is the newest completed day, so the count must be at least 1
            // here.
            StartCoroutine(ScaleCheckAndGiveAlpha(mChecks[mNumberOfDays-1], mDayMarkers[mNumberOfDays-1], 1f, EasingType.Quadratic));
        }
    }


    /// <summary>
    /// Scales the check from four times its size down to its original scale while fading the marker
    /// from alpha 0 to its starting color. Progress uses Time.realtimeSinceStartup, so it is not
    /// affected by Time.timeScale.
    /// </summary>
    private IEnumerator ScaleCheckAndGiveAlpha(tk2dSprite aSpriteToScale, tk2dSprite aSpriteToGiveAlpha, float time, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;
        var t = 0.0f;
        Vector3 originalScale = aSpriteToScale.scale;
        Vector3 targetScale = originalScale * 4.0f;
        var lastTime = Time.realtimeSinceStartup;
        Color initialColor = new Color(aSpriteToGiveAlpha.color.r,
                               aSpriteToGiveAlpha.color.g,
                               aSpriteToGiveAlpha.color.b, 0.0f);
        Color coloredSprite = aSpriteToGiveAlpha.color;

        aSpriteToScale.gameObject.SetActive(true);
        aSpriteToGiveAlpha.gameObject.SetActive(true);

        while (t < 1)
        {
            aSpriteToScale.scale = Vector3.Lerp(targetScale, originalScale, easingFunction(t, ease));
            aSpriteToGiveAlpha.color = Color.Lerp(initialColor, coloredSprite, easingFunction(t, ease));
            // Adds the elapsed real seconds divided by the duration. With time 1 and a 0.25 s
            // frame, t grows by 0.25.
            t += (Time.realtimeSinceStartup - lastTime) / time;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
    }
}
