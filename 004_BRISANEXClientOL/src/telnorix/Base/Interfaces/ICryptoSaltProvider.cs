/*
 * Declares a source of salt bytes through a read-only property.
 */
namespace telnorix.Base.Interfaces {
    public interface ICryptoSaltProvider {
        byte[] Salt { get; }
    }
}
