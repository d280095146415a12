using PostSharp.Aspects;
using PostSharp.Extensibility;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    [SiTrace]
    [SiException]
    [SiField]
    public class Attachment
    {
        public int Id { get; set; }

        public int MessageId { get; set; }

        public string Name { get; set; }

        public string Size { get; set; }

        public string MediaType { get; set; }
    }
}
