/*
 * Holds no members; carries only the SmartInspect tracing and exception attributes.
 */
using PostSharp.Aspects;
using PostSharp.Extensibility;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    [SiTrace]
    [SiException]
    internal class SmartInspectAspects
    {
    }
}
