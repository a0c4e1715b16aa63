/// <summary>
/// Holds one fixed integer requirement value for each named captain, as constants.
/// </summary>
class CaptainRequirements
{
	public const int TyedanRequirements = 7;
	public const int VesthRequirements = 3;
	public const int InjrosRequirements = 2;
	public const int NualaRequirements = 6;
	public const int TorgundRequirements = 4;
	public const int DagaarRequirements = 5;
}
