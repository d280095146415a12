using BRISANEX.Base.Enums;

namespace BRISANEX.Base.Interfaces
{
    /// <summary>
    /// Options of the logged-in user, handed in by the web application.
    /// </summary>
    public interface IUserOptions
    {
        /// <summary>
        /// OPT_ACC_LOCAL_NUMBER_FORMAT as its type.
        /// </summary>
        NumberFormatTypes AccLocalNumberFormat_Typed { get; }
    }
}
