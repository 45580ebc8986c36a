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
    /// The string overload is marked obsolete. Use the eo.ccd overload instead.
    /// </summary>
    [Obsolete("Use version taking a DerObjectIdentifier instead")]
    eo.bzx GetExtensionValue(
        string identifier);

    eo.bzx GetExtensionValue(
        eo.ccd identifier);
}
