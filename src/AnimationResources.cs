/// <summary>
/// Plain data types for animations: one struct describes an animation's target, card and power,
/// another what follows its end.
/// </summary>
public struct SAnimationEndStruct
{
    public EGameState sStateToChange;
    public EAnimationFinish sAnimationType;
    public int sLevel;
}

public struct SAnimationStruct
{
    public int sPositionToAffect;
    public bool sHero;
    public EAnimationType sAnimationType;
    public C_Card sCard;
    public int sPower;
}

public enum EAnimationFinish {ChangeState, Delay, CameraZero}
