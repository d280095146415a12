// The aspect attributes that the code names, on PostSharp's aspect base classes. No weaving runs in
// this build, so, as with any unwoven PostSharp aspect, they only mark the code.
using System;
using PostSharp.Aspects;

namespace BRISANEX.Base
{
    public static class LogAspect
    {
        [Serializable]
        public sealed class ExceptionAndFlowAspect : OnMethodBoundaryAspect { }
    }

    public static class PerformanceAspect
    {
        [Serializable]
        public sealed class Timing : OnMethodBoundaryAspect { }
    }

    [Serializable]
    public sealed class ExceptionHandler : OnExceptionAspect { }

    [Serializable]
    public sealed class SmartInspectMethodTracer : OnMethodBoundaryAspect { }

    [Serializable]
    public sealed class MyPropertyGetSetAccessWatcher : LocationInterceptionAspect
    {
        public string ColumnName { get; set; }
    }
}

namespace BRISANEX.Common.Logging
{
    [Serializable]
    public sealed class Trail : OnMethodBoundaryAspect { }
}

namespace telnorix.Application.Aspects
{
    [Serializable]
    public sealed class LogMethod : OnMethodBoundaryAspect { }
}

namespace SmartInspect
{
    [Serializable]
    public sealed class LogExceptions : OnExceptionAspect { }
}

namespace SmartInspectPostSharp
{
    [Serializable]
    public sealed class Loggable : OnMethodBoundaryAspect { }
}
