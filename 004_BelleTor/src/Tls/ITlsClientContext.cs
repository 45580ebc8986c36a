/*
 * Handshake callbacks that are told what a client offered: version, fallback flag, cipher suites,
 * compression methods, extensions, supplemental data and certificate. In return they give the
 * selections and objects for the reply, among them the server version, chosen suite and
 * compression method, server extensions, credentials, certificate status, key exchange,
 * certificate request and session ticket. It also inherits the shared callbacks of ITlsContext.
 */
using System.Collections;
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsClientContext : ITlsContext
{
    void Init(
        TlsClientContext context);

    void NotifyClientVersion(
        ProtocolVersion clientVersion);

    void NotifyFallback(bool isFallback);
    void NotifyOfferedCipherSuites(
        int[] cipherSuites);

    void NotifyOfferedCompressionMethods(
        byte[] compressionMethods);

    void ProcessClientExtensions(
        IDictionary extensions);

    /// <summary>
    /// From here the getters return the server side of the exchange, unlike the client values
    /// received above.
    /// </summary>
    ProtocolVersion GetServerVersion();
    int GetSelectedCipherSuite();
    byte GetSelectedCompressionMethod();
    IDictionary GetServerExtensions();
    IList GetServerSupplementalData();
    ITlsPeerCertificate GetCredentials();
    CertificateStatus GetCertificateStatus();
    ITlsKeyExchange GetKeyExchange();
    CertificateRequest GetCertificateRequest();
    void ProcessClientSupplementalData(
        IList data);

    void NotifyClientCertificate(
        Certificate certificate);

    NewSessionTicket GetNewSessionTicket();
}
