/*
 * Fades a rendered overlay from transparent to black and back in one run. StartFading activates
 * it. Update then eases the colour toward black until alpha reaches 0.95, then toward clear until
 * alpha drops to 0.05, when it snaps to clear and deactivates itself. Callers poll FadedToBlack,
 * ChangedFadingFromBlackToClear and FadedToClear to time work behind the black screen.
 */
using UnityEngine;

public class C_ScreenFader : MonoBehaviour
{
    public float mFadeSpeed = 1.5f;

    private bool mFading;
    private bool mFadedToBlackComplete;
    private bool mFadedToClearComplete;

    private Material animatedMaterial;

    void Awake()
    {
        // Starts fully transparent, so the overlay hides nothing until a fade runs.
        animatedMaterial = GetComponent<Renderer>().materials[0];

        animatedMaterial.color = new Color(animatedMaterial.color.r, animatedMaterial.color.g,
                                           animatedMaterial.color.b, 0);
    }

    void Update()
    {
        if (mFading)
        {
            if (IsFadingBlack())
                FadeToBlack();
            else if (IsFadingClear())
                FadeToClear();
        }
    }

    private void FadeToClear()
    {
        // Lerping from the current colour by mFadeSpeed × deltaTime closes a fixed share of the
        // gap each frame, 1.5 × 1/60 = 2.5% at 60 fps. The fade therefore slows near its end,
        // which is why it stops at the 0.05 threshold.
        animatedMaterial.color = Color.Lerp(animatedMaterial.color, Color.clear, mFadeSpeed * Time.deltaTime);

        if (animatedMaterial.color.a <= 0.05f)
        {
            animatedMaterial.color = Color.clear;
            gameObject.SetActive(false);
            mFadedToClearComplete = true;
            mFading = false;
        }
    }

    private void FadeToBlack()
    {
        animatedMaterial.color = Color.Lerp(animatedMaterial.color, Color.black, mFadeSpeed * Time.deltaTime);

        if (animatedMaterial.color.a >= 0.95f)
            mFadedToBlackComplete = true;
    }

    public void StartFading()
    {
        mFading = true;
        mFadedToBlackComplete = false;
        mFadedToClearComplete = false;
        gameObject.SetActive(true);
    }

    public bool FadedToBlack()
    {
        return mFadedToBlackComplete;
    }

    public bool FadedToClear()
    {
        return mFadedToClearComplete;
    }

    public bool IsFadingBlack()
    {
        return mFading && !FadedToBlack();
    }

    public bool IsFadingClear()
    {
        return mFading && FadedToBlack() && !FadedToClear();
    }

    public bool ChangedFadingFromBlackToClear()
    {
		return mFading && FadedToBlack() && animatedMaterial.color.a >= 0.95f;
    }

    public Color GetMaterialColor()
    {
        return animatedMaterial.color;
    }
}
