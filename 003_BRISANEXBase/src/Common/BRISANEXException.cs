/*
 * Project-specific exception type whose three constructors hand any message and inner exception
 * straight to System.Exception.
 */
using System;

namespace BRISANEX.Base.Common
{
    public class BRISANEXException : System.Exception
    {
        public BRISANEXException()
        {
        }

        public BRISANEXException(string message) : base(message)
        {
        }

        public BRISANEXException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
