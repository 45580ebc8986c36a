using System.Security.Cryptography.X509Certificates;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Values read from a signing certificate for the signature dictionary and appearance.
    /// </summary>
    internal static class CertificateUtility
    {
        /// <summary>
        /// The subject's common name (or, without one, the e-mail or first subject name).
        /// </summary>
        internal static string GetSignerName(X509Certificate2 certificate)
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false);
        }
    }
}
