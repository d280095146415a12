namespace BRISANEX.Base.Interfaces
{
    /// <summary>
    /// A logged-on user of the archive.
    /// </summary>
    public interface IASXUser
    {
    }
}
