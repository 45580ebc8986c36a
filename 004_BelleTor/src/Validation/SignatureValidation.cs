/*
 * Builds the validation material embedded for digital signatures and writes it as PDF objects.
 * ExtractSignatures pulls the raw Contents bytes from a form's signature fields.
 * ValidationInfo.Build parses certificates out of each signature, downloads a CRL for each
 * certificate, asks for an OCSP response for the last certificate, and compresses each result into
 * a VerificationStream. Identical compressed items are shared between signatures through
 * TakeMatchingItem, and each signature also gets a SignatureVerification entry in the
 * VriDictionary. ValidationInfo.Draw then writes a dictionary referring to the Certs, OCSPs, CRLs
 * and VRI objects, each of which writes its own array or dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Certificates;
using Core.BelleTor.Merger;
using System.Net;
using System.IO;
using BelleTor.Forms;
using PdfMerging;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using Compression.Filters;
using Imaging.Bmp.Options;

namespace Validation
{
    /// <summary>
    /// Writes a PDF array of references to its certificate streams and registers each stream with
    /// the writer's resources; null slots, left where a certificate was too large, are skipped.
    /// </summary>
    internal class CertificateArray : Graphics.BelleTor.PdfObjectBase
    {
        private List<VerificationStream> certItems = new List<VerificationStream>();

        internal CertificateArray()
        {
        }

        internal CertificateArray(VerificationStream[] items)
        {
            this.CertItems.AddRange(items);
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteArrayOpen();
            for (int i = 0; i < this.CertItems.Count; i++)
            {
                if (this.CertItems[i] != null)
                {
                    writer.WriteReference(writer.Resources.Add(this.CertItems[i]));
                }
            }
            writer.WriteArrayClose();
            writer.WriteEndObject();
        }
       
        ///
        ///Certs  
        ///
        internal List<VerificationStream> CertItems
        {
            get
            {
                return this.certItems;
            }
        }

        /// <summary>
        /// Appends the list as it is, null entries included; Draw skips them.
        /// </summary>
        internal void AddCertItems(List<VerificationStream> items)
        {
            this.CertItems.AddRange(items);
        }
    }
        
    /// <summary>
    /// Same layout as CertificateArray, but for compressed CRL streams.
    /// </summary>
    internal class CrlArray : Graphics.BelleTor.PdfObjectBase
    {
        private List<VerificationStream> crlItems = new List<VerificationStream>();

        internal CrlArray()
        {
        }

        internal List<VerificationStream> CrlItems
        {
            get { return this.crlItems; }
        }

        internal CrlArray(VerificationStream[] items)
        {
            this.CrlItems.AddRange(items);
        }

        internal void AddCrlItems(List<VerificationStream> items)
        {
            this.CrlItems.AddRange(items);
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteArrayOpen();
            for (int i = 0; i < this.CrlItems.Count; i++)
            {
                if (this.CrlItems[i] != null)
                {
                    writer.WriteReference(writer.Resources.Add(this.CrlItems[i]));
                }
            }
            writer.WriteArrayClose();
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// Its three arrays and VRI dictionary collect items across all signatures passed to Build, and
    /// the private constructor leaves Build as the only way to create one.
    /// </summary>
    internal class ValidationInfo : Graphics.BelleTor.PdfObjectBase
    {
        private CertificateArray certs = new CertificateArray();
        private OcspArray ocsps = new OcspArray();
        private CrlArray crls = new CrlArray();
        private VriDictionary vri = new VriDictionary();

        private ValidationInfo()
        {
        }

        internal CertificateArray Certs
        {
            get
            {
                return this.certs;
            }
        }

        internal OcspArray Ocsps
        {
            get { return this.ocsps; }
        }

        internal CrlArray Crls
        {
            get { return this.crls; }
        }

        /// <summary>
        /// Removes an equal item gathered for an earlier signature from the shared list and returns
        /// it for reuse. MergeFrom then adds it back once, so each distinct item appears once in
        /// the shared array. Returns null when nothing matches.
        /// </summary>
        internal static VerificationStream TakeMatchingItem(List<VerificationStream> items, byte[] data)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].Matches(data) == true)
                {
                    VerificationStream result = items[i];


                    items.RemoveAt(i);
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Null arrays, which the builders return when nothing was gathered, are skipped; OCSP
        /// items are appended without a count check.
        /// </summary>
        internal void MergeFrom(CertificateArray certArray, OcspArray ocspArray, CrlArray crlArray, SignatureVerification verification)
        {
            if (certArray != null && certArray.CertItems.Count > 0)
            {
                this.Certs.AddCertItems(certArray.CertItems);
            }
            if (ocspArray != null)
            {
                this.Ocsps.AddOcspItems(ocspArray.OcspItems);
            }
            if (crlArray != null && crlArray.CrlItems.Count > 0)
            {
                this.Crls.AddCrlItems(crlArray.CrlItems);
            }
            if (verification != null)
            {
                this.vri.AddEntry(verification);
            }
        }

        /// <summary>
        /// Certs, OCSPs and CRLs are written only when they hold items, while VRI is always
        /// written, even with no entries.
        /// </summary>
        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();

            if (this.Certs.CertItems.Count > 0)
            {
                writer.WriteName("Certs");
                writer.WriteReference((Graphics.BelleTor.PdfObjectBase)this.Certs);
            }

            if (this.Ocsps.OcspItems.Count > 0)
            {
                writer.WriteName("OCSPs");

                writer.WriteReference((Graphics.BelleTor.PdfObjectBase)this.Ocsps);
            }

            if (this.Crls.CrlItems.Count > 0)
            {
                writer.WriteName("CRLs");
                writer.WriteReference((Graphics.BelleTor.PdfObjectBase)this.Crls);
            }

            writer.WriteName("VRI");
            writer.WriteReference((Graphics.BelleTor.PdfObjectBase)this.vri);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        /// <summary>
        /// For each non-null signature, certificates are parsed from its bytes. The last one parsed
        /// is treated as the certificate to check, and the one before it, if there is one, as its
        /// issuer for the OCSP request. An empty certificate collection makes signerInfos[Count -
        /// 1] throw ArgumentOutOfRangeException.
        /// </summary>
        internal static ValidationInfo Build(byte[][] signatures, LtvEmbeddingOption options)
        {
            ValidationInfo validationInfo = new ValidationInfo();
            for (int i = 0; i < signatures.Length; i++)
            {
                if (signatures[i] != null)
                {
                    X509CertificateParser reader = new X509CertificateParser();
                    ICollection signatureList = reader.ReadCertificates(signatures[i]);
                    List<X509Certificate> signerInfos = new List<X509Certificate>();
                    foreach (var item in signatureList)
                    {
                        signerInfos.Add((X509Certificate)item);
                    }
                    X509Certificate user = signerInfos[signerInfos.Count - 1];
                    X509Certificate ckey = null;
                    if (signerInfos.Count > 1)
                    {
                        ckey = signerInfos[signerInfos.Count - 2];
                    }

                    OcspArray ocspArray = ValidationInfo.BuildOcsps(user, ckey, options);
                    // Passing the lists already collected lets certificates and CRLs repeated from
                    // earlier signatures be reused instead of embedded twice.
                    CrlArray crlArray = ValidationInfo.BuildCrls(signerInfos, options, validationInfo.Crls.CrlItems);
                    CertificateArray certArray = ValidationInfo.BuildCertificates(signerInfos, options, validationInfo.Certs.CertItems);

                    SignatureVerification verification = new SignatureVerification(signatures[i], certArray, crlArray, ocspArray);
                    validationInfo.MergeFrom(certArray, ocspArray, crlArray, verification);
                }
            }
            return validationInfo;
        }

        /// <summary>
        /// Embeds only when the option is All or includes the Cert flag. Slots follow certificate
        /// order, and a certificate whose encoding exceeds MaxInfoSize leaves its slot null. The
        /// array is created at the first certificate that fits, and null is returned when none fit.
        /// </summary>
        private static CertificateArray BuildCertificates(List<X509Certificate> certificates, LtvEmbeddingOption options, List<VerificationStream> existingItems)
        {
            if (options.VerificationInformationToEmbed == CertificateKind.All || (options.VerificationInformationToEmbed & CertificateKind.Cert) == CertificateKind.Cert)
            {
                VerificationStream[] items = null;
                for (int i = 0; i < certificates.Count; i++)
                {
                    byte[] certByte = certificates[i].GetEncoded();
                    if (certByte != null && certByte.Length <= options.MaxInfoSize)
                    {
                        if (items == null)
                        {
                            items = new VerificationStream[certificates.Count];
                        }
                        // Compression comes before matching, so TakeMatchingItem compares
                        // compressed bytes, while the size limit above applies to the bytes before
                        // compression.
                        byte[] bArr = ByteAccumulator.Compress(certByte, 0, certByte.Length);
                        items[i] = TakeMatchingItem(existingItems, bArr);
                        if (items[i] == null)
                        {
                            items[i] = new VerificationStream(bArr);
                        }
                    }
                }
                if (items != null)
                {
                    return new CertificateArray(items);
                }
            }
            return null;
        }


        /// <summary>
        /// Downloads one CRL for each certificate in the chain, issuer certificates included. Any
        /// exception, from parsing, the download or a non-OK response, ends the loop and is
        /// discarded. Slots filled before it are kept and still returned.
        /// </summary>
        private static CrlArray BuildCrls(List<X509Certificate> certificates, LtvEmbeddingOption options, List<VerificationStream> existingItems)
        {
            if (options.VerificationInformationToEmbed == CertificateKind.All || (options.VerificationInformationToEmbed & CertificateKind.Crl) == CertificateKind.Crl)
            {
                VerificationStream[] items = null;
                try
                {
                    for (int i = 0; i < certificates.Count; i++)
                    {
                        System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = 
                            new System.Security.Cryptography.X509Certificates.X509Certificate2(certificates[i].GetEncoded());
                        byte[] crlBytes = DownloadCrl(certificate);

                        if (crlBytes != null && crlBytes.Length <= options.MaxInfoSize)
                        {
                            if (items == null)
                            {
                                items = new VerificationStream[certificates.Count];
                            }
                            byte[] bArr = ByteAccumulator.Compress(crlBytes, 0, crlBytes.Length);
                            items[i] = TakeMatchingItem(existingItems, bArr);
                            if (items[i] == null)
                            {
                                items[i] = new VerificationStream(bArr);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                if (items != null)
                {
                    return new CrlArray(items);
                }
            }
            return null;
        }


        /// <summary>
        /// Fetches a single OCSP response for the certificate Build treats as the signer, passing
        /// its issuer along even when that is null; any failure yields null instead of an
        /// exception.
        /// </summary>
        private static OcspArray BuildOcsps(X509Certificate certificate, X509Certificate issuer, LtvEmbeddingOption options)
        {
            VerificationStream item = null;
            try
            {
                if (options.VerificationInformationToEmbed == CertificateKind.All || (options.VerificationInformationToEmbed & CertificateKind.Ocps) == CertificateKind.Ocps)
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2 certInfo =
                        new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate.GetEncoded());
                    byte[] ocspByte = Graphics.BelleTor.OcspClient.GetEncodedResponse(certificate, issuer, certInfo);

                    if (ocspByte != null && ocspByte.Length <= options.MaxInfoSize)
                    {
                        item = new VerificationStream(ByteAccumulator.Compress(ocspByte, 0, ocspByte.Length));
                    }
                }
            }
            catch (System.Exception)
            {
            }
            if (item != null)
            {
                return new OcspArray(item);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the certificate has no usable URL, while a status other than OK
        /// throws, which BuildCrls catches. The body is copied in 1024-byte chunks.
        /// </summary>
        private static byte[] DownloadCrl(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            if (certificate != null)
            {
                string url = GetCrlUrl(certificate);
                if (url != null)
                {
                    HttpWebResponse response = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(url)).GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception("invalid.http.response.1");
                    }
                    Stream stream = response.GetResponseStream();
                    byte[] bytes = new byte[1024];
                    MemoryStream crlMemoryStream = new MemoryStream();
                    while (true)
                    {
                        int readLength = stream.Read(bytes, 0, bytes.Length);
                        if (readLength <= 0)
                        {
                            break;
                        }
                        crlMemoryStream.Write(bytes, 0, readLength);
                    }
                    stream.Close();
                    return crlMemoryStream.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the CRL distribution points extension with BouncyCastle. It returns the first name
        /// with tag 6, the URI form of a GeneralName, from the first distribution point given as a
        /// full name (point type 0). It returns null when no name qualifies.
        /// </summary>
        private static string GetCrlUrl(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            System.Security.Cryptography.X509Certificates.X509Extension extension = certificate.Extensions["2.5.29.31"];
            if (extension != null)
            {
                Asn1InputStream stream =
                    new Asn1InputStream(extension.RawData);
                DistributionPoint[] cdptext =
                    CrlDistPoint.GetInstance(stream.ReadObject()).GetDistributionPoints();
                if (cdptext != null)
                {
                    for (int i = 0; i < cdptext.Length; i++)
                    {
                        if (cdptext[i] != null && cdptext[i].DistributionPointName.PointType == 0)
                        {
                            GeneralNames names =
                            (GeneralNames)cdptext[i].DistributionPointName.Name;
                            GeneralName[] generalNames =
                                names.GetNames();
                            if (generalNames != null)
                            {
                                for (int j = 0; j < generalNames.Length; j++)
                                {
                                    if (generalNames[j].TagNo == 6)
                                    {
                                        return generalNames[j].Name.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
       
        
        /// <summary>
        /// Returns an array as long as the signature field list, holding each selected field's
        /// contents at that field's index and null elsewhere. A null fieldNames selects no field,
        /// and an empty list selects all fields. Null is returned when the form has no signature
        /// fields or nothing was read.
        /// </summary>
        internal static byte[][] ExtractSignatures(Form form, List<string> fieldNames)
        {
            if (form != null)
            {
                List<SignatureField> listDigitalSignatures = form.GetSignatureFields();

                if (listDigitalSignatures != null && listDigitalSignatures.Count > 0)
                {
                    byte[][] bArr = null;
                    for (int i = 0; i < listDigitalSignatures.Count; i++)
                    {
                        if (fieldNames != null)
                        {
                            if (fieldNames.Count == 0 || fieldNames.Contains(listDigitalSignatures[i].Name) == true)
                            {
                                byte[] certByteArray = ValidationInfo.GetSignatureContents(listDigitalSignatures[i]);
                                if (certByteArray != null)
                                {
                                    if (bArr == null)
                                    {
                                        bArr = new byte[listDigitalSignatures.Count][];
                                    }
                                    bArr[i] = certByteArray;
                                }
                            }
                        }
                    }
                    return bArr;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the field value and scans its dictionary for the first Name key equal to
        /// Contents, returning that string's raw bytes; returns null when the value is unset or has
        /// no Contents.
        /// </summary>
        private static byte[] GetSignatureContents(SignatureField field)
        {
            if (field.PdfFormField.V != null)
            {
                PdfMerging.PdfDictionary dictionary = field.PdfFormField.V.Resolve() as PdfMerging.PdfDictionary;
                EntryNode entry = dictionary.Head;
                while (entry != null)
                {
                    if (entry.Key.PdfObjectType == PdfObjectKind.Name && entry.Key.GetName() == "Contents")
                    {
                        return ((StringObjectBase)entry.Value).GetRawBytes();
                    }
                    entry = entry.Next;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Same array writer as the other two, for compressed OCSP responses; Build puts at most one
    /// item in each per-signature OcspArray.
    /// </summary>
    internal class OcspArray : Graphics.BelleTor.PdfObjectBase
    {
        private List<VerificationStream> ocspItems = new List<VerificationStream>();

        internal OcspArray()
        {
        }

        internal List<VerificationStream> OcspItems
        {
            get
            {
                return this.ocspItems;
            }
        }

        internal OcspArray(VerificationStream item)
        {
            this.OcspItems.Add(item);
        }

        internal void AddOcspItems(List<VerificationStream> items)
        {
            this.OcspItems.AddRange(items);
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteArrayOpen();
            for (int i = 0; i < this.OcspItems.Count; i++)
            {
                if (this.OcspItems[i] != null)
                {
                    writer.WriteReference(writer.Resources.Add(this.OcspItems[i]));
                }
            }
            writer.WriteArrayClose();
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// Holds bytes that are already compressed; Draw writes them as a stream whose Length is the
    /// compressed size and whose Filter is the writer's FilterValue.
    /// </summary>
    internal class VerificationStream : Graphics.BelleTor.PdfObjectBase
    {
        private byte[] data;

        internal VerificationStream(byte[] streamData)
        {
            this.data = streamData;
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthKey);
            writer.WriteNumber(this.data.Length);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterValue);
            writer.WriteDictionaryClose();
            writer.WriteStream(this.data, this.data.Length);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Byte-for-byte equality: the length, first byte and last byte are checked first, so most
        /// differing buffers are rejected before the full loop, and a one-byte buffer passes on its
        /// first byte alone.
        /// </summary>
        internal bool Matches(byte[] other)
        {
            if (data.Length == other.Length)
            {
                if (data[0] == other[0])
                {
                    int num = data.Length;
                    if (data[num - 1] == other[num - 1])
                    {
                        for (int i = 1; i < num - 1; i++)
                        {
                            if (data[i] != other[i])
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Refers to the same array objects Build created for this signature and writes only those that
    /// are not null.
    /// </summary>
    internal class SignatureVerification : Graphics.BelleTor.PdfObjectBase
    {
        private byte[] signData;

        private CertificateArray certs;

        private CrlArray crls;

        private OcspArray ocsps;

        
        /// <summary>
        /// Captured with DateTime.Now when the object is built, not when it is drawn.
        /// </summary>
        private DateTime timestamp;
        
        internal byte[] SignData
        {
            get
            {
                return this.signData;
            }
            set
            {
                this.signData = value;
            }
        }
        
        internal SignatureVerification(byte[] data, CertificateArray certArray, CrlArray crlArray, OcspArray ocspArray)
        {
            this.SignData = data;
            this.certs = certArray;
            this.crls = crlArray;
            this.ocsps = ocspArray;
            this.timestamp = DateTime.Now;
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            
            if (this.certs != null)
            {
                writer.WriteName("Cert");
                writer.WriteReference(writer.Resources.Add(this.certs));
            }

            if (this.crls != null)
            {
                writer.WriteName("CRL");
                writer.WriteReference(writer.Resources.Add(this.crls));
            }

            if (this.ocsps != null)
            {
                writer.WriteName("OCSP");
                writer.WriteReference(writer.Resources.Add(this.ocsps));
            }

            writer.WriteName("TU");
            // A zzz offset such as +09:00 becomes +09'00 and then gets a closing apostrophe, so
            // the written value ends in +09'00' after the D: prefix.
            string str = this.timestamp.ToString("yyyyMMddHHmmsszzz").Replace(':', '\'');
            writer.WriteText("D:" + str + "'");
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// Maps each signature to its SignatureVerification under a name derived from the signature
    /// bytes.
    /// </summary>
    internal class VriDictionary : Graphics.BelleTor.PdfObjectBase
    {
        private List<SignatureVerification> entries = new List<SignatureVerification>();
        internal VriDictionary()
        {
        }

        internal void AddEntry(SignatureVerification verification)
        {
            this.entries.Add(verification);
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();

            for (int i = 0; i < this.entries.Count; i++)
            {
                // The 20-byte SHA-1 digest of the signature contents is passed through ToHexBytes,
                // then ASCII-decoded and upper-cased to form the name key.
                byte[] bos =
                    FormAppearance.SignatureDictionary.ToHexBytes(System.Security.Cryptography.SHA1.Create()
                    .ComputeHash(this.entries[i].SignData));
                string key = System.Text.Encoding.ASCII.GetString(bos).ToUpper();
                writer.WriteName(key);
                writer.WriteReference(writer.Resources.Add(this.entries[i]));
            }

            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }
}
