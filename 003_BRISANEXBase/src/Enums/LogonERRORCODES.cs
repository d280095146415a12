namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Results of a logon.
    /// </summary>
    public enum LogonERRORCODES
    {
        OK = 0,
        WRONG_USER_OR_PASSWORD = 1,
        ACCOUNT_DISABLED = 2
    }
}
