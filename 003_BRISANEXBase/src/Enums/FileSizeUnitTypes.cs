namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Attachmnets size units.
    /// </summary>
    public enum AttachmentsSizeUnits
    {
        Bytes = 1,
        KB = 1024,
        MB = 1048576
    }
}
