// Stand-in for the xlsgen type library's IXlsEngine (the Excel generation engine that xlsgen.dll's
// Start() hands out as a COM object). ExcelHelper only starts the engine and holds it, so the
// interface is the bare COM object; the Excel engine itself is not rebuilt.
using System.Runtime.InteropServices;

namespace Interop.xlsgen
{
    [ComImport]
    [Guid("5B5A5E63-2B1E-4B8B-9E0A-7A3C1D2E4F01")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXlsEngine
    {
    }
}
