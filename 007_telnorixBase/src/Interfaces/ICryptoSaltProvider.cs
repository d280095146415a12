/*
 * Exposes a byte array for use as a cryptographic salt.
 */
using System;

namespace telnorix.Base.Interfaces
{
    public interface ICryptoSaltProvider
    {
        Byte[] Salt { get; }
    }
}
