using System.Collections;

namespace Tls;

/// <summary>
/// Client side of the handshake. It reports what was offered and returns the server's choices.
/// </summary>
internal interface ITlsClientContext : ITlsContext
{
    void Init(
        bfv context);

    void NotifyClientVersion(
        bdm clientVersion);

    /// <summary>
    /// isFallback marks a retry at a lower version.
    /// </summary>
    void NotifyFallback(bool isFallback);
    void NotifyOfferedCipherSuites(
        int[] cipherSuites);

    void NotifyOfferedCompressionMethods(
        byte[] compressionMethods);

    void ProcessClientExtensions(
        IDictionary extensions);

    bdm GetServerVersion();
    int GetSelectedCipherSuite();
    byte GetSelectedCompressionMethod();
    IDictionary GetServerExtensions();
    IList GetServerSupplementalData();
    ITlsPeerCertificate GetCredentials();
    bas GetCertificateStatus();
    ITlsKeyExchange GetKeyExchange();
    bar GetCertificateRequest();
    void ProcessClientSupplementalData(
        IList data);

    void NotifyClientCertificate(
        baq certificate);

    bdj GetNewSessionTicket();
}
