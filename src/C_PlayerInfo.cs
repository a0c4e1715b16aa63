/*
 * Holds a player's captain and a pair of total and current life values. SetTotalLife alone leaves
 * current life as it was. InitializeLife or SetTotalLifeAndResetCurrentLife copies the total into
 * current life.
 */
using UnityEngine;

public class C_PlayerInfo {

    private ECaptain mPlayerCaptain;
    private int mTotalLife;
    private int mCurrentLife;

    public void InitializeLife() {
        mCurrentLife = mTotalLife;
    }
    public ECaptain GetPlayerCaptain() {
        return mPlayerCaptain;
    }
    public void SetPlayerCaptain(ECaptain aCaptainToSet) {
        mPlayerCaptain = aCaptainToSet;
    }
    public void TakeDamage(C_Card aCardDoingDamage, int aDamage, EDamageType aDamageType) {
    }
    public int GetCurrentLife() {
        return mCurrentLife;
    }
    public int GetTotalLife() {
        return mTotalLife;
    }
    public void SetTotalLife(int aLifeToSet) {
        mTotalLife = aLifeToSet;
    }
    public void SetCurrentLife(int aLifeToSet) {
        mCurrentLife = aLifeToSet;
    }
    /// <summary>
    /// Sets both values to the same number: 30 gives a total of 30 and a current life of 30.
    /// </summary>
    public void SetTotalLifeAndResetCurrentLife(int aTotalLifeToSet) {
        SetTotalLife(aTotalLifeToSet);
        SetCurrentLife(aTotalLifeToSet);
    }
}
