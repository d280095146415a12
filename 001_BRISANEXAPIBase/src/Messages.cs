/*
 * Wraps a settable list of Message entries in one container class.
 */
using System.Collections.Generic;

namespace BRISANEX.API.Base
{
    public class Messages
    {
        public List<Message> messages{get;set;}
    }
}
