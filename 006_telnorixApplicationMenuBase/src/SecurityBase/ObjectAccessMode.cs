namespace telnorix.Application.SecurityBase
{
    /// <summary>
    /// Access granted to an object (e.g. a menu item) when no security rule decides otherwise
    /// </summary>
    public enum ObjectAccessMode
    {
        Deny = 0,
        Allow = 1
    }
}
