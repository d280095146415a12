using System.Collections.Generic;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    [SiTrace]
    [SiException]
    [SiField]
    public class Attachments
    {
        public List<Attachment> attachments { get; set; }
    }
}
