/*
 * Writes one PDF signature dictionary object and records, in a new SignatureInfo on the writer,
 * where its reserved areas start. Draw writes the Contents and ByteRange keys, each followed by a
 * fixed block of reserved bytes, and records the writer position before each block. It then adds
 * either document-timestamp entries or signing entries, depending on the request. Signing entries
 * can add a certification reference, and always add the subfilter chosen by profile, the signing
 * time and the signer name; reason and location follow when given. Names are held as static byte
 * arrays, and ToHexBytes expands binary data through a 16-entry lookup table.
 */
using System;

namespace FormAppearance
{
    internal class SignatureDictionary : Graphics.BelleTor.PdfObjectBase
    {
        /// <summary>
        /// Supplies the reserved content length, timestamp settings, profile and certificate used
        /// by Draw.
        /// </summary>
        private Units.SignatureRequest signature;
        private string reason;
        private string location;
        /// <summary>
        /// Created on the first Draw and then shared by every instance. Its 35-byte length fixes
        /// how much room follows the ByteRange key.
        /// </summary>
        private static byte[] byteRangePlaceholder = null;
        /// <summary>
        /// Indexed by a 4-bit value in ToHexBytes, so it must keep exactly 16 entries.
        /// </summary>
        private static byte[] hexDigits = new byte[]
        {
            48,
            49,
            50,
            51,
            52,
            53,
            54,
            55,
            56,
            57,
            97,
            98,
            99,
            100,
            101,
            102
        };
        /// <summary>
        /// The key and value names from here on are stored as byte arrays and passed to WriteName;
        /// the single-byte fields are one-character names.
        /// </summary>
        private static byte[] contentsName = new byte[]
        {
            67,
            111,
            110,
            116,
            101,
            110,
            116,
            115
        };
        private static byte[] byteRangeName = new byte[]
        {
            66,
            121,
            116,
            101,
            82,
            97,
            110,
            103,
            101
        };
        private static byte[] sigName = new byte[]
        {
            83,
            105,
            103
        };
        private static byte[] subFilterName = new byte[]
        {
            83,
            117,
            98,
            70,
            105,
            108,
            116,
            101,
            114
        };
        private static byte[] pkcs7DetachedName = new byte[]
        {
            97,
            100,
            98,
            101,
            46,
            112,
            107,
            99,
            115,
            55,
            46,
            100,
            101,
            116,
            97,
            99,
            104,
            101,
            100
        };
        private static byte[] cadesDetachedName = new byte[]
        {
            69,
            84,
            83,
            73,
            46,
            67,
            65,
            100,
            69,
            83,
            46,
            100,
            101,
            116,
            97,
            99,
            104,
            101,
            100
        };
        private static byte[] ppkLiteName = new byte[]
        {
            65,
            100,
            111,
            98,
            101,
            46,
            80,
            80,
            75,
            76,
            105,
            116,
            101
        };
        private static byte[] referenceName = new byte[]
        {
            82,
            101,
            102,
            101,
            114,
            101,
            110,
            99,
            101
        };
        private static byte[] transformParamsName = new byte[]
        {
            84,
            114,
            97,
            110,
            115,
            102,
            111,
            114,
            109,
            80,
            97,
            114,
            97,
            109,
            115
        };
        private static byte permissionName = 80;
        private static byte versionName = 86;
        private static byte[] versionValue = new byte[]
        {
            49,
            46,
            50
        };
        private static byte[] transformMethodName = new byte[]
        {
            84,
            114,
            97,
            110,
            115,
            102,
            111,
            114,
            109,
            77,
            101,
            116,
            104,
            111,
            100
        };
        private static byte[] docMdpName = new byte[]
        {
            68,
            111,
            99,
            77,
            68,
            80
        };
        private static byte[] sigRefName = new byte[]
        {
            83,
            105,
            103,
            82,
            101,
            102
        };
        private static byte[] nameKey = new byte[]
        {
            78,
            97,
            109,
            101
        };
        private static byte[] reasonName = new byte[]
        {
            82,
            101,
            97,
            115,
            111,
            110
        };
        private static byte[] locationName = new byte[]
        {
            76,
            111,
            99,
            97,
            116,
            105,
            111,
            110
        };
        private static byte modifiedDateName = 77;

        public SignatureDictionary(Units.SignatureRequest signature)
        {
            this.signature = signature;
        }

        public SignatureDictionary(Units.SignatureRequest signature, string reason, string location)
        {
            this.signature = signature;
            this.reason = reason;
            this.location = location;
        }

        /// <summary>
        /// Draw writes exactly one object, a single WriteBeginObject/WriteEndObject pair, which
        /// matches the count reported here.
        /// </summary>
        public override int RequiredPdfObjects
        {
            get
            {
                return 1;
            }
        }

