/*
 * Holds the settings of one saved message search as settable properties. The constructor fills
 * non-null defaults for the result, remove, operator, attachment, spam and user fields, while text
 * fields and dates start as null.
 */
using System;

namespace BRISANEX.API.Base
{
    public class Search
    {
        /// <summary>
        /// Every nullable property not set here starts as null, and Id stays 0 until assigned.
        /// </summary>
        public Search()
        {
            Result = 0;
            Remove = 1;
            FromOperator = 1;
            ToOperator = 1;
            SubjectOperator = 1;
            MsgWithAttach = 0;
            // MsgAsSpam alone starts at -1, unlike the 0 and 1 defaults of the other flags.
            MsgAsSpam = -1;
            UserId = 0;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime LastUsed { get; set; }

        public short? Result { get; set; }

        public short? Remove { get; set; }

        public string From { get; set; }

        public int? FromOperator { get; set; }

        public string To { get; set; }

        public int? ToOperator { get; set; }

        public string Subject { get; set; }

        public int? SubjectOperator { get; set; }

        public string Body { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        /// <summary>
        /// LastNDays and AttachSize are strings, so nothing here checks that they hold numbers.
        /// </summary>
        public string LastNDays { get; set; }

        public short? MsgWithAttach { get; set; }

        public short? MsgAsSpam { get; set; }

        public string AttachName { get; set; }

        public string AttachSize { get; set; }

        public short? UseFromAsTo { get; set; }

        public short? UsrIsExternal { get; set; }

        public int? UserId { get; set; }

        public string Instance { get; set; }
    }
}
