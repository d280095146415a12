using System.Collections.Generic;

namespace BRISANEX.API.Base
{
    // 附件数据模型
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
