public partial class C_ClientAccountStorage
{
    public partial struct Account
    {
        public string mUsername;
        public string mPassword;
        public string mEmail;
        public int mAge;
        public bool mIsMember;
        public string mDeck1;
        public string mDeck2;
        public string mDeck3;
        public string mDeck4;
        public string mDeck5;
        public int mSelectedDeck;
        public Collection mCollection;
    }

    /// <summary>
    /// Account is a struct, so copying mAccount into a local gives a copy. Changes must be made on
    /// mAccount itself.
    /// </summary>
    public Account mAccount;

}
