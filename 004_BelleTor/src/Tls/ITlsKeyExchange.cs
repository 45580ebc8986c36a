/*
 * Key exchange steps for one handshake, bound to an ITlsPeerContext by Init. Each server or client
 * credential and certificate step has a Skip or Process form, and the exchange ends by producing a
 * premaster secret as bytes.
 */
using System.IO;
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsKeyExchange
{
    void Init(ITlsPeerContext context);
    void SkipServerCredentials();
    void ProcessServerCredentials(ITlsPeerCertificate credentials);
    void ProcessServerCertificate(Certificate certificate);

    bool RequiresServerKeyExchange { get; }

    byte[] GenerateServerKeyExchange();
    void SkipServerKeyExchange();
    void ProcessServerKeyExchange(
        Stream input);

    void ValidateCertificateRequest(CertificateRequest request);
    void SkipClientCredentials();
    void ProcessClientCredentials(ITlsPeerCertificate credentials);
    void ProcessClientCertificate(Certificate certificate);
    /// <summary>
    /// GenerateClientKeyExchange writes to a Stream, while GenerateServerKeyExchange returns a byte
    /// array.
    /// </summary>
    void GenerateClientKeyExchange(
        Stream output);
    void ProcessClientKeyExchange(
        Stream input);

    byte[] GeneratePremasterSecret();
}
