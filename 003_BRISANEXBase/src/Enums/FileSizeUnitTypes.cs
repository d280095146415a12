namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// File size units.
    /// </summary>
    public enum FileSizeUnitTypes
    {
        Bytes = 1,
        KB = 1024,
        MB = 1048576
    }
}
