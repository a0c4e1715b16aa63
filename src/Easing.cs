using System;

/// <summary>
/// Ease-in-out curves for Lerp factors: aProgress runs from 0 to 1 (clamped, callers may run
/// past 1) and the answer is the eased factor, 0 at the start, 0.5 at the middle, 1 at the end.
/// </summary>
public static class Easing
{
    public static float EaseInOut(double aProgress, EasingType aType)
    {
        double lProgress = Math.Max(0.0, Math.Min(1.0, aProgress));
        switch (aType)
        {
            case EasingType.Step:
                return lProgress < 0.5 ? 0f : 1f;
            case EasingType.Linear:
                return (float)lProgress;
            case EasingType.Sine:
                return (float)(0.5 - Math.Cos(lProgress * Math.PI) / 2.0);
            default:
                // Quadratic..Quintic are the powers 2..5.
                int lPower = aType - EasingType.Quadratic + 2;
                return (float)(lProgress < 0.5 ? Math.Pow(2.0 * lProgress, lPower) / 2.0 : 1.0 - Math.Pow(2.0 * (1.0 - lProgress), lPower) / 2.0);
        }
    }
}
