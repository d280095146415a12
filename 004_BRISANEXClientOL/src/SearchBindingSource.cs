/*
 * Exposes a saved Search as read-only properties for binding, then derives the booleans and
 * strings that drive the search form's controls. Operator codes become contains/exact radio pairs,
 * and tri-state flags become attachment and spam checkbox pairs. One packed string is split into
 * the operator, number and unit of the attachment size filter. Every derived value is recomputed
 * from the wrapped Search on each read, so nothing is cached.
 */
using BRISANEX.API.Base;
using BRISANEX.Client.OL.Properties;
using System;

namespace BRISANEX.Client.OL {
    public class SearchBindingSource {
        private Search _s;

        public SearchBindingSource() {
            _s = new Search();
        }
        public SearchBindingSource(Search s) {
            _s = s;
        }

        public int Id {
            get { return _s.Id; }
        }

        public string Name {
            get { return _s.Name; }
        }

        public DateTime LastUsed {
            get { return _s.LastUsed; }
        }

        public string From {
            get { return _s.From; }
        }

        public int? FromOperator {
            get { return _s.FromOperator; }
        }
        public string To {
            get { return _s.To; }
        }

        public int? ToOperator {
            get { return _s.ToOperator; }
        }

        public string Subject {
            get { return _s.Subject; }
        }

        public int? SubjectOperator {
            get { return _s.SubjectOperator; }
        }

        public string Body {
            get { return _s.Body; }
        }

        public DateTime? DateFrom {
            get { return _s.DateFrom; }
        }

        public DateTime? DateTo {
            get { return _s.DateTo; }
        }

        public string LastNDays {
            get { return _s.LastNDays; }
        }

        public short? MsgWithAttach {
            get { return _s.MsgWithAttach; }
        }

        public short? MsgAsSpam {
            get { return _s.MsgAsSpam; }
        }

        public string AttachName {
            get { return _s.AttachName; }
        }

        public string AttachSize {
            get { return _s.AttachSize; }
        }

        public short? UseFromAsTo {
            get { return _s.UseFromAsTo; }
        }

        public int? UserId {
            get { return _s.UserId; }
        }

        public short? UsrIsExternal {
            get { return _s.UsrIsExternal; }
        }

        public string Instance {
            get { return _s.Instance; }
        }

        #region GUI helper variables
        /// <summary>
        /// Operator code 1 means contains and 0 means exact; any other value, including null,
        /// leaves both flags of the pair false.
        /// </summary>
        public bool fromContains { get { return _s.FromOperator == 1; } }
        public bool fromExact { get { return _s.FromOperator == 0; } }

        public bool toContains { get { return _s.ToOperator == 1; } }
        public bool toExact { get { return _s.ToOperator == 0; } }

        public bool sbjContains { get { return _s.SubjectOperator == 1; } }
        public bool sbjExact { get { return _s.SubjectOperator == 0; } }

        /// <summary>
        /// A value of 0 sets both flags of the pair true, 1 sets only the first and -1 only the
        /// second; the spam pair below follows the same scheme.
        /// </summary>
        public bool WithAttach { get { return _s.MsgWithAttach == 0 || _s.MsgWithAttach == 1; } }
        public bool WithoutAttach { get { return _s.MsgWithAttach == 0 || _s.MsgWithAttach == -1; } }

        public bool Spam { get { return _s.MsgAsSpam == 0 || _s.MsgAsSpam == 1; } }
        public bool NotSpam { get { return _s.MsgAsSpam == 0 || _s.MsgAsSpam == -1; } }


        /// <summary>
        /// AttachSize holds operator, size and unit codes separated by semicolons, so "2;10;2"
        /// makes these three getters return "&gt;=", "10" and the localized KB text. A null or
        /// empty AttachSize gives empty strings throughout.
        /// </summary>
        public string AttachmentOperator {
            get {
                var word = string.IsNullOrEmpty(_s.AttachSize) ? string.Empty : _s.AttachSize.Split(';')[0];

                // Operator code 1 maps to "<", 2 maps to ">=", and anything else maps to an empty
                // string.
                if (word == "1") return "<";
                else if(word == "2") return ">=";
                else return "";
            }
        }

        public string AttachmentSize {
            get {
                return string.IsNullOrEmpty(_s.AttachSize) ? string.Empty : _s.AttachSize.Split(';')[1];
            }
        }
        public string AttachmentUnit {
            get {
                var word = string.IsNullOrEmpty(_s.AttachSize) ? string.Empty : _s.AttachSize.Split(';')[2];
                
                // Unit codes 1, 2 and 3 select the localized bytes, KB and MB texts.
                if (word == "1") return Resources.Bytes;
                else if (word == "2") return Resources.KB;
                else if (word == "3") return Resources.MB;
                else return "";
            }
        }


        #endregion

    }
}
