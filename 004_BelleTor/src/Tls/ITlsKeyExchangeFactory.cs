namespace Tls;

/// <summary>
/// Receives the server certificate, then chooses client credentials for a certificate request.
/// </summary>
internal interface ITlsKeyExchangeFactory
{
    void NotifyServerCertificate(baq certificate);
    ITlsPeerCertificate GetClientCredentials(bar request);
}
