// Stand-in for Gurock.SmartInspect.PostSharp: the tracing attributes that the code names.
// PostSharp weaves nothing here, so they only mark the code, as the real ones do unwoven.
using System;
using PostSharp.Aspects;

namespace Gurock.SmartInspect.PostSharp
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SiTrace : OnMethodBoundaryAspect { }

    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SiException : OnExceptionAspect { }

    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SiField : LocationInterceptionAspect { }
}
