/*
 * Predicate over an fe.blg item that returns a bool.
 */
namespace Tls;

internal interface ITlsDecryptor
{
    bool Invoke(
        fe.blg item);
}
