/*
 * Plain data holder for one message's header fields; Date and MsgSize are nullable and may be
 * absent, while the other numbers default to zero.
 */
using System;

namespace BRISANEX.API.Base
{
    public class Message
    {
        public int Id { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string Subject { get; set; }

        public DateTime? Date { get; set; }

        public int NrAttachments { get; set; }

        public int MsgPriority { get; set; }

        public int MsgLocked { get; set; }

        public int? MsgSize { get; set; }
    }
}
