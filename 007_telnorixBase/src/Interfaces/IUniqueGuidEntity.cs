/*
 * Marks an entity identified by a Guid ID.
 */
using System;

namespace telnorix.Base.Interfaces
{
    public interface IUniqueGuidEntity
    {
        Guid ID { get; }
    }
}
