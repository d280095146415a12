namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Ways of logging on: the login form or a deploy link (login_type=deploy).
    /// </summary>
    public enum LoginTypes
    {
        Standard = 1,
        Deploy = 2
    }
}
