namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Languages of the user interface, by two-letter code.
    /// </summary>
    public enum Languages
    {
        EN = 1,
        IT = 2,
        FR = 3,
        DE = 4
    }
}
