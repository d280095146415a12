// Stand-in for Chilkat.Email: a MIME message, handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Chilkat
{
    public class Email : Component, IDisposable
    {
        internal MimeMessage Message { get; private set; } = new MimeMessage();

        /// <summary>
        /// Charset is never read in this stub, so nothing about the message's encoding depends on
        /// it, unlike Chilkat, where it sets the charset of the email.
        /// </summary>
        public string Charset { get; set; } = "utf-8";

        public string From
        {
            get { return Message.From.ToString(); }
            set { Message.From.Clear(); Message.From.Add(InternetAddress.Parse(value)); }
        }

        public string Subject
        {
            get { return Message.Subject; }
            set { Message.Subject = value; }
        }

        public string Body
        {
            // This getter gives only the plain-text body, even when an HTML body exists, while
            // Chilkat's Body returns the HTML body when the email has both.
            get { return Message.TextBody; }
            set { Message.Body = new TextPart("plain") { Text = value }; }
        }

        public void AddTo(string friendlyName, string emailAddress)
        {
            Message.To.Add(new MailboxAddress(friendlyName, emailAddress));
        }

        public bool LoadEml(string emlPath)
        {
            try
            {
                Message = MimeMessage.Load(emlPath);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("LoadEml", ex);
            }
        }

        public string GetPlainTextBody() { return Message.TextBody; }

        public string GetHtmlBody() { return Message.HtmlBody; }

        private List<MimePart> AttachedParts { get { return Message.Attachments.OfType<MimePart>().ToList(); } }

        private List<MimePart> RelatedParts
        {
            get
            {
                var related = new List<MimePart>();
                var it = new MimeIterator(Message);
                while (it.MoveNext())
                {
                    if (it.Parent is MultipartRelated r && it.Current is MimePart p && !p.IsAttachment && r.Root != p)
                        related.Add(p);
                }
                return related;
            }
        }

        public int NumAttachments { get { return AttachedParts.Count; } }

        public int NumRelatedItems { get { return RelatedParts.Count; } }

        public string GetAttachmentFilename(int index) { return Part(AttachedParts, index)?.FileName; }

        public string GetAttachmentContentType(int index) { return Part(AttachedParts, index)?.ContentType.MimeType; }

        public string GetRelatedFilename(int index) { return RelatedName(Part(RelatedParts, index), index); }

        public string GetRelatedContentType(int index) { return Part(RelatedParts, index)?.ContentType.MimeType; }

        public bool SaveAttachedFile(int index, string dirPath)
        {
            MimePart p = Part(AttachedParts, index);
            return p != null && Save(p, dirPath, p.FileName ?? "attachment" + index);
        }

        public bool SaveRelatedItem(int index, string dirPath)
        {
            MimePart p = Part(RelatedParts, index);
            return p != null && Save(p, dirPath, RelatedName(p, index));
        }

        /// <summary>Saves the related items as prefix + name in saveDir and the HTML body as prefix + "Email.html", its cid: links pointing at prefix + name.</summary>
        public bool AspUnpack(string prefix, string saveDir, string urlPath, bool rewriteUrls)
        {
            string html = Unpack(prefix, saveDir, "", rewriteUrls);
            if (html == null) return false;
            try
            {
                File.WriteAllText(Path.Combine(saveDir, prefix + "Email.html"), html, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("AspUnpack", ex);
            }
        }

        /// <summary>Saves the related items as prefix + name in saveDir and returns the HTML body (UTF-8), its cid: links pointing at urlPath + prefix + name.</summary>
        public byte[] AspUnpack2(string prefix, string saveDir, string urlPath, bool rewriteUrls)
        {
            string html = Unpack(prefix, saveDir, urlPath, rewriteUrls);
            return html == null ? null : Encoding.UTF8.GetBytes(html);
        }

        private string Unpack(string prefix, string saveDir, string urlPath, bool rewriteUrls)
        {
            string html = Message.HtmlBody;
            if (html == null)
            {
                LastErrorText = "Email.AspUnpack: the message has no HTML body.";
                return null;
            }
            List<MimePart> related = RelatedParts;
            for (int i = 0; i < related.Count; i++)
            {
                string name = prefix + RelatedName(related[i], i);
                if (!Save(related[i], saveDir, name)) return null;
                if (rewriteUrls && related[i].ContentId != null)
                    html = html.Replace("cid:" + related[i].ContentId, urlPath + name);
            }
            return html;
        }

        private static MimePart Part(List<MimePart> parts, int index)
        {
            return index >= 0 && index < parts.Count ? parts[index] : null;
        }

        private static string RelatedName(MimePart p, int index)
        {
            return p == null ? null : p.FileName ?? p.ContentId ?? "related" + index;
        }

        private bool Save(MimePart p, string dirPath, string name)
        {
            try
            {
                Directory.CreateDirectory(dirPath);
                using (FileStream fs = File.Create(Path.Combine(dirPath, name)))
                    p.Content.DecodeTo(fs);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("Save", ex);
            }
        }

        public void Dispose()
        {
            Message.Dispose();
        }
    }
}
