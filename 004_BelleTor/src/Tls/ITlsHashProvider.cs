/*
 * Creates a bgb from a byte array.
 */
namespace Tls;

internal interface ITlsHashProvider
{
    bgb Create(byte[] data);
}
