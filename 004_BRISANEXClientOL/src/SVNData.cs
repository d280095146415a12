/*
 * Revision and date of this client's sources, sent to the server as the client's version and
 * shown on the login form.
 */
using System;

namespace BRISANEX.Client.OL {
    internal static class SVNData {
        public const int rev = 1;
        public static readonly DateTime date = new DateTime(2026, 12, 18);
    }
}
