/*
 * Logon contract: Logon returns a LogonERRORCODES value and passes message text back through
 * logonErrorMSG, while CurrentUser exposes the user object.
 */
using BRISANEX.Base;
using BRISANEX.Base.Interfaces;
using BRISANEX.Base.Enums;

namespace BRISANEX.BL
{
    public interface ILogonHandler
    {
        IASXUser CurrentUser { get; }
        LogonERRORCODES Logon(string userName, string password, LoginTypes loginType, out string logonErrorMSG);
        void LogOff();
    }
    
}
