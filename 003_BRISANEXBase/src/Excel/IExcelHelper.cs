/*
 * Contract exposing an xlsgen IXlsEngine property and a parameterless Initialize method.
 */
using Interop.xlsgen;

namespace BRISANEX.Base.Excel
{
    public interface IExcelHelper
    {
        IXlsEngine engine { get; }
        void Initialize();
    }
}
