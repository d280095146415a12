/*
 * Background job contract: the culture to run under and the DoWork entry point.
 */
using System.Globalization;

namespace telnorix.Base.Interfaces
{
    public interface IBackgroundProcessor
    {
        CultureInfo Culture { get; set; }
        void DoWork();
    }
}
