/*
 * Marks an entity identified by an Int32 ID.
 */
using System;

namespace telnorix.Base.Interfaces
{
    public interface IUniqueNumericEntity
    {
        Int32 ID { get; }
    }
}
