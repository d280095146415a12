/*
 * Holds one attachment's record as plain fields exposed through get/set properties that do no
 * checking. The SmartInspect PostSharp attributes on the class are applied as aspects at build
 * time, so the accessors carry no logging code of their own.
 */
using PostSharp.Aspects;
using PostSharp.Extensibility;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    // 附件数据模型
    [SiTrace]
    [SiException]
    [SiField]
    public class Attachment
    {
        private int _id;                // 附件Id
        private int _messageId;         // 消息Id
        private string _name;           // 标题
        /// <summary>
        /// Size is kept as text, so any units or formatting come from whoever sets it, and nothing
        /// here parses it.
        /// </summary>
        private string _size;           // 大小
        private string _mediaType;      // 类型

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string MediaType
        {
            get { return _mediaType; }
            set { _mediaType = value; }
        }
    }
}
