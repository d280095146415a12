// Part of the archive-server stand-in: the users, archived messages, attachments and message
// files of a data folder, and the search filter, sort and paging over them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRISANEX.API.Base;
using MsgKit;
using Message = BRISANEX.API.Base.Message;
using MsgKit.Enums;
using Newtonsoft.Json;

namespace ApiServer
{
    public class UserRecord
    {
        public int Id;
        public string Name, Password;
        public bool CanSearch;
        public int MessagesPerPage;
    }

    public class AttachmentRecord
    {
        public int Id;
        public string Name, MediaType, File;
        public long Size;
    }

    public class MailRecord
    {
        public int Id, Priority;
        public string From, To, Subject, Body, File;
        public DateTime Date;
        public bool Locked, Spam;
        public long Size;
        public List<AttachmentRecord> Attachments = new List<AttachmentRecord>();

        public Message ToMessage()
        {
            return new Message { Id = Id, From = From, To = To, Subject = Subject, Date = Date, NrAttachments = Attachments.Count, MsgPriority = Priority, MsgLocked = Locked ? 1 : 0, MsgSize = (int)Size };
        }
    }

    public class Archive
    {
        public List<UserRecord> Users;
        public List<MailRecord> Mails;

        public Archive(string folder)
        {
            Users = JsonConvert.DeserializeObject<List<UserRecord>>(File.ReadAllText(Path.Combine(folder, "users.json")));
            Mails = JsonConvert.DeserializeObject<List<MailRecord>>(File.ReadAllText(Path.Combine(folder, "messages.json")));
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            foreach (var m in Mails)
            {
                foreach (var a in m.Attachments)
                {
                    a.File = Path.Combine(folder, "attachments", a.Name);
                    a.Size = new FileInfo(a.File).Length;
                }
                m.File = Path.Combine(folder, "files", m.Id + ".msg");
                if (!System.IO.File.Exists(m.File)) WriteMsg(m);
                m.Size = new FileInfo(m.File).Length;
            }
        }

        // Writes the message as an Outlook .msg file.
        static void WriteMsg(MailRecord m)
        {
            using (var email = new Email(new Sender(m.From, m.From), m.Subject))
            {
                foreach (var to in m.To.Split(';')) email.Recipients.AddTo(to.Trim(), to.Trim());
                email.BodyText = m.Body;
                email.SentOn = m.Date;
                email.Importance = m.Priority <= 2 ? MessageImportance.IMPORTANCE_HIGH : m.Priority > 3 ? MessageImportance.IMPORTANCE_LOW : MessageImportance.IMPORTANCE_NORMAL;
                foreach (var a in m.Attachments) email.Attachments.Add(a.File);
                email.Save(m.File);
            }
        }

        static bool Matches(string field, string value, int? op)
        {
            if (string.IsNullOrEmpty(value)) return true;
            if (op == 0) return field.Split(';').Any(f => string.Equals(f.Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase));
            return field.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // AttachSize is "operator;value;unit": operator 1 is <=, 2 is >; unit 1 bytes, 2 KB, 3 MB.
        static Func<long, bool> SizeFilter(string attachSize)
        {
            var p = (attachSize ?? "").Split(';');
            long value;
            if (p.Length < 3 || p[0] == "" || !long.TryParse(p[1], out value)) return null;
            value *= p[2] == "3" ? 1024 * 1024 : p[2] == "2" ? 1024 : 1;
            if (p[0] == "1") return size => size <= value;
            return size => size > value;
        }

        public IEnumerable<MailRecord> Find(Search s)
        {
            var size = SizeFilter(s.AttachSize);
            int days;
            DateTime? since = int.TryParse(s.LastNDays, out days) ? DateTime.UtcNow.Date.AddDays(-days) : (DateTime?)null;
            return Mails.Where(m =>
                (Matches(m.From, s.From, s.FromOperator) || s.UseFromAsTo == 1 && Matches(m.To, s.From, s.FromOperator))
                && Matches(m.To, s.To, s.ToOperator)
                && Matches(m.Subject, s.Subject, s.SubjectOperator)
                && Matches(m.Body, s.Body, 1)
                && (s.DateFrom == null || m.Date >= s.DateFrom.Value.Date)
                && (s.DateTo == null || m.Date < s.DateTo.Value.Date.AddDays(1))
                && (since == null || m.Date >= since)
                && (s.MsgWithAttach != 1 || m.Attachments.Count > 0)
                && (s.MsgWithAttach != -1 || m.Attachments.Count == 0)
                && (s.MsgAsSpam != 1 || m.Spam)
                && (s.MsgAsSpam != -1 || !m.Spam)
                && (string.IsNullOrEmpty(s.AttachName) || m.Attachments.Any(a => Matches(a.Name, s.AttachName, 1)))
                && (size == null || m.Attachments.Any(a => size(a.Size))));
        }

        // Sorts by the result grid's column name (the date when none), 0 ascending, else descending.
        public static IEnumerable<MailRecord> Sort(IEnumerable<MailRecord> mails, string column, int direction)
        {
            Func<MailRecord, object> key;
            switch (column)
            {
                case "colMsgId": key = m => m.Id; break;
                case "colLock": key = m => m.Locked; break;
                case "colPriority": key = m => m.Priority; break;
                case "colAttach": key = m => m.Attachments.Count; break;
                case "colFrom": key = m => m.From.ToLowerInvariant(); break;
                case "colTo": key = m => m.To.ToLowerInvariant(); break;
                case "colSubject": key = m => m.Subject.ToLowerInvariant(); break;
                case "colMsgSize": key = m => m.Size; break;
                default: key = m => m.Date; break;
            }
            return (direction == 0 ? mails.OrderBy(key) : mails.OrderByDescending(key)).ThenBy(m => m.Id);
        }
    }
}
