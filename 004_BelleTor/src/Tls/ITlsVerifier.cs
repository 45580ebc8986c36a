/*
 * Predicate over an fe.biu item that returns a bool.
 */
namespace Tls;

internal interface ITlsVerifier
{
    bool Invoke(
        fe.biu item);
}
