/*
 * Logging sink taking a MessageLevel and text, optionally tagged with a source.
 */
namespace telnorix.Base.Interfaces
{
    public interface ILogger
    {
        void LogMessage(MessageLevel level, string message);
        void LogMessage(string source, MessageLevel level, string message);
    }
}
