/*
 * Turns a byte count into a display size and unit text by picking the largest unit whose
 * multiplier the count reaches, then dividing by that multiplier.
 */
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

using telnorix.Base;

using BRISANEX.Base.Enums;
namespace BRISANEX.Base.Helpers
{
    public class ExtractSizeAndUnit
    {
        private decimal _size;
        private string _units;

        public decimal Size { get { return _size; } }
        public string Unit { get { return _units; } }

        public ExtractSizeAndUnit(long fileSize)
        {
            // Units are checked from largest to smallest, so zero or negative sizes end up as
            // Bytes.
            FileSizeUnitTypes? formatType = null;
            if (fileSize >= FileSizeUnitTypes.MB.Multiplier())
                formatType = FileSizeUnitTypes.MB;
            else if (fileSize >= FileSizeUnitTypes.KB.Multiplier())
                formatType = FileSizeUnitTypes.KB;
            else
                formatType = FileSizeUnitTypes.Bytes;

            // For example, a size equal to the KB multiplier gives Size 1 and the KB description
            // as Unit.
            _size = fileSize / formatType.Value.Multiplier();
            _units = formatType.Value.GetDescription();
        }
    }
}
