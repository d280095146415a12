/*
 * Declares empty marker attributes, each limited by AttributeUsage to properties; they carry no
 * data, so a property is tagged only by which markers it bears.
 */
using System;

namespace BRISANEX.API.Base
{
    // Markers of the Upload fields sent in the upload POST.
    [AttributeUsage(AttributeTargets.Property)] public class AAction : Attribute { }
    /// <summary>
    /// Like AAction, each class below leaves AllowMultiple at its default of false, so a property
    /// can carry a given marker at most once, and leaves Inherited at true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)] public class AClient_name : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AClient_ip : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class ACode : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AAccount : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class APassword : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class ATot_messages_number : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AExpected_chunks_number : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AEmail : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AF_name : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AOrdinal : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AChunk_msgs_number : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AResult : Attribute { }
}
