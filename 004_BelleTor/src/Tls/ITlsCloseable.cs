/*
 * Single Close method, handed to a context through NotifyCloseHandle.
 */
namespace Tls;

internal interface ITlsCloseable
{
    void Close();
}
