/*
 * Builds a detached CMS SignedData over bytes the caller hands in, signs it with the private key
 * of a .NET X509Certificate2 through BouncyCastle, and returns the DER encoding. Sign converts the
 * certificate and key to BouncyCastle types, then picks the signed attributes: the generator's
 * defaults, or the CAdES set from CadesAttributeGenerator when the profile is PAdESEnhancedBES. It
 * embeds the signer's certificate and generates the signature. When the signature properties name
 * a timestamp URL, AddSignatureTimestamp hashes each signature value and RequestTimestamp fetches
 * a token for it over HTTP. The token is then attached as an unsigned attribute.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using App.Pdf.Writing;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509.Store;
using BcAttribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using BcAttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Signs a document with an X.509 certificate and its private key: a detached CMS (PKCS#7)
    /// signature over the signed byte ranges, with an RFC 3161 timestamp of the signature when a
    /// timestamp server is given.
    /// </summary>
    internal class CertificateSigner
    {
        private readonly X509Certificate2 certificate;
        private string timestampServerUrl = string.Empty;
        /// <summary>
        /// Only PAdESEnhancedBES changes what Sign writes; every other value takes the default
        /// signer path.
        /// </summary>
        private SignatureProfile signatureType = SignatureProfile.PAdESBasic;

        internal CertificateSigner(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        internal X509Certificate2 DigitalCertificate
        {
            get { return certificate; }
        }

        /// <summary>
        /// URL of the timestamp server used when the document is signed without explicit
        /// timestamp options; empty for none.
        /// </summary>
        internal string TimestampServerUrl
        {
            get { return timestampServerUrl; }
            set { timestampServerUrl = value; }
        }

        internal SignatureProfile SignatureType
        {
            get { return signatureType; }
            set { signatureType = value; }
        }

        /// <summary>
        /// The DER encoded CMS SignedData over data (detached), SHA-256 digest.
        /// </summary>
        internal byte[] Sign(byte[] data, SignatureInfo signatureProperties)
        {
            // Checked first, so a certificate with only a public key fails with a clear message
            // before any key conversion is tried.
            if (!certificate.HasPrivateKey)
            {
                throw new SignatureException("The certificate has no private key.");
            }
            // BouncyCastle works on its own certificate and key types, so both are converted from
            // the .NET objects here.
            Org.BouncyCastle.X509.X509Certificate signerCertificate = DotNetUtilities.FromX509Certificate(certificate);
            AsymmetricKeyParameter privateKey = DotNetUtilities.GetKeyPair(certificate.PrivateKey).Private;

            CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
            // CadesAttributeGenerator replaces the default signed attributes with content type,
            // message digest and a signing-certificate-v2 reference. The null argument leaves the
            // unsigned attributes empty at this stage.
            if (signatureType == SignatureProfile.PAdESEnhancedBES)
            {
                // CAdES: the signer certificate is bound by the signing-certificate-v2 attribute;
                // the signing time is in the signature dictionary (/M), not in the CMS.
                generator.AddSigner(privateKey, signerCertificate, CmsSignedGenerator.DigestSha256, new CadesAttributeGenerator(signerCertificate), null);
            }
            else
            {
                generator.AddSigner(privateKey, signerCertificate, CmsSignedGenerator.DigestSha256);
            }
            // Only the signer's certificate goes into the certificates field; no intermediate
            // certificates are added here.
            ArrayList certificates = new ArrayList();
            certificates.Add(signerCertificate);
            generator.AddCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(certificates)));
            // The false argument makes the signature detached: the data is hashed and signed but
            // not encapsulated, so a verifier must supply the same bytes again.
            CmsSignedData signedData = generator.Generate(new CmsProcessableByteArray(data), false);

            // A null signatureProperties, a null TimestampServer or an empty URL all mean the
            // signature is returned without a timestamp.
            TimestampOptions timestampServer = signatureProperties == null ? null : signatureProperties.TimestampServer;
            if (timestampServer != null && !string.IsNullOrEmpty(timestampServer.Url))
            {
                signedData = AddSignatureTimestamp(signedData, timestampServer);
            }
            return signedData.GetEncoded();
        }

        /// <summary>
        /// Adds the timestamp token of the signature value as the unsigned
        /// signature-time-stamp attribute.
        /// </summary>
        private static CmsSignedData AddSignatureTimestamp(CmsSignedData signedData, TimestampOptions timestampServer)
        {
            ArrayList signers = new ArrayList();
            foreach (SignerInformation signer in signedData.GetSignerInfos().GetSigners())
            {
                // The timestamp covers the signature value itself, hashed with the algorithm the
                // options name, so the token shows the signature existed at the stamped time.
                byte[] digest = DigestUtilities.CalculateDigest(timestampServer.HashAlgorithmOid, signer.GetSignature());
                byte[] token = RequestTimestamp(digest, timestampServer);
                // The token bytes are parsed back into an ASN.1 object and wrapped in a
                // one-element set, the form an attribute value takes.
                BcAttribute attribute = new BcAttribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(Asn1Object.FromByteArray(token)));
                // ReplaceUnsignedAttributes swaps the whole unsigned table, so each signer ends up
                // with this timestamp attribute as its only unsigned attribute.
                signers.Add(SignerInformation.ReplaceUnsignedAttributes(signer, new BcAttributeTable(new Asn1EncodableVector(attribute))));
            }
            // A new SignedData is built with the new signers; the content type, certificates and
            // signature bytes are carried over.
            return CmsSignedData.ReplaceSigners(signedData, new SignerInformationStore(signers));
        }

        /// <summary>
        /// Asks the timestamp server for a token over the digest (RFC 3161 over HTTP) and returns
        /// the DER encoded token.
        /// </summary>
        internal static byte[] RequestTimestamp(byte[] digest, TimestampOptions timestampServer)
        {
            // Asks the server to include its signing certificate in the token, so a verifier can
            // check the token without a separate lookup.
            TimeStampRequestGenerator requestGenerator = new TimeStampRequestGenerator();
            requestGenerator.SetCertReq(true);
            // The current UTC tick count is the nonce, which Validate later compares with the one
            // the response echoes.
            TimeStampRequest request = requestGenerator.Generate(timestampServer.HashAlgorithmOid, digest, BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            byte[] requestBytes = request.GetEncoded();

            // The DER request is sent by POST with the RFC 3161 query media type and an exact
            // content length.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(timestampServer.Url);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/timestamp-query";
            webRequest.ContentLength = requestBytes.Length;
            // A timeout of zero or less leaves the HttpWebRequest default in place; a positive
            // value is taken in milliseconds.
            if (timestampServer.Timeout > 0)
            {
                webRequest.Timeout = timestampServer.Timeout;
            }
            // Credentials go in a Basic Authorization header as base64 of "user:password" in
            // UTF-8; for example, user "a" and password "b" give "Basic YTpi".
            if (!string.IsNullOrEmpty(timestampServer.UserName))
            {
                string credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(timestampServer.UserName + ":" + timestampServer.Password));
                webRequest.Headers.Add("Authorization", "Basic " + credentials);
            }
            byte[] responseBytes;
            try
            {
                // The request stream is closed before GetResponse is called, so the whole body has
                // been written first.
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(requestBytes, 0, requestBytes.Length);
                }
                using (WebResponse webResponse = webRequest.GetResponse())
                using (Stream stream = webResponse.GetResponseStream())
                using (MemoryStream memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    responseBytes = memory.ToArray();
                }
            }
            catch (WebException e)
            {
                // Only network failures are wrapped here; errors from parsing or validating the
                // response below keep their own exception types.
                throw new SignatureException("The timestamp server could not be reached.", e);
            }
            TimeStampResponse response = new TimeStampResponse(responseBytes);
            // Validate throws when the response does not match the request (message imprint,
            // nonce, requested certificate). The token check follows because a refused request
            // carries no token to validate.
            response.Validate(request);
            if (response.TimeStampToken == null)
            {
                throw new SignatureException("The timestamp server returned no timestamp: " + response.GetStatusString());
            }
            return response.TimeStampToken.GetEncoded();
        }

        /// <summary>
        /// Signed attributes of a CAdES signature: content type, message digest and the
        /// signing-certificate-v2 reference to the signer's certificate.
        /// </summary>
        private class CadesAttributeGenerator : CmsAttributeTableGenerator
        {
            private readonly Org.BouncyCastle.X509.X509Certificate signerCertificate;

            internal CadesAttributeGenerator(Org.BouncyCastle.X509.X509Certificate signerCertificate)
            {
                this.signerCertificate = signerCertificate;
            }

            /// <summary>
            /// BouncyCastle calls this with its parameter dictionary; the content type and the
            /// digest it computed over the data are read from it.
            /// </summary>
            public BcAttributeTable GetAttributes(IDictionary parameters)
            {
                Asn1EncodableVector attributes = new Asn1EncodableVector();
                attributes.Add(new BcAttribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.ContentType, new DerSet((DerObjectIdentifier)parameters[CmsAttributeTableParameter.ContentType])));
                attributes.Add(new BcAttribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.MessageDigest, new DerSet(new DerOctetString((byte[])parameters[CmsAttributeTableParameter.Digest]))));
                // The signer certificate's DER encoding is hashed with SHA-256, and the algorithm
                // is named explicitly in the ESSCertIDv2.
                byte[] certificateHash = DigestUtilities.CalculateDigest("SHA-256", signerCertificate.GetEncoded());
                EssCertIDv2 certificateId = new EssCertIDv2(new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256), certificateHash);
                // A SigningCertificateV2 holding this single certificate ID ties the signature to
                // this certificate inside the signed attributes.
                attributes.Add(new BcAttribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new EssCertIDv2[] { certificateId }))));
                return new BcAttributeTable(attributes);
            }
        }
    }
}
