/*
 * Holds a name, an integer count and untyped extra data as settable properties behind
 * IEntityCount; every constructor and property carries SmartInspectMethodTracer, and each property
 * also carries MyPropertyGetSetAccessWatcher naming itself as column.
 */
using PostSharp.Aspects;

using BRISANEX.Base.Interfaces;

namespace BRISANEX.Base.Common
{
    public class EntityCount : IEntityCount
    {
        /// <summary>
        /// Declares no members beyond its empty constructor.
        /// </summary>
        public class ColumnNames
        {
            [SmartInspectMethodTracer]
            public ColumnNames()
            { }
        }

        [SmartInspectMethodTracer]
        public EntityCount()
        { }

        /// <summary>
        /// nameof keeps ColumnName equal to the property name, so renaming the property renames the
        /// column too.
        /// </summary>
        [SmartInspectMethodTracer]
        [MyPropertyGetSetAccessWatcher(ColumnName = nameof(Name))]
        public string Name
        {
            get;
            set;
        }

        [SmartInspectMethodTracer]
        [MyPropertyGetSetAccessWatcher(ColumnName = nameof(Count))]
        public int Count
        {
            get;
            set;
        }

        [SmartInspectMethodTracer]
        [MyPropertyGetSetAccessWatcher(ColumnName = nameof(CustomData))]
        public object CustomData
        {
            get;
            set;
        }
    } //class
} //namespace
