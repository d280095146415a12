namespace telnorix.Base.Enums
{
    /// <summary>
    /// Sets the behaviour of the form when it is double-clicked in a list
    /// </summary>
    public enum DoubleClickBehaviour
    {
        Edit = 0,
        View = 1
    }
}
