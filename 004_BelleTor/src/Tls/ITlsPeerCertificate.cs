namespace Tls;

/// <summary>
/// Exposes the certificate that credentials are built on.
/// </summary>
internal interface ITlsPeerCertificate
{
    baq Certificate { get; }
}
