using System;

namespace Certificates;

/// <summary>
/// Validity runs from NotBefore to NotAfter. The CheckValidity overloads test the current time or a
/// given date.
/// </summary>
internal interface ICertificate : ICertificateSelector
{
    int Version { get; }
    Org.BouncyCastle.Math.anj SerialNumber { get; }
    DateTime NotBefore { get; }
    DateTime NotAfter { get; }
    aek Holder { get; }
    aem Issuer { get; }
    aet[] GetAttributes();
    /// <summary>
    /// Returns only the attributes that match the given identifier.
    /// </summary>
    aet[] GetAttributes(
        string identifier);

    bool[] GetIssuerUniqueId();
    bool IsValidNow { get; }

    bool IsValid(
        DateTime date);

    void CheckValidity();
    void CheckValidity(
        DateTime date);

    byte[] GetSignature();
    /// <summary>
    /// Checks the certificate's signature with the given public key.
    /// </summary>
    void Verify(
        Security.Drbg.axg publicKey);

    byte[] GetEncoded();
}
