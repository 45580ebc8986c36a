using System;

using Collections.Lists;

namespace Certificates;

/// <summary>
/// Extension OIDs are split into critical and non-critical lists.
/// </summary>
internal interface ICertificateSelector
{
    IObservableList GetCriticalExtensionOids();

    IObservableList GetNonCriticalExtensionOids();

    /// <summary>
    /// The string overload is marked obsolete. Use the DerObjectIdentifier overload instead.
    /// </summary>
    [Obsolete("Use version taking a DerObjectIdentifier instead")]
    Org.BouncyCastle.Asn1.Asn1OctetString GetExtensionValue(
        string identifier);

    Org.BouncyCastle.Asn1.Asn1OctetString GetExtensionValue(
        Org.BouncyCastle.Asn1.DerObjectIdentifier identifier);
}
