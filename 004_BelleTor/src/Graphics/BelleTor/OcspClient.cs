/*
 * Fetches an OCSP status answer for one certificate over HTTP. GetOcspUrl reads the responder
 * address from the certificate's authority information access extension. GetEncodedResponse then
 * builds a one-entry request from the issuer and the serial number, posts it, and returns the
 * response re-encoded only when its OCSP status is successful. The certificate is passed twice, as
 * a BouncyCastle object for the request and as an X509Certificate2 for the extension lookup, so
 * both must describe the same certificate.
 */
using System.IO;
using System.Net;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Asks the certificate's OCSP responder (named in its authority information access extension)
    /// for the certificate's status and returns the DER-encoded OCSP response, or null when the
    /// certificate names no responder, the issuer is unknown or the responder does not answer
    /// successfully.
    /// </summary>
    internal static class OcspClient
    {
        internal static byte[] GetEncodedResponse(X509Certificate certificate, X509Certificate issuer, System.Security.Cryptography.X509Certificates.X509Certificate2 certInfo)
        {
            string url = GetOcspUrl(certInfo);
            // A missing responder or a missing issuer ends the call with null before any network
            // traffic.
            if (url == null || issuer == null)
            {
                return null;
            }
            OcspReqGenerator generator = new OcspReqGenerator();
            // The ID hashes the issuer's name and key with SHA-1 and pairs them with the serial
            // number; the responder uses this to match the certificate.
            generator.AddRequest(new CertificateID(CertificateID.HashSha1, issuer, certificate.SerialNumber));
            byte[] request = generator.Generate().GetEncoded();

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/ocsp-request";
            webRequest.Accept = "application/ocsp-response";
            // The length is set before the request stream opens, and the whole DER request is
            // written in one call.
            webRequest.ContentLength = request.Length;
            using (Stream output = webRequest.GetRequestStream())
            {
                output.Write(request, 0, request.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
            {
                // Only HTTP 200 is read further; any other status that reaches this point gives
                // null.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return null;
                }
                MemoryStream data = new MemoryStream();
                using (Stream input = response.GetResponseStream())
                {
                    input.CopyTo(data);
                }
                OcspResp ocspResponse = new OcspResp(data.ToArray());
                // An OCSP status other than successful, such as a responder error, gives null
                // rather than an exception.
                if (ocspResponse.Status != OcspRespStatus.Successful)
                {
                    return null;
                }
                return ocspResponse.GetEncoded();
            }
        }

        internal static string GetOcspUrl(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            System.Security.Cryptography.X509Certificates.X509Extension extension = certificate.Extensions["1.3.6.1.5.5.7.1.1"];
            if (extension != null)
            {
                AuthorityInformationAccess access = AuthorityInformationAccess.GetInstance(new Asn1InputStream(extension.RawData).ReadObject());
                foreach (AccessDescription description in access.GetAccessDescriptions())
                {
                    // The first OCSP entry holding a URI wins; CA-issuer entries and OCSP entries
                    // with other name forms are skipped.
                    if (description.AccessMethod.Equals(AccessDescription.IdADOcsp) && description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                    {
                        return description.AccessLocation.Name.ToString();
                    }
                }
            }
            return null;
        }
    }
}
