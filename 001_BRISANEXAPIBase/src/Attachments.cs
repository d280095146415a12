/*
 * Wraps a list of Attachment records behind one settable property; the list stays null until a
 * caller assigns one.
 */
using System.Collections.Generic;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    // 附件数据模型
    [SiTrace]
    [SiException]
    [SiField]
    public class Attachments
    {
        private List<Attachment> _attachmentlist;

        public List<Attachment> attachments
        {
            get { return _attachmentlist; }
            set { _attachmentlist = value; }
        }
    }
}
