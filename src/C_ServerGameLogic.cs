/*
 * 
 *  Server State machine for the match flow
 * 
 * 
 */

public class C_ServerGameLogic
{
    /// <summary>
    /// Created by InitializeServerGameLogic, so DoCombatServer needs that call first.
    /// </summary>
    private C_CombatModule mCombatModule;

    public void InitializeServerGameLogic(C_CardsInformation aCardInformation, 
                                          C_Database aDatabase)
    {
        mCombatModule = new C_CombatModule();
        // The third argument is null for this server-side setup.
        mCombatModule.InitializeModule(aDatabase, aCardInformation, null);
    }

    public string DoCombatServer(string aDeck1, string aDeck2)
    {
        // Passes the two serialized decks through and returns the module's result string as is.
        return mCombatModule.DoCombatServer(aDeck1, aDeck2);
    }
}
