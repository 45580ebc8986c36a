/*
 * Read-only view of an attribute certificate built on Bouncy Castle types. It gives the version,
 * serial number, validity window, holder, issuer and attributes, and it checks the signature
 * against a public key. It also returns its encoded bytes and inherits the extension lookups of
 * ICertificateSelector.
 */
using System;

namespace Certificates;

internal interface ICertificate : ICertificateSelector
{
    int Version { get; }
    Org.BouncyCastle.Math.BigInteger SerialNumber { get; }
    DateTime NotBefore { get; }
    DateTime NotAfter { get; }
    Org.BouncyCastle.X509.AttributeCertificateHolder Holder { get; }
    Org.BouncyCastle.X509.AttributeCertificateIssuer Issuer { get; }
    Org.BouncyCastle.X509.X509Attribute[] GetAttributes();
    Org.BouncyCastle.X509.X509Attribute[] GetAttributes(
        string identifier);

    bool[] GetIssuerUniqueId();
    bool IsValidNow { get; }

    bool IsValid(
        DateTime date);

    /// <summary>
    /// IsValid answers with a bool, while CheckValidity returns nothing and can only signal a bad
    /// date by throwing.
    /// </summary>
    void CheckValidity();
    void CheckValidity(
        DateTime date);

    byte[] GetSignature();
    void Verify(
        Org.BouncyCastle.Crypto.AsymmetricKeyParameter publicKey);

    byte[] GetEncoded();
}
