#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.ComponentModel;
using System.Security.Cryptography;
using BelleTor.Forms;
using Core.BelleTor.IO;
using ceTe.BelleTor.Merger.Parser;
using BelleTor.PageElements;
using BelleTor.PageElements.Charting;

namespace Core.BelleTor.Merger
{
    #region internal Enumerations

    /// <summary>
    /// Specifies the encryption level.
    /// </summary>
    internal enum EncryptionAlgorithm
    {
        /// <summary>
        /// Indicates 40-bit RC4.
        /// </summary>
        Rc4With40BitKey = 0,
        /// <summary>
        /// Indicates 128-bit RC4.
        /// </summary>
        RC4128 = 1,
        /// <summary>
        /// Indicates 128-bit AES encryption.
        /// </summary>
        Aes128 = 2,
        /// <summary>
        /// Indicates 256-bit AES encryption.
        /// </summary>
        Aes256 = 3,
        /// <summary>
        /// No encryption.
        /// </summary>
        None = 4
    };

    /// <summary>
    /// Specifies how viewer application's export behavior for form data.
    /// </summary>
    [Obsolete("This enum is obsolete. Use ceTe.BelleTor.Document.Forms.FormFieldOutput enum instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal enum LegacyFormFieldAction
    {
        /// <summary>
        /// Form field values and appearance are not available for export.
        /// Form field widgets are shown and readable, however they are not
        /// interactive.
        /// </summary>
        Flatten = 0,
        /// <summary>
        /// The form field widgets are removed on page flatten, leaving
        /// behind the background and border artifacts.
        /// Form fields are not exported.
        /// </summary>
        Remove = 1,
        /// <summary>
        /// Field values and appearance are available for export
        /// for viewer applications that support the this feature.
        /// </summary>
        Retain = 2
    };

    /// <summary>
    /// Specifies the loading behavior of an PdfDocument instance.
    /// </summary>
    [Flags]
    internal enum CertificateKind
    {
        /// <summary>
        /// When set OCSP based certificate revocation validation
        /// is performed during PdfDocument construction.
        /// </summary>
        Ocps = 0x1,
        /// <summary>
        /// When set CRL based certificate revocation validation
        /// is performed during PdfDocument construction.
        /// </summary>
        Crl = 0x2,
        /// <summary>
        /// Unused.
        /// </summary>
        Cert = 0x4,
        /// <summary>
        /// Unused.
        /// </summary>
        TimeStamp = 0x8,
        /// <summary>
        /// When set both OCSP and CRL based certificate validation
        /// are performed duing PdfDocument construction.
        /// </summary>
        All = 0xf
    }

    #endregion internal Enumerations
}
#pragma warning restore CS0618 // Type or member is obsolete
