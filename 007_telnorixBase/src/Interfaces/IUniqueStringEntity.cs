/*
 * Marks an entity identified by a String ID.
 */
using System;

namespace telnorix.Base.Interfaces
{
    public interface IUniqueStringEntity
    {
        String ID { get; }
    }
}
