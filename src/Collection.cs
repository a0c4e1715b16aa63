/// <summary>
/// A player's card collection in the legacy account file (C_ClientAccountStorage.Account). It is
/// stored through XmlSerializer, so it stays public with a parameterless constructor.
/// </summary>
public class Collection
{
}
