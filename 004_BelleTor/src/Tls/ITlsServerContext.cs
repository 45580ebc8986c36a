/*
 * Handshake callbacks that supply a client's offers: the session to resume, versions, fallback
 * flag, cipher suites, compression methods, extensions and supplemental data. They also receive
 * what the server chose, namely its version, session ID, suite, compression method, extensions,
 * supplemental data and new session ticket. It also inherits the shared callbacks of ITlsContext.
 */
using System.Collections;
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsServerContext : ITlsContext
{
    void Init(TlsServerContext context);
    ITlsSession GetSessionToResume();
    ProtocolVersion ClientHelloRecordLayerVersion { get; }
    ProtocolVersion ClientVersion { get; }
    bool IsFallback { get; }
    int[] GetCipherSuites();
    byte[] GetCompressionMethods();
    IDictionary GetClientExtensions();
    void NotifyServerVersion(
        ProtocolVersion serverVersion);

    void NotifySessionID(
        byte[] sessionId);

    void NotifySelectedCipherSuite(int cipherSuite);
    void NotifySelectedCompressionMethod(
        byte compressionMethod);

    void ProcessServerExtensions(
        IDictionary extensions);
    void ProcessServerSupplementalData(
        IList data);
    /// <summary>
    /// These two return the objects that carry key exchange and client authentication for the rest
    /// of the handshake.
    /// </summary>
    ITlsKeyExchange GetKeyExchange();
    ITlsKeyExchangeFactory GetAuthentication();
    IList GetClientSupplementalData();
    void NotifyNewSessionTicket(
        NewSessionTicket ticket);
}
