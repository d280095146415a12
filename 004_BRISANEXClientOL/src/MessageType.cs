/*
 * Distinguishes error messages from informational ones by fixed numeric codes.
 */
namespace BRISANEX.Client.OL {
    internal enum MessageType {
        ERROR = 1,
        INFO = 2
    }
}