        public override Graphics.BelleTor.ResourceKind ResourceType
        {
            get
            {
                return Graphics.BelleTor.ResourceKind.Default;
            }
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            // A new SignatureInfo replaces any earlier one on every Draw, so the writer tracks
            // only the most recently drawn signature dictionary.
            writer.SignatureInformation = new App.Pdf.Writing.SignatureInfo(this.signature.ContentLength);
            writer.SignatureInformation.ObjectNumber = writer.GetObjectNumber();
            writer.SignatureInformation.TimestampServer = this.signature.TimestampServer;
            writer.SignatureInformation.DocumentTimestampingOnly = this.signature.DocumentTimestampingOnly;
            writer.WriteName(SignatureDictionary.contentsName);
            // The offset is taken after the key and before the reserved bytes, so it marks the
            // start of the ContentLength-byte area; taking it after the Write would point past
            // that area.
            writer.SignatureInformation.SigStartOffset = writer.RelativePosition;
            writer.Write(new byte[writer.SignatureInformation.ContentLength]);
            writer.WriteName(SignatureDictionary.byteRangeName);
            // Same pattern for ByteRange: the recorded offset is where the 35 reserved bytes
            // begin.
            writer.SignatureInformation.ByteRangeStartOffset = writer.RelativePosition;
            if (SignatureDictionary.byteRangePlaceholder == null)
            {
                SignatureDictionary.byteRangePlaceholder = new byte[]
                {
                        32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
                        32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
                        32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
                        32, 32, 32, 32, 32
                };
            }
            writer.Write(SignatureDictionary.byteRangePlaceholder);
            // Timestamp-only requests get only the timestamp entries, with no name, time, reason,
            // location or certification reference.
            if (this.signature.DocumentTimestampingOnly)
            {
                this.WriteTimestampEntries(writer);
            }
            else
            {
                this.WriteSignatureEntries(writer);
            }
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        private void WriteTimestampEntries(Core.BelleTor.IO.PdfWriter writer)
        {
            // Type is set to DocTimeStamp and the subfilter to ETSI.RFC3161, followed by the same
            // Filter value used for signatures.
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName("DocTimeStamp");
            writer.WriteName(SignatureDictionary.subFilterName);
            writer.WriteName("ETSI.RFC3161");
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
            writer.WriteName(SignatureDictionary.ppkLiteName);
        }

        private void WriteSignatureEntries(Core.BelleTor.IO.PdfWriter writer)
        {
            // A non-zero CertifyingPermission adds a Reference array holding one
            // signature-reference dictionary. Its transform parameters carry the permission number
            // and a version name, and its transform method is DocMDP. When the permission is zero,
            // the array is omitted.
            if (writer.Document.CertifyingPermission != 0)
            {
                writer.WriteName(SignatureDictionary.referenceName);
                writer.WriteArrayOpen();
                writer.WriteDictionaryOpen();
                writer.WriteName(SignatureDictionary.transformParamsName);
                writer.WriteDictionaryOpen();
                writer.WriteName(SignatureDictionary.permissionName);
                writer.WriteNumber((int)writer.Document.CertifyingPermission);
                writer.WriteName(SignatureDictionary.versionName);
                writer.WriteName(SignatureDictionary.versionValue);
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
                writer.WriteName(SignatureDictionary.transformParamsName);
                writer.WriteDictionaryClose();
                writer.WriteName(SignatureDictionary.transformMethodName);
                writer.WriteName(SignatureDictionary.docMdpName);
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
                writer.WriteName(SignatureDictionary.sigRefName);
                writer.WriteDictionaryClose();
                writer.WriteArrayClose();
            }
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName(SignatureDictionary.sigName);
            writer.WriteName(SignatureDictionary.subFilterName);
            // PAdES basic signatures are PKCS#7 detached; any other profile gets the CAdES subfilter.
            if (this.signature.SignatureType == Graphics.BelleTor.SignatureProfile.PAdESBasic)
            {
                writer.WriteName(SignatureDictionary.pkcs7DetachedName);
            }
            else
            {
                writer.WriteName(SignatureDictionary.cadesDetachedName);
            }
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
            writer.WriteName(SignatureDictionary.ppkLiteName);
            writer.WriteName(SignatureDictionary.modifiedDateName);
            // The signing time is a text string of "D:" followed by 14 digits of UTC time, year to
            // second, with Z appended literally because it is not a .NET format specifier.
            writer.WriteText("D:" + DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmssZ"));
            writer.WriteName(SignatureDictionary.nameKey);
            // When HasFeature(31) returns false, a fixed prefix is placed before the signer name.
            if (!bn.LicenseInfo.HasFeature(31))
            {
                writer.WriteText("BelleTor Eval Edition " + Graphics.BelleTor.CertificateUtility.GetSignerName(this.signature.Certificate));
            }
            else
            {
                writer.WriteText(Graphics.BelleTor.CertificateUtility.GetSignerName(this.signature.Certificate));
            }
            // Reason and Location are written only when non-null and non-empty; the one-argument
            // constructor leaves both null.
            if (this.reason != null && this.reason.Length > 0)
            {
                writer.WriteName(SignatureDictionary.reasonName);
                writer.WriteText(this.reason);
            }
            if (this.location != null && this.location.Length > 0)
            {
                writer.WriteName(SignatureDictionary.locationName);
                writer.WriteText(this.location);
            }
        }

        /// <summary>
        /// Each input byte becomes two output bytes, high nibble first, taken from hexDigits; 0xA7
        /// yields table entries 10 then 7. Empty input gives an empty array, and null input throws
        /// on data.Length.
        /// </summary>
        internal static byte[] ToHexBytes(byte[] data)
        {
            byte[] array = new byte[data.Length * 2];
            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Because byte is unsigned, shifting right by 4 gives 0–15 and masking with 15
                // gives 0–15, so both indexes stay inside the 16-entry table.
                array[index++] = SignatureDictionary.hexDigits[(int)(data[i] >> 4)];
                array[index++] = SignatureDictionary.hexDigits[(int)(data[i] & 15)];
            }
            return array;
        }
    }
}
