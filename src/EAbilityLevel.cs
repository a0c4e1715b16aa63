/// <summary>
/// Pairs an ability with a level and the timing at which it fires.
/// </summary>
public struct EAbilityLevel
{
    public EAbilities sAbility;
    public int sAbilityLevel;
    public EWhenAbilitiesGetFired sAbilityTiming;
}
