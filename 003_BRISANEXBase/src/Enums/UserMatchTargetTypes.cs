namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Account field that a user match is made on.
    /// </summary>
    public enum UserMatchTargetTypes
    {
        Mailbox = 1,
        RealName = 2
    }
}
