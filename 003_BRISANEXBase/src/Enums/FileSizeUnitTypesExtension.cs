using System;
using PostSharp.Aspects;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    ///     Extension methods for the file size unit.
    /// </summary>
    public static class FileSizeUnitTypesExtension
    {
        /// <summary>
        ///     The multiplier.
        /// </summary>
        /// <param name="val">
        ///     The FileSizeUnitTypes value to return bytes equivilant for.
        /// </param>
        /// <returns>
        ///     The bytes equivilant for a size in a particular unit.
        /// </returns>
        [LogAspect.ExceptionAndFlowAspect]
        [PerformanceAspect.Timing]
        public static decimal Multiplier(this FileSizeUnitTypes val)
        {
            decimal ret;
            switch (val)
            {
                case FileSizeUnitTypes.MB:
                    ret = (decimal)FileSizeUnitTypes.MB;
                    break;

                case FileSizeUnitTypes.KB:
                    ret = (decimal)FileSizeUnitTypes.KB;
                    break;

                case FileSizeUnitTypes.Bytes:
                    ret = new decimal(1);
                    break;

                default:
                    throw new ArgumentException(Resources.Invalid_file_size_unit);
            }

            return ret;
        }
    }
}
