/*
 * Obtains an xlsgen engine from a native Start export through P/Invoke. The engine property
 * returns null until Initialize has run.
 */
using System.Runtime.InteropServices;
using Interop.xlsgen;

namespace BRISANEX.Base.Excel
{
    public class ExcelHelper : IExcelHelper
    {
        private IXlsEngine _engine;
        [DllImport("xlsgen.dll")]
        private static extern IXlsEngine Start();
        public IXlsEngine engine
        {
            get
            {
                return _engine;
            }
        }
        public void Initialize()
        {
            // Each call replaces the stored engine reference with a fresh Start result.
            _engine = Start();
        }
    }
}
