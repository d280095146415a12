/*
 * Wraps one archived Message as read-only properties for list binding. Text and date fields pass
 * straight through, while the attachment count, priority, lock flag and byte size are turned into
 * icons or short size text. The parameterless constructor wraps a new, empty Message.
 */
using BRISANEX.API.Base;
using BRISANEX.Client.OL.Properties;
using System;
using System.Drawing;

namespace BRISANEX.Client.OL {
    public class MessageBindingSource {
        private Message _m;

        public MessageBindingSource() {
            _m = new Message();
        }

        public MessageBindingSource(Message m) {
            _m = m;
        }

        public int Id {
            get { return _m.Id; }
        }

        public string From {
            get { return _m.From; }
        }

        public string To {
            get { return _m.To; }
        }

        public string Subject {
            get { return _m.Subject; }
        }

        public DateTime? Date {
            get { return _m.Date; }
        }

        public Image HasAttacments {
            get {
                return _m.NrAttachments > 0 ? Resources.attach : Resources._blank;
            }
        }

        /// <summary>
        /// Values 1 and 2 show the high-priority icon and anything above 3 shows the low one; any
        /// other value, such as 3, gives a blank image.
        /// </summary>
        public Image Priority {
            get {
                if (_m.MsgPriority == 1 || _m.MsgPriority == 2)
                    return Resources.prio_high;
                else if (_m.MsgPriority > 3)
                    return Resources.prio_low;
                return Resources._blank;
            }
        }

        public Image IsLocked {
            get {
                return _m.MsgLocked == 1 ? Resources._lock : Resources._blank;
            }
        }

        public string Size {
            get {
                // A missing size is written back as 0 on the wrapped message, so it shows as
                // "<1k". Integer division truncates: 5000 bytes gives "4k" and 3000000 gives "2M".
                if (_m.MsgSize == null) _m.MsgSize = 0;
                if (_m.MsgSize < 1024)
                    return "<1k";
                else if (_m.MsgSize < 1024 * 1024) {
                    return string.Format("{0:d}k", _m.MsgSize / 1024);
                }
                else {
                    return string.Format("{0:d}M", _m.MsgSize / 1024 / 1024);
                }
            }
        }
    }
}
